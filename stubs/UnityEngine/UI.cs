// Stand-in for Unity's UI components, UnityScript's built-in functions and the scene management namespace.
using System.Globalization;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.SceneManagement
{
	// the scripts name this namespace and call nothing in it
	public static class SceneManager
	{
	}
}

namespace UnityScript.Lang
{
	// culture-invariant, as the save strings are written
	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static float parseFloat(string value)
		{
			return float.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
