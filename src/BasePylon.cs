/*
 * A ground obstacle that shows a random pylon image on a hidden child quad, stands on the ground
 * line and can be knocked away once. Start builds the quad, and OnSpawned dresses it, re-enables
 * the collider and snaps the object to the ground. DestroyPylon starts a per-frame flight in which
 * Tick fades the quad, throws it along an arc under gravity and finally deactivates the object.
 * The destroying flag is shared by these methods: it blocks repeat destruction and gates the
 * animation.
 */
using UnityEngine;

public class BasePylon : SpawnObject
{
    /// <summary>
    /// Size passed to the particle engine for the pylon image, and the width and height of the hit
    /// box built in OnSpawned.
    /// </summary>
    public const float PYLON_PARTICLE_SCALE         = 0.2f;
    /// <summary>
    /// Bounds for the random flight length in seconds; the fade uses the chosen value as its full
    /// span.
    /// </summary>
    public const float PYLON_DESTROY_TIME_LOW       = 1.5f;
    public const float PYLON_DESTROY_TIME_HIGH      = 2.5f;
    /// <summary>
    /// Bounds for the random horizontal and initial upward speeds, in units per second, picked once
    /// per destruction.
    /// </summary>
    public const float PYLON_DESTROY_SPEED_X_LOW    = 0.3f;
    public const float PYLON_DESTROY_SPEED_X_HIGH   = 1.6f;
    public const float PYLON_DESTROY_SPEED_Y_LOW    = 2.5f;
    public const float PYLON_DESTROY_SPEED_Y_HIGH   = 5f;
    /// <summary>
    /// Added to the upward speed each frame, so the pylon rises, peaks and falls; starting at 5 it
    /// peaks after about 0.56 s.
    /// </summary>
    public const float PYLON_DESTROY_GRAVITY        = -9f;
    
    /// <summary>
    /// Handle returned by the particle engine for the image chosen at spawn, reused to pick the
    /// matching trash sound.
    /// </summary>
    private int trashParticleIndex                  = 0;
    private bool destroying                         = false;
    private float destroyingCtr                     = 0;
    private float destroyingTime                    = 0;
    private float destroySpeedX                     = 0;
    private float destroySpeedY                     = 0;

    public void Start()
    {
        CreateBottomAlignedMesh();
        destroying = false;
    }

    public override void OnSpawned()
    {
        base.OnSpawned();
		
    	GameObject quad = GetQuad();
		
        trashParticleIndex = SpawnEngine.Instance.MainParticleEngine.SetupRandomPylonOnQuad(quad, PYLON_PARTICLE_SCALE);
        quad.renderer.material.shader = Shader.Find("Unlit/UnlitAlphaDiffuse");
        
        //setup collider for destroying the pylon
        BoxCollider collider = GetComponent<BoxCollider>();
        // With centre y 0.1 and height 0.2 the box spans local y 0 to 0.2, starting at the pivot;
        // it is re-enabled here because DestroyPylon switches it off.
        collider.center = new Vector3(0, 0.1f, 0);
        collider.size = new Vector3(PYLON_PARTICLE_SCALE, PYLON_PARTICLE_SCALE, 1);
        collider.enabled = true;
        
        Vector3 pos = transform.position;
        // Since the quad's mesh starts at y 0, snapping the pivot to the ground line puts the
        // image's base on the ground whatever its height.
        pos.y = SpawnEngine.Instance.GetGroundY();
        transform.position = pos;
        
        destroying = false;
    }

    public override float GetSpawnSpan()
    {
        return 0.4f;
    }
    
    public virtual void DestroyPylon()
    {
        // The guard makes repeated hits during the flight do nothing, so the sound and the stats
        // count each pylon once.
        if (!destroying)
        {
            //disable collider
            BoxCollider collider = GetComponent<BoxCollider>();
            collider.enabled = false;
            
            //animate away
            destroying = true;
            // The counter runs down while destroyingTime keeps the full span as the divisor for
            // the fade ratio.
            destroyingCtr = destroyingTime = Random.Range(PYLON_DESTROY_TIME_LOW, PYLON_DESTROY_TIME_HIGH);
            destroySpeedX = Random.Range(PYLON_DESTROY_SPEED_X_LOW, PYLON_DESTROY_SPEED_X_HIGH);
            destroySpeedY = Random.Range(PYLON_DESTROY_SPEED_Y_LOW, PYLON_DESTROY_SPEED_Y_HIGH);
            
            //play trash sound
            SpawnEngine.Instance.MainParticleEngine.PlayTrashSound(trashParticleIndex);
            
            //increment stats
            SpawnManager.Instance.MainSessionStats.IncPylonsDestroyedCount();
        }
    }
    
    protected override void Tick()
    {
        if (destroying)
        {
            SetShouldScroll(false);
            
            GameObject quad = GetQuad();

            //destroying Counter
            destroyingCtr -= Time.deltaTime;
            if (destroyingCtr < 0)
            {
                destroying = false;
                // Deactivate runs once here; the flight step below still applies on this final
                // frame.
                Deactivate();
            }
            else
            {
                //fade out pylon
                float destroyT = (destroyingTime - destroyingCtr) / destroyingTime;
                float opacity = Mathf.Lerp(1, 0, destroyT);
                quad.renderer.material.color = new Color(1, 1, 1, opacity);
            }
            
            //animate destroy
            destroySpeedY += (PYLON_DESTROY_GRAVITY * Time.deltaTime);
            transform.Translate(destroySpeedX * Time.deltaTime, destroySpeedY * Time.deltaTime, 0);
        }
    }
    
    private GameObject GetQuad()
    {
        // Relies on the quad made by CreateBottomAlignedMesh being child 0.
        return transform.GetChild(0).gameObject;
    }
    
	private void CreateBottomAlignedMesh()
	{
        Mesh mesh = new Mesh();
        
        // Vertices span x -0.5 to 0.5 and y 0 to 1, which puts the pivot at the bottom centre so
        // ground snapping lines up the base.
        Vector3[] vertices = new Vector3[]{new Vector3(-0.5f,1f,0), new Vector3(0.5f,1f,0), new Vector3(-0.5f,0f,0), new Vector3(0.5f,0f,0)};
        // Left vertices take u 1 and top vertices take v 0, so the image is mirrored on both axes
        // relative to the vertex layout.
        Vector2[] uvs = new Vector2[]{new Vector2(1,0), new Vector2(0,0), new Vector2(1,1), new Vector2(0,1)};
    	Vector3[] normals = new Vector3[]{new Vector3(0,0,-1), new Vector3(0,0,-1), new Vector3(0,0,-1), new Vector3(0,0,-1)};
    	// Two triangles, 0-1-2 and 2-1-3, cover the quad, and all normals face -z.
    	int[] triangles = new int[]{0,1,2,2,1,3};
        
		GameObject quad = new GameObject();
		quad.AddComponent(typeof(MeshFilter));
		quad.AddComponent(typeof(MeshRenderer));
		MeshFilter mf = quad.GetComponent<MeshFilter>();
		
		mf.mesh = mesh;
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.normals = normals;

		quad.name = "q"; //for "quad"
		quad.renderer.enabled = false;
		quad.transform.parent = this.gameObject.transform;
	}
}
