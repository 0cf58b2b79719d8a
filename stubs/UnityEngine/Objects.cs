// Stand-in for Unity's object model: game objects, their components and behaviours, and the transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// a new object in the scene with copies of the original's components and their field values;
		// the rotation is not applied, as nothing is rendered
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.components.Clear();
			foreach (var component in source.components)
			{
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.transform = (Transform)copy.components[0];
			copy.transform.parent = null;
			copy.transform.position = position;
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return PlayerLoop.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		// takes effect at the end of the frame
		public static void Destroy(Object obj)
		{
			PlayerLoop.doomed.Add(obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public Transform transform;
		public string tag = "Untagged";
		public bool activeSelf = true;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			PlayerLoop.scene.Add(this);
			foreach (var type in components)
				AddComponent(type);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		// a UI component makes the transform a RectTransform, as in Unity
		public Component AddComponent(Type type)
		{
			if (typeof(UI.Graphic).IsAssignableFrom(type) && !(transform is RectTransform))
			{
				components[0] = transform = new RectTransform { gameObject = this, position = transform.position, parent = transform.parent };
			}
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		// calls the method of that name on every behaviour of this object
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
				PlayerLoop.Call(behaviour, methodName, value == null ? new object[0] : new[] { value });
		}

		public static GameObject Find(string name)
		{
			return PlayerLoop.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return PlayerLoop.scene.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// runs up to the first yield now; the player loop resumes it
		public void StartCoroutine(IEnumerator routine)
		{
			PlayerLoop.Resume(this, routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 eulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;

		// no rotation is rendered, so the move is along the world axes
		public void Translate(Vector3 translation)
		{
			position = position + translation;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Collider : Component
	{
	}

	public class Material : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	// no sound device: nothing is played
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}
