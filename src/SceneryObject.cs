/*
 * Scenery object that, on Start, builds its own bottom-anchored unit quad as a hidden child, then,
 * when a spawner hands it an image, stretches that child to the image's width-to-height ratio. Its
 * spawn span and offset are both zero, unlike the base object's defaults.
 */
using UnityEngine;

public class SceneryObject: SpawnObject
{
	public new void Start()
	{
		CreateBottomAlignedMesh();
	}
	
	public override float GetSpawnSpan()
	{
		return 0f;
	}
	
	public override float GetSpawnOffset()
	{
		return 0f;
	}
	
	/// <summary>
	/// Reads the quad from child index 0, so the generated quad must be the first child. Example:
	/// w=512, h=256, uniformScale=2 gives aspect 2, scale (4,2,2), and 4 is returned; h of 0 falls
	/// back to aspect 1.
	/// </summary>
	public float ApplyScaledAspect(float uniformScale, float w, float h)
	{
		GameObject child = transform.GetChild(0).gameObject;
		Material mat = child.renderer.material;
		
		float aspect = 0f;
		if(h == 0f)
		{
			aspect = 1f;
		}
		else
		{
			aspect = w/h;
		}
		
		Vector3 scale;
		scale = new Vector3(aspect, 1f, 1f);
		scale *= uniformScale;
		child.transform.localScale = scale;
		
		
		return scale.x;
	}
	
	
    /// <summary>
    /// Vertices run from x -0.5 to 0.5 and y 0 to 1, so the pivot is bottom centre: scaling grows
    /// the quad upward and evenly left and right.
    /// </summary>
    private void CreateBottomAlignedMesh()
    {
        Mesh mesh = new Mesh();
        Vector3[] vertices = new Vector3[4]
        {
            new Vector3(0.5f, 0, 0),
            new Vector3(-0.5f, 0, 0),
            new Vector3(0.5f, 1, 0),
            new Vector3(-0.5f, 1, 0),
        };
        Vector2[] uv = new Vector2[4]
        {
            new Vector2(1, 0),
            new Vector2(0, 0),
            new Vector2(1, 1),
            new Vector2(0, 1)
        };
        Vector3[] normals = new Vector3[4]
        {
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1),
            new Vector3(0, 0, -1),
        };
        int[] triangles = new int[6] {
            0, 1, 2, 
            2, 1, 3
        };
        GameObject go = new GameObject();
        go.AddComponent(typeof(MeshFilter));
        go.AddComponent(typeof(MeshRenderer));
        MeshFilter mf = go.GetComponent<MeshFilter>();
        mf.mesh = mesh;
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.normals = normals;
        go.name = "q";
        // Starts hidden; the base IsActive toggles this child's renderer when the root object has
        // none.
        go.renderer.enabled = false;
        go.transform.parent = this.gameObject.transform;
    }
}
