// Stand-in for Unity's player loop: the host steps frames at a fixed time step and hands in the input of each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public const float step = 0.02f;
		public static bool quit;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static int frame;
		static double time;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public double time;
		}

		// empties the scene and forgets what PlayerPrefs read, as a new start of the player
		public static void Reset()
		{
			scene.Clear();
			doomed.Clear();
			routines.Clear();
			PlayerPrefs.data = null;
			Application.quitting = quit = false;
		}

		// takes the object out of the scene: it is never found, started or updated, only copied by Instantiate
		public static GameObject Prefab(GameObject gameObject)
		{
			scene.Remove(gameObject);
			return gameObject;
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void Frame(Touch[] touches = null, KeyCode[] keysUp = null)
		{
			Input.touches = touches ?? new Touch[0];
			Input.keysUp = keysUp ?? new KeyCode[0];
			Time.deltaTime = step;
			time += step;
			frame++;
			foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
				Call(behaviour, "Update");
			foreach (var routine in routines.ToList())
			{
				if (frame >= routine.frame && time >= routine.time && routines.Remove(routine))
					Resume(routine.owner, routine.body);
			}
			foreach (var gameObject in doomed.OfType<GameObject>())
			{
				scene.Remove(gameObject);
				routines.RemoveAll(r => r.owner.gameObject == gameObject);
			}
			doomed.Clear();
			Input.touches = new Touch[0];
			Input.keysUp = new KeyCode[0];
			if (Application.quitting && !quit)
				Quit();
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / step); i > 0 && !quit; i--)
				Frame();
		}

		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			quit = true;
		}

		static void Broadcast(string methodName, object value = null)
		{
			foreach (var gameObject in scene.Where(o => o.activeInHierarchy).ToList())
				gameObject.SendMessage(methodName, value);
		}

		// runs the routine up to its next yield: after WaitForSeconds it goes on once that much game time has passed, after anything else on the next frame
		internal static void Resume(MonoBehaviour owner, IEnumerator body)
		{
			try
			{
				if (!body.MoveNext())
					return;
			}
			catch (Exception e)
			{
				Debug.Log(e);
				return;
			}
			var wait = body.Current as WaitForSeconds;
			routines.Add(new Routine { owner = owner, body = body, frame = frame + 1, time = time + (wait == null ? 0 : wait.seconds) });
		}

		// calls a method of any visibility, as Unity does; what it throws goes to the log and the frame goes on
		internal static void Call(object target, string methodName, params object[] args)
		{
			var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null)
				return;
			try
			{
				var parameters = method.GetParameters();
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Select((a, i) => parameters[i].ParameterType.IsInstanceOfType(a) ? a : Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray(), null);
			}
			catch (Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public static class Application
	{
		internal static bool quitting;

		// the player loop sends OnApplicationQuit at the end of the frame
		public static void Quit()
		{
			quitting = true;
		}
	}

	public static class Input
	{
		internal static Touch[] touches = new Touch[0];
		internal static KeyCode[] keysUp = new KeyCode[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return Array.IndexOf(keysUp, key) >= 0;
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum TouchPhase
	{
		Began
	}

	public enum KeyCode
	{
		Escape
	}
}
