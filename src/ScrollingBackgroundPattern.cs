/*
 * Builds one quad mesh, either the size of the orthographic camera view or a set size, and scrolls
 * its texture by shifting the UV coordinates every physics step. Start creates the mesh and stores
 * the UV spans that FixedUpdate reuses, so Start must run before FixedUpdate or SetTint. How many
 * times the texture spans the quad follows tileScale times the quad's half-extents.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ScrollingBackgroundPattern : MonoBehaviour {

    private MeshFilter meshFilter;
    private Mesh mesh;

    public float tileScale;
    public Vector2 scrollSpeed;
    private float uvWidth;
    private float uvHeight;

    private Vector2 offset;
    public Vector2 baseOffset;
    public Color tint;
    public bool persistent;

    public bool fullscreen;
    public Vector2 size;

	// Use this for initialization
	void Start () {
        meshFilter = (MeshFilter) GetComponent(typeof(MeshFilter));
        mesh = new Mesh();
        mesh.name = "ScrollingBackgroundPattern";
        Vector3[] vertices = new Vector3[4];
        Vector3[] normals = new Vector3[4];
        Vector2[] uv = new Vector2[4];
        int[] triangles = new int[6];
        Color[] colors = new Color[4];

        float boundX, boundY;        
        if(fullscreen)
        {
            boundY = Camera.main.orthographicSize;
            // The half width is the half height scaled by the screen's aspect; for example, size 5
            // on a 960×640 screen gives 7.5.
            boundX = (Screen.width * (boundY/Screen.height));
        }
        else
        {
            boundX = size.x;
            boundY = size.y;
        }

        // The UV span follows the world half-extent, so tile density stays fixed per world unit;
        // tileScale 0.5 on a bound of 7.5 gives 3.75.
        uvWidth = (boundX * tileScale);
        uvHeight = (boundY * tileScale);

        // TL
        vertices[0] = new Vector3(-boundX, boundY, 0);
        uv[0] = new Vector2(0.0f, 0.0f);
        colors[0] = tint;

        // TR
        vertices[1] = new Vector3(boundX, boundY, 0);
        uv[1] = new Vector2(uvWidth, 0.0f);
        colors[1] = tint;

        // BR
        vertices[2] = new Vector3(boundX, -boundY, 0);
        uv[2] = new Vector2(uvWidth, uvHeight);
        colors[2] = tint;

        // BL
        vertices[3] = new Vector3(-boundX, -boundY, 0);
        uv[3] = new Vector2(0.0f, uvHeight);
        colors[3] = tint;

        normals[0] = -Vector3.forward;
        normals[1] = -Vector3.forward;
        normals[2] = -Vector3.forward;
        normals[3] = -Vector3.forward;

        // Two triangles, TL-TR-BL and TR-BR-BL, cover the quad, wound clockwise as seen from a
        // camera looking along +z.
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 3;
        triangles[3] = 1;
        triangles[4] = 2;
        triangles[5] = 3;

        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.triangles = triangles;
        meshFilter.sharedMesh = mesh;

        if(persistent)
            DontDestroyOnLoad(mesh);

        offset = baseOffset;

        // Starts the scroll at a random point within the first texture tile.
        offset = new Vector2(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
	}
	
	void FixedUpdate () {
        offset += scrollSpeed * Time.fixedDeltaTime;

        // A fresh array is built because mesh.uv hands out and takes copies.
        Vector2[] uv = new Vector2[4];

        // TL
        uv[0] = new Vector2(0.0f, 0.0f) + offset;

        // TR
        uv[1] = new Vector2(uvWidth, 0.0f) + offset;

        // BR
        uv[2] = new Vector2(uvWidth, uvHeight) + offset;

        // BL
        uv[3] = new Vector2(0.0f, uvHeight) + offset;

        mesh.uv = uv;
	}

    public void SetTint(Color c)
    {
        // Reads the colors, replaces all four and writes them back, since editing the returned
        // copy alone would leave the mesh unchanged.
        Color[] colors = mesh.colors;
        colors[0] = c;
        colors[1] = c;
        colors[2] = c;
        colors[3] = c;
        mesh.colors = colors;
    }
}
