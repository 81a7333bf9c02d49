// Does the engine's part and no more: creates the script, runs its frames, clicks the button whose label is typed
// and at the end lists the meshes in the scene.
using System;
using System.Reflection;
using UnityEngine;

class Program
{
	// Calls one of the script's private engine messages by name.
	public static void Send(object script, string message)
	{
		script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(script, null);
	}

	// One frame: Update, then OnGUI once for the input event (clicking that label) and once more to repaint, as in the engine.
	public static void Frame(object script, string click)
	{
		Send(script, "Update");
		GUILayout.clicked = click;
		Send(script, "OnGUI");
		GUILayout.clicked = null;
		Send(script, "OnGUI");
	}

	static string Format(Vector3 v) { return "(" + v.x + ", " + v.y + ", " + v.z + ")"; }

	static void Main()
	{
		testObj script = new GameObject().AddComponent<testObj>();
		Send(script, "Start");
		string line = null;
		do
		{
			Frame(script, line);
			foreach (string label in GUILayout.drawn)
				Console.WriteLine("[" + label + "]");
		}
		while (GUILayout.drawn.Count > 0 && (line = Console.ReadLine()) != null);
		foreach (GameObject o in GameObject.scene)
		{
			MeshFilter filter = o.GetComponent<MeshFilter>();
			if (filter == null || filter.mesh == null)
				continue;
			Mesh mesh = filter.mesh;
			Material material = o.renderer.material;
			Console.WriteLine("mesh: " + mesh.vertices.Length + " vertices, " + mesh.triangles.Length / 3 + " triangles, bounds "
				+ Format(mesh.bounds.min) + " to " + Format(mesh.bounds.max) + ", material " + (material == null ? "none" : material.name));
		}
	}
}
