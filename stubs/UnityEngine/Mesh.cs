// Stand-in for Unity's Mesh: vertices and the triangles that index them, three a triangle.
namespace UnityEngine {
	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}
}
