/*
 * Builds a platform strip out of three textured quads (left end, middle and right end) under this
 * object, loads their materials and textures from Resources, and sizes a BoxCollider to match.
 * Start calls InitMeshes, which creates the quads, assigns the materials, picks textures from the
 * parent Platform's visual type, then lays the pieces out with SetSize. The stored texture folder
 * and style are reused by RefreshPieceTextures and IsStyle. The two static methods build separate
 * wedge-shaped box meshes for the left and right ends.
 */
using UnityEngine;

public class PlatformMeshMaker : MonoBehaviour {
	/// <summary>
	/// The quad GameObject, its MeshFilter and the resource paths last applied for one of the three
	/// pieces.
	/// </summary>
	public struct Piece
	{
		public MeshFilter meshFilter;
		public GameObject quad;
		public string materialPath;
		public string texturePath;
	}
	
	private Piece pieceL, pieceM, pieceR;
	private GameObject colliderL;
	private GameObject colliderR;
	private MeshCollider meshColliderL;
	private MeshCollider meshColliderR;
	/// <summary>
	/// Sum of the three piece widths, recomputed by each SetSize call.
	/// </summary>
	private float totalSize = 0;
	private string texturePath;
	private string style;

	// Use this for initialization
	public void Start ()
	{
		InitMeshes();
	}
	
	/// <summary>
	/// Order matters: the materials must be assigned before ChangeToNewTexture, because
	/// SetPieceTexture writes into whatever material the renderer holds at that moment. The
	/// textures set on the loaded materials would be dropped if the materials were replaced
	/// afterwards.
	/// </summary>
	private void InitMeshes()
	{
		pieceL = CreatePiece("L");
		pieceM = CreatePiece("M");
		pieceR = CreatePiece("R");
		SetPieceMaterial("L", "Textures/Platforms/Landfill/platforms/Materials/Landfill_Platform_L");
		SetPieceMaterial("M", "Textures/Platforms/Landfill/platforms/Materials/Landfill_Platform_Middle");
		SetPieceMaterial("R", "Textures/Platforms/Landfill/platforms/Materials/Landfill_Platform_R");
		ChangeToNewTexture("Textures/Platforms/Landfill", "Landfill");
		SetSize(1.0f, 1.0f, 1.0f);
	}

	private void SetPieceMaterial(string name, string materialPath) {
		Piece piece = GetPieceByName(name);
		if (piece.materialPath == null || !piece.materialPath.Equals(materialPath)) {
			piece.materialPath =  materialPath;
			// This replaces the whole material, including the Unlit/Transparent shader set in
			// CreatePiece. Resources.Load with "as Material" yields null if the path is missing or
			// holds another asset type.
			piece.quad.GetComponent<Renderer>().material = Resources.Load(materialPath) as Material;
		}
	}

	/// <summary>
	/// Needs a parent carrying a Platform component. Cloud takes priority over ramp, and anything
	/// else uses the plain platform set. For example, ("Textures/Platforms/Landfill", "Landfill")
	/// on a normal platform loads "Textures/Platforms/Landfill/platforms/Landfill_Platform_L",
	/// "_Middle" and "_R".
	/// </summary>
	public void ChangeToNewTexture(string texturePath, string style) {
		this.texturePath = texturePath;
		this.style = style;
		Platform platform = transform.parent.GetComponent<Platform>();
		if (platform.GetVisualType() == Platform.VisualType.Cloud) {
			string materialsPath = texturePath + "/platforms/" + style + "_Cloud";
			SetPieceTexture("L", materialsPath + "_L");
			SetPieceTexture("M", materialsPath + "_Middle");
			SetPieceTexture("R", materialsPath + "_R");
		} else if (platform.IsRamp) {
			// Ramps read from a "ramps" subfolder rather than "platforms", with a
			// "_Ramp_Breakable" infix.
			string rampPath = texturePath + "/ramps/" + style + "_Ramp_Breakable";
			SetPieceTexture("L", rampPath + "_L");
			SetPieceTexture("M", rampPath + "_Middle");
			SetPieceTexture("R", rampPath + "_R");
		} else {
			string materialsPath = texturePath + "/platforms/" + style + "_Platform";
			SetPieceTexture("L", materialsPath + "_L");
			SetPieceTexture("M", materialsPath + "_Middle");
			SetPieceTexture("R", materialsPath + "_R");
		}
	}
	
