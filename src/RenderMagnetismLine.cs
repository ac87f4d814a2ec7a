/*
 * Draws a pulsing, scrolling beam between transformA and transformB as a single quad mesh. Start
 * builds a four-vertex, two-triangle mesh and hands it to the MeshFilter. OnEnable and FixedUpdate
 * then rewrite its vertices and UVs from the two endpoints.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class RenderMagnetismLine : MonoBehaviour {
	
	public Transform transformA;
	public Transform transformB;
	
	private Mesh mesh;
	
	public float scrollSpeed = 5f;

	// Use this for initialization
	void Start () {
	
		MeshFilter meshFilter = (MeshFilter) this.GetComponent( typeof( MeshFilter ) );
	
		// initialise the mesh
		mesh = new Mesh();
		
		// Triangles 0-1-3 and 1-2-3 cover the quad. Vertices 0 and 1 sit at A, and 2 and 3 sit at
		// B.
		int[] indices = new int[6];
		indices[0] = 0;
		indices[1] = 1;
		indices[2] = 3;
		indices[3] = 1;
		indices[4] = 2;
		indices[5] = 3;

		mesh.vertices = new Vector3[4];
		mesh.uv = new Vector2[4];
		mesh.triangles = indices;
		
		meshFilter.sharedMesh = mesh;
		
	}
	
	void OnEnable()
	{
		if(mesh && transformA != null && transformB != null)
		{
			UpdateLine();
		}
	}
	
	public void FixedUpdate () {
		if(active)
		{
			UpdateLine();
		}
	}
	
	void UpdateLine()
	{
		Vector3 posA = transformA.position;
		Vector3 posB = transformB.position;
		
		// Gives a scroll offset in [0,1). For example, time 1.3 at speed 5 gives 6.5 % 1 = 0.5.
		float offset = Time.time*scrollSpeed%1;
		
		// make the beam pulse in width over time
		float widthFactor = Mathf.PingPong(Time.time, 0.1f)/(0.1f);
		
		Vector3 dir = (posA - posB);
		// Perpendicular to the beam in the XY plane. The half-width pulses between 0 and 0.8 every
		// 0.2 seconds.
		Vector3 normal = -Vector3.Cross(dir.normalized, Vector3.forward)*widthFactor*0.8f;


		// update vertices
		Vector3[] vertices = mesh.vertices;
		vertices[0] = posA + normal;
		vertices[1] = posA - normal;
		vertices[2] = posB - normal;
		vertices[3] = posB + normal;
		
		// update uvs
		Vector2[] uvs = mesh.uv;
		// U runs from offset-1 to offset+1, so the texture repeats twice along the beam and
		// scrolls as the offset grows.
		uvs[0] = new Vector2(0 - 1 + offset, 1f);
		uvs[1] = new Vector2(0 - 1 + offset, 0f);
		uvs[2] = new Vector2(2 - 1 + offset, 0f);
		uvs[3] = new Vector2(2 - 1 + offset, 1f);
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
	}
}
