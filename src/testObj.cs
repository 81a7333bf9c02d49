/*
 * When the button is pressed, this builds a house model in the native sgCorePlugin library and
 * turns each of its objects into a new Unity GameObject with a mesh. Each object's native vertex,
 * normal and UV arrays are read one struct at a time. Vertices and normals pass through
 * PointToMatrix with the object's matrix, and the results fill a Mesh. Native calls run in a fixed
 * order: sgInit, sgCreateHouseModel, then a walk from sgGetHeadObject via sgGetNextObject, and
 * sgFree after the walk. showButton is the only state kept between frames.
 */
using UnityEngine;
using System.Runtime.InteropServices;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider))]
class testObj : MonoBehaviour {
	[DllImport ("sgCorePlugin", EntryPoint = "sgInit")]    private static extern void sgInit();
	[DllImport ("sgCorePlugin", EntryPoint = "sgFree")]    private static extern void sgFree();
	[DllImport ("sgCorePlugin", EntryPoint = "sgCreateHouseModel")]    private static extern void sgCreateHouseModel();
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetHeadObject")]    private static extern System.IntPtr sgGetHeadObject();
	/// <summary>
	/// Objects form a chain; the loop takes one step along it per object, for as many steps as
	/// sgGetObjectsCount returns.
	/// </summary>
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetNextObject")]    private static extern System.IntPtr sgGetNextObject(System.IntPtr objPtr);
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetObjectsCount")]    private static extern int sgGetObjectsCount();
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetObjectTrianglesCount")]    private static extern int sgGetObjectTrianglesCount(System.IntPtr objPtr);
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetObjectMatrix")]    private static extern System.IntPtr sgGetObjectMatrix(System.IntPtr objPtr);
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetObjectVertexes")]    private static extern System.IntPtr sgGetObjectVertexes(System.IntPtr objPtr);
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetObjectNormals")]    private static extern System.IntPtr sgGetObjectNormals(System.IntPtr objPtr);
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetObjectUVs")]    private static extern System.IntPtr sgGetObjectUVs(System.IntPtr objPtr);
	[DllImport ("sgCorePlugin", EntryPoint = "sgGetObjectMaterialIndex")]    private static extern int sgGetObjectMaterialIndex(System.IntPtr objPtr);
	
	/// <summary>
	/// Set to false after generation, so OnGUI stops drawing the button and the model is not built
	/// again.
	/// </summary>
	private bool showButton = true;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// These must match the native memory layout, because Marshal.PtrToStructure copies raw bytes
	/// into them; with double fields, vec3d is 24 bytes and vec2d is 16.
	/// </summary>
	public struct matr { public double m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44; }
	public struct vec2d { public double x, y; }
	public struct vec3d { public double x, y, z; }