	private void SetPieceTexture(string name, string texturePath) {
		Piece piece = GetPieceByName(name);
		if (piece.texturePath == null || !piece.texturePath.Equals(texturePath)) {
			piece.texturePath = texturePath;
			// Sets _MainTex on the renderer's current material instance, so the material must
			// already be in place.
			piece.quad.GetComponent<Renderer>().material.SetTexture("_MainTex", Resources.Load(texturePath) as Texture2D);
		}
	}

	/// <summary>
	/// Rebuilds the paths from the stored folder and style, so a change to the parent's visual type
	/// or ramp flag is picked up without repeating the folder and style.
	/// </summary>
	public void RefreshPieceTextures() {
		ChangeToNewTexture(texturePath, style);
	}

	public bool IsStyle(string name) {
		// style is only set by ChangeToNewTexture, so this throws if called before Start has run.
		return style.Equals(name);
	}

	/// <summary>
	/// Lays the pieces end to end along local x, each stretched in x to its width. With sizes 1, 3
	/// and 1, the pieces start at 0, 1 and 4, totalSize becomes 5, and the collider is centred at x
	/// 2.5 with width 5. The y and z of the collider are kept.
	/// </summary>
	public void SetSize(float sizeL, float sizeM, float sizeR, float repeatM) {
		float x = 0.0f;
		pieceL.quad.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
		pieceL.quad.transform.localScale = new Vector3(sizeL, 1, 1);
		x += sizeL;
		pieceM.quad.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
		pieceM.quad.transform.localScale = new Vector3(sizeM, 1, 1);
		x += sizeM;
		pieceR.quad.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
		pieceR.quad.transform.localScale = new Vector3(sizeR, 1, 1);
		// Only the middle piece's UVs change. u now runs from 0 to repeatM across the quad, so
		// repeatM 3 maps three texture widths onto it, while the ends keep the 0 to 1 range from
		// CreatePiece.
		pieceM.meshFilter.mesh.uv = new Vector2[] {
			new Vector2 (0, 1), new Vector2 (repeatM, 1),
			new Vector2 (0, 0), new Vector2 (repeatM, 0)
		};
		totalSize = sizeL + sizeM + sizeR;
		// Requires a BoxCollider on this same GameObject.
		BoxCollider collider = transform.GetComponent<BoxCollider>();
		// The centre sits at the midpoint of the whole strip.
		collider.center = new Vector3(totalSize / 2, collider.center.y, collider.center.z);
		collider.size = new Vector3(sizeL + sizeM + sizeR, collider.size.y, collider.size.z);
	}

	public void SetSize(float sizeL, float sizeM, float sizeR) {
		// The default repeatM of 1 maps the middle texture once across the middle piece, however
		// wide it is.
		SetSize(sizeL, sizeM, sizeR, 1);
	}
	
	public float GetTotalSize() {
		return totalSize;
	}
	
	/// <summary>
	/// Builds a unit quad spanning x 0 to 1 and z -0.5 to 0.5 with upward normals. Its left edge
	/// sits at the origin, which is why SetSize can use localPosition x as the piece's start.
	/// </summary>
	private Piece CreatePiece(string name) {
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[]
		{
			new Vector3 (0, 0, -0.5f), new Vector3 (1, 0, -0.5f),
			new Vector3 (0, 0, 0.5f), new Vector3 (1, 0, 0.5f)
		};
		Vector2[] uv = new Vector2[] {
			new Vector2 (0, 1), new Vector2 (1, 1),
			new Vector2 (0, 0), new Vector2 (1, 0)
		};
		Vector3[] normals = new Vector3[] {
			new Vector3(0, 1, 0), new Vector3(0, 1, 0),
			new Vector3(0, 1, 0), new Vector3(0, 1, 0)
		};
		// Two triangles share the diagonal between vertices 1 and 2.
		int[] triangles = new int[]
		{
			0, 1, 2, 2, 1, 3
		};
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.normals = normals;
		Piece piece = new Piece();
		piece.quad = new GameObject();
		piece.quad.AddComponent<MeshFilter>();
		piece.quad.AddComponent<MeshRenderer>();
		piece.meshFilter = piece.quad.GetComponent<MeshFilter>();
		piece.meshFilter.mesh = mesh;
		piece.quad.name = name;
		piece.quad.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
		// The quad starts with its renderer disabled.
		piece.quad.GetComponent<Renderer>().enabled = false;
		piece.quad.transform.parent = this.gameObject.transform;
		// The 90° turn about x stands the quad up in the parent's local XY plane, spanning y -0.5
		// to 0.5. It runs after parenting, so it is relative to this object.
		piece.quad.transform.Rotate(new Vector3(1, 0, 0), 90);
		return piece;
	}
	
