// Stand-in for the Unity engine: only the members that src/testObj.cs and its host use. It renders nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Object { public string name; }
	public class Component : Object { public GameObject gameObject; }
	public class MonoBehaviour : Component { }
	public class Renderer : Component { public Material material; }
	public class MeshRenderer : Renderer { }
	public class MeshCollider : Component { }
	public class Material : Object { }

	public class GameObject : Object
	{
		public static List<GameObject> scene = new List<GameObject>();
		List<Component> components = new List<Component>();
		public GameObject() { scene.Add(this); }
		/// <summary>
		/// Adds only the requested component, while Unity would also add the components named by a
		/// RequireComponent attribute on it.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component { return components.Find(c => c is T) as T; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } }
	}

	public struct Bounds { public Vector3 min, max; }

	public class Mesh : Object
	{
		public Vector3[] vertices, normals;
		public int[] triangles;
		public Vector2[] uv;
		public Bounds bounds;
		public void Clear() { vertices = normals = null; triangles = null; uv = null; }
		public void RecalculateBounds()
		{
			Vector3 min = vertices.Length > 0 ? vertices[0] : new Vector3(), max = min;
			foreach (Vector3 v in vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds.min = min;
			bounds.max = max;
		}
		public void Optimize() { }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Rect { public Rect(float x, float y, float width, float height) { } }

	public class RequireComponent : Attribute { public RequireComponent(Type a, Type b, Type c) { } }

	public static class GUILayout
	{
		// The labels drawn in this OnGUI pass, and the one the host clicks.
		public static List<string> drawn = new List<string>();
		public static string clicked;
		public static void BeginArea(Rect area) { drawn.Clear(); }
		public static void EndArea() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static bool Button(string label)
		{
			drawn.Add(label);
			return label == clicked;
		}
	}

	public static class Resources
	{
		public static Object Load(string path, Type type)
		{
			if (Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").Length == 0)
				return null;
			// Returns a new, empty instance named after the path, not the asset data that Unity
			// would load.
			Object loaded = (Object)Activator.CreateInstance(type);
			loaded.name = path;
			return loaded;
		}
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}
}