	/// <summary>
	/// Multiplies pnt as a row vector by the matrix, with w taken as 1 and row four as the
	/// translation, and does no perspective divide; with an identity matrix and m41 = 5, (1,2,3)
	/// becomes (6,2,3).
	/// </summary>
	Vector3 PointToMatrix(Vector3 pnt, matr matrix)
	{
		Vector3 point;
		point.x = (float)(pnt.x * matrix.m11 + pnt.y * matrix.m21 + pnt.z * matrix.m31 + matrix.m41);
		point.y = (float)(pnt.x * matrix.m12 + pnt.y * matrix.m22 + pnt.z * matrix.m32 + matrix.m42);
		point.z = (float)(pnt.x * matrix.m13 + pnt.y * matrix.m23 + pnt.z * matrix.m33 + matrix.m43);
		return point;
	}
	void OnGUI () {
		GUILayout.BeginArea(new Rect(10, 10, 200, 100));
		GUILayout.BeginVertical();
		if (showButton && GUILayout.Button("Generate Model"))
		{
			sgInit();
			sgCreateHouseModel();

			System.IntPtr obj = sgGetHeadObject();
			int objCount = sgGetObjectsCount();
			for(int l=0; l<objCount; l++)
			{
				GameObject gameObject = new GameObject();
				gameObject.AddComponent<MeshFilter>();
				gameObject.AddComponent<MeshRenderer>();

				MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
				if(meshFilter == null)
				{
					UnityEngine.Debug.LogError("MeshFilter not found!");
					return;
				}
				// Native triangles are unindexed, so every triangle has three corners of its own;
				// 2 triangles give 6 entries and an index list of 0 to 5.
				int cnt = sgGetObjectTrianglesCount(obj)*3;
				Vector3[] vertices = new Vector3[cnt];
				Vector3[] normals = new Vector3[cnt];
				int[] triangles = new int[cnt];
				Vector2[] uv = new Vector2[cnt];
				
				
				System.IntPtr pverts = sgGetObjectVertexes(obj);
				System.IntPtr pnormals = sgGetObjectNormals(obj);
				System.IntPtr phuv = sgGetObjectUVs(obj);
				System.IntPtr pmatr = sgGetObjectMatrix(obj);
				
				
				int cvsize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(vec3d));
				int chsize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(vec2d));
				matr matrix = (matr) System.Runtime.InteropServices.Marshal.PtrToStructure(pmatr, typeof(matr));
				// Normals take the matrix without its translation (row four), so they turn with the part.
				matr rotation = matrix;
				rotation.m41 = rotation.m42 = rotation.m43 = 0;
				
				int j = 0;
				int k=0;
				System.IntPtr vertP;
				System.IntPtr normalP;
				System.IntPtr ptrUV;
				vec3d vert;
				vec2d thisUV;
				for (;j<cnt;j++)
				{
					// Element j starts j*cvsize bytes past the array base, so j = 2 reads from
					// byte 48.
					vertP = new System.IntPtr(pverts.ToInt64() + cvsize*j);
					vert= (vec3d)System.Runtime.InteropServices.Marshal.PtrToStructure(vertP, typeof(vec3d));
					vertices[k] = new Vector3((float)vert.x, (float)vert.y, (float)vert.z);
					
					vertices[k] = PointToMatrix(vertices[k], matrix);
					
					normalP = new System.IntPtr(pnormals.ToInt64() + cvsize*j);
					vert= (vec3d)System.Runtime.InteropServices.Marshal.PtrToStructure(normalP, typeof(vec3d));
					normals[k] = new Vector3((float)vert.x, (float)vert.y, (float)vert.z);
					normals[k] = PointToMatrix(normals[k], rotation);
					
					ptrUV = new System.IntPtr(phuv.ToInt64() + chsize*j);
					thisUV= (vec2d)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrUV, typeof(vec2d));
					// Native UVs are divided by 1000, so a stored 500 becomes 0.5.
					uv[k] = new Vector2((float)thisUV.x/1000.0f, (float)thisUV.y/1000.0f);
					k++;
					
					triangles[j] = j;
				}
				
				// A new GameObject may have no mesh yet. Assigning .mesh and then reading
				// sharedMesh back returns that same new Mesh.
				Mesh sharedMesh = meshFilter.sharedMesh;
				if(sharedMesh == null)
				{
					meshFilter.mesh = new Mesh();
					sharedMesh = meshFilter.sharedMesh;
				}
				
				// Clear drops any earlier data. Vertices are set before triangles because Unity
				// checks every triangle index against the current vertex count.
				sharedMesh.Clear();
				sharedMesh.vertices = vertices;
				sharedMesh.normals = normals;
				sharedMesh.triangles = triangles;
				sharedMesh.uv = uv;
				sharedMesh.RecalculateBounds();
				sharedMesh.Optimize();
				
				// Material index 1 loads roofMat from Resources; any other index loads woodMat.
				if(sgGetObjectMaterialIndex(obj) == 1)
					gameObject.renderer.material = Resources.Load("roofMat", typeof(Material)) as Material;
				else
					gameObject.renderer.material = Resources.Load("woodMat", typeof(Material)) as Material;
				
				// The move to the next object comes last, so every query above in this pass uses
				// the current object.
				obj = sgGetNextObject(obj);
			}
			
			// Frees the native model only after the loop has copied each object's data into
			// managed arrays.
			sgFree();
			showButton = false;
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