	/// <summary>
	/// Any name other than "L" or "R" falls through to the middle piece.
	/// </summary>
	private Piece GetPieceByName(string name) {
		if (name == "L") {
			return pieceL;
		} else if (name == "R") {
			return pieceR;
		} else {
			return pieceM;
		}
	}
	
	public void SetColliderEnabled(bool enabled) {
		PlatformMeshMaker maker = transform.GetComponentInChildren<PlatformMeshMaker>();
		GetComponent<BoxCollider>().enabled = enabled;
	}

	/// <summary>
	/// Builds a 1×1×1 closed prism centred vertically and in depth. The bottom runs x -0.5 to 0 and
	/// the top runs x -1 to 0, so the left side slopes outward as it rises.
	/// </summary>
	public static Mesh CreateColliderMeshL() {
		Mesh mesh = new Mesh();
		float width = 1;
		float height = 1;
		float depth = 1;
		// VERTICES
		Vector3 left_down_back = new Vector3(-width * 0.5f, -height * 0.5f, depth * 0.5f);
		Vector3 right_down_back = new Vector3(0, -height * 0.5f, depth * 0.5f);
		Vector3 right_down_forward = new Vector3(0, -height * 0.5f, -depth * 0.5f);
		Vector3 left_down_forward = new Vector3(-width * 0.5f, -height * 0.5f, -depth * 0.5f);
		
		Vector3 left_height_back = new Vector3(-width, height * 0.5f, depth * 0.5f);
		Vector3 right_height_back = new Vector3(0, height * 0.5f, depth * 0.5f);
		Vector3 right_height_forward = new Vector3(0, height * 0.5f, -depth * 0.5f);
		Vector3 left_height_forward = new Vector3(-width, height * 0.5f, -depth * 0.5f);
		
		// Each face gets its own four vertices, 24 in all, so that every face can carry its own
		// normal and UVs rather than sharing corners.
		Vector3[] vertices = new Vector3[] {
			left_down_back, // bottom
			right_down_back,
			right_down_forward,
			left_down_forward,
			
			left_height_forward, // left
			left_height_back,
			left_down_back,
			left_down_forward,
			
			left_height_back, // back
			right_height_back,
			right_down_back,
			left_down_back,
			
			right_height_forward, // forward
			left_height_forward,
			left_down_forward,
			right_down_forward,
			
			right_height_back, // right
			right_height_forward,
			right_down_forward,
			right_down_back,
			
			right_height_forward, // top
			right_height_back,
			left_height_back,
			left_height_forward
		};
		// normal
		Vector3 up = Vector3.up;
		Vector3 down = Vector3.down;
		Vector3 front = Vector3.forward;
		Vector3 back = Vector3.back;
		Vector3 left = Vector3.left;
		Vector3 right = Vector3.right;
		
		// The normals follow the vertex groups four at a time: the third group holds the z +0.5
		// vertices and takes +z, and the fourth holds the z -0.5 vertices and takes -z.
		Vector3[] normals = new Vector3[] { 
        	down, down, down, down,             // Bottom
    	    left, left, left, left,             // Left
	        front, front, front, front,         // Front
        	back, back, back, back,             // Back
	        right, right, right, right,         // Right
        	up, up, up, up                 		 // Top
    	};
		
		Vector2 _00 = new Vector2(0f, 0f);
	    Vector2 _10 = new Vector2(1f, 0f);
    	Vector2 _01 = new Vector2(0f, 1f);
    	Vector2 _11 = new Vector2(1f, 1f);

    	// Every face maps the full texture square, corners in the same order per group.
    	Vector2[] uv = new Vector2[] {        
    	    _11, _01, _00, _10,       
        	_11, _01, _00, _10,       
        	_11, _01, _00, _10,       
        	_11, _01, _00, _10,       
        	_11, _01, _00, _10,       
        	_11, _01, _00, _10,       
    	};
		
		// Each group of four vertices n to n+3 becomes the two triangles (n+3, n+1, n) and (n+3,
		// n+2, n+1).
		int[] triangles = new int[]
		{
			3, 1, 0,
			3, 2, 1,
			7, 5, 4,
			7, 6, 5,
			11, 9, 8,
			11, 10, 9,
			15, 13, 12,
			15, 14, 13,
			19, 17, 16,
			19, 18, 17,
			23, 21, 20,
			23, 22, 21
		};
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		mesh.Optimize();
		return mesh;
	}
	
