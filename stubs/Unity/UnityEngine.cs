// Stand-in for the Unity engine: only the members that the fight scripts call. Coroutines run at
// once to their end, waits do not sleep, and the components made so far form the scene.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal static readonly List<Object> made = new List<Object>();

		/// <summary>The newest matching component, so that a newly built scene stands in front of an older one.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			for (int c = made.Count - 1; c >= 0; c--)
			{
				if (made[c] is T found) { return found; }
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		public GameObject(string name) { this.name = name; }

		public T AddComponent<T>() where T : Component
		{
			T component = (T)System.Activator.CreateInstance(typeof(T));
			component.gameObject = this;
			component.name = name;
			made.Add(component);
			typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes)?.Invoke(component, null);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
	}

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
				if (routine.Current is IEnumerator nested) { StartCoroutine(nested); }
			}
			return new Coroutine();
		}
	}

	public class Coroutine { }

	public class WaitForSeconds
	{
		public WaitForSeconds(float seconds) { }
	}

	public static class Random
	{
		public static int Range(int min, int max) { return System.Random.Shared.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)System.Random.Shared.NextDouble() * (max - min); }
		public static float RandomRange(float min, float max) { return Range(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.Error.WriteLine(message); }
	}

	public class Sprite : Object { }
	public class Material : Object { }

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(System.Uri.EscapeDataString(fieldName) + "=" + System.Uri.EscapeDataString(value ?? ""));
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.* beside the running program; only text assets are asked for.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string[] files = Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources"), path + ".*");
			return files.Length == 0 ? null : new TextAsset { name = path, text = File.ReadAllText(files[0]) } as T;
		}
	}
}
