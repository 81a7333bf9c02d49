/*
 * Checks testObj through reflection and the stub engine: one test multiplies a point by a matrix,
 * the other runs one host frame that clicks Generate Model and inspects the three meshes that
 * frame leaves in the scene.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class testObjTests
{
	[Fact]
	public void PointToMatrixIsRowVectorTimesMatrix()
	{
		testObj.matr m = new testObj.matr { m11 = 1, m12 = 2, m13 = 3, m14 = 4, m21 = 5, m22 = 6, m23 = 7, m24 = 8,
			m31 = 9, m32 = 10, m33 = 11, m34 = 12, m41 = 13, m42 = 14, m43 = 15, m44 = 16 };
		MethodInfo method = typeof(testObj).GetMethod("PointToMatrix", BindingFlags.Instance | BindingFlags.NonPublic);
		Vector3 p = (Vector3)method.Invoke(new testObj(), new object[] { new Vector3(1, 2, 3), m });
		// Traced for x: 1·1 + 2·5 + 3·9 + 13 = 51, so the point is taken with w = 1 and the fourth
		// row adds the translation.
		Assert.Equal((51f, 58f, 65f), (p.x, p.y, p.z));
	}

	[Fact]
	public void GenerateModelBuildsTheHouse()
	{
		// The scene list is static and shared between tests, so it is emptied first.
		GameObject.scene.Clear();
		testObj script = new GameObject().AddComponent<testObj>();
		Program.Frame(script, "Generate Model");
		Assert.Empty(GUILayout.drawn);

		GameObject[] parts = GameObject.scene.Where(o => o.GetComponent<MeshFilter>() != null).ToArray();
		Mesh[] meshes = parts.Select(o => o.GetComponent<MeshFilter>().mesh).ToArray();
		Assert.Equal(new[] { "woodMat", "roofMat", "woodMat" }, parts.Select(o => o.renderer.material.name));
		Assert.Equal(new[] { 36, 24, 36 }, meshes.Select(m => m.vertices.Length));
		foreach (Mesh m in meshes)
			Assert.Equal(Enumerable.Range(0, m.vertices.Length), m.triangles);
		Bounds walls = meshes[0].bounds, roof = meshes[1].bounds, door = meshes[2].bounds;
		Assert.Equal((0f, 0f, 0f, 4f, 3f, 5f), (walls.min.x, walls.min.y, walls.min.z, walls.max.x, walls.max.y, walls.max.z));
		Assert.Equal((0f, 3f, 0f, 4f, 5f, 5f), (roof.min.x, roof.min.y, roof.min.z, roof.max.x, roof.max.y, roof.max.z));
		Assert.Equal((4f, 0f, 2f, 4.1f, 2f, 3f), (door.min.x, door.min.y, door.min.z, door.max.x, door.max.y, door.max.z));
		// The door is turned onto the side wall, so its outer face (triangle 8) faces +X, not its local +Z.
		Vector3 n = meshes[2].normals[24];
		Assert.Equal((1f, 0f, 0f), (n.x, n.y, n.z));
		Assert.Equal((4f, 5f), (meshes[0].uv.Max(v => v.x), meshes[0].uv.Max(v => v.y)));
	}
}