	/// <summary>
	/// Mirror of CreateColliderMeshL. The bottom spans x 0 to 0.5 and the top spans x 0 to 1, so
	/// here the right side slopes outward as it rises.
	/// </summary>
	public static Mesh CreateColliderMeshR() {
		Mesh mesh = new Mesh();
		float width = 1;
		float height = 1;
		float depth = 1;
		// VERTICES
		Vector3 left_down_back = new Vector3(0, -height * 0.5f, depth * 0.5f);
		Vector3 right_down_back = new Vector3(width * 0.5f, -height * 0.5f, depth * 0.5f);
		Vector3 right_down_forward = new Vector3(width * 0.5f, -height * 0.5f, -depth * 0.5f);
		Vector3 left_down_forward = new Vector3(0, -height * 0.5f, -depth * 0.5f);
		
		Vector3 left_height_back = new Vector3(0, height * 0.5f, depth * 0.5f);
		Vector3 right_height_back = new Vector3(width, height * 0.5f, depth * 0.5f);
		Vector3 right_height_forward = new Vector3(width, height * 0.5f, -depth * 0.5f);
		Vector3 left_height_forward = new Vector3(0, height * 0.5f, -depth * 0.5f);
		
		Vector3[] vertices = new Vector3[] {
			left_down_back, // bottom
			right_down_back,
			right_down_forward,
			left_down_forward,
			
			left_height_forward, // left
			left_height_back,
			left_down_back,
			left_down_forward,
			
			left_height_back, // back
			right_height_back,
			right_down_back,
			left_down_back,
			
			right_height_forward, // forward
			left_height_forward,
			left_down_forward,
			right_down_forward,
			
			right_height_back, // right
			right_height_forward,
			right_down_forward,
			right_down_back,
			
			right_height_forward, // top
			right_height_back,
			left_height_back,
			left_height_forward
		};
		// normal
		Vector3 up = Vector3.up;
		Vector3 down = Vector3.down;
		Vector3 front = Vector3.forward;
		Vector3 back = Vector3.back;
		Vector3 left = Vector3.left;
		Vector3 right = Vector3.right;
		
		Vector3[] normals = new Vector3[] { 
        	down, down, down, down,             // Bottom
    	    left, left, left, left,             // Left
	        front, front, front, front,         // Front
        	back, back, back, back,             // Back
	        right, right, right, right,         // Right
        	up, up, up, up                 		 // Top
    	};
		
		Vector2 _00 = new Vector2(0f, 0f);
	    Vector2 _10 = new Vector2(1f, 0f);
    	Vector2 _01 = new Vector2(0f, 1f);
    	Vector2 _11 = new Vector2(1f, 1f);

    	Vector2[] uv = new Vector2[] {        
    	    _11, _01, _00, _10,       
        	_11, _01, _00, _10,       
        	_11, _01, _00, _10,       
        	_11, _01, _00, _10,       
        	_11, _01, _00, _10,       
        	_11, _01, _00, _10,       
    	};
		
		int[] triangles = new int[]
		{
			3, 1, 0,
			3, 2, 1,
			7, 5, 4,
			7, 6, 5,
			11, 9, 8,
			11, 10, 9,
			15, 13, 12,
			15, 14, 13,
			19, 17, 16,
			19, 18, 17,
			23, 21, 20,
			23, 22, 21
		};
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		mesh.Optimize();
		return mesh;
	}
}
