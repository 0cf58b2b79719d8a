// Stand-in for Unity's services to the game: PlayerPrefs (a file in the working directory), the player's log (standard error) and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Web;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.json";
		internal static Dictionary<string, string> data;

		static Dictionary<string, string> Data
		{
			get { return data ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>(); }
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Data.TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Data.TryGetValue(key, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			return Data.TryGetValue(key, out var value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Data[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value)
		{
			Data[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			Data[key] = value;
		}

		public static void Save()
		{
			File.WriteAllText(file, JsonSerializer.Serialize(Data));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	// the request is made at once; the coroutine that yields it resumes on the next frame
	public class WWW
	{
		public string text = "";
		public string error;

		public WWW(string url)
		{
			try
			{
				using (var client = new HttpClient())
					text = client.GetStringAsync(url).Result;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public static string EscapeURL(string s)
		{
			return HttpUtility.UrlEncode(s);
		}
	}
}
