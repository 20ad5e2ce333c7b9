/*
 * Keeps three scenery tracks (background, foreground, far background), each with a list of
 * candidate pieces. Activate loads every piece's material from Resources under materialRootPath,
 * and Deactivate drops those references. Each Update tops up any track whose engine spawn span has
 * fallen to zero or below by spawning a random piece, sizing it, and adding its width to the span.
 * Repopulate rewinds the tracks and fills them in one pass.
 */
using UnityEngine;

/// <summary>
/// Spawns the scenery objects onto their respective tracks
/// </summary>
[System.Serializable]
public class ScenerySpawner : MonoBehaviour
{
	[System.Serializable]
	public class SceneryPiece
	{
		/// <summary>
		/// Appended straight after the root path, which Load ends with a slash.
		/// </summary>
		public string materialPath;
		Material material;
		public float uniformScale = 1.0f;
		public int originalW = 256;
		public int originalH = 256;
	
		public float UniformScale{ get { return uniformScale; } }
		public int OriginalW { get { return originalW; } }
		public int OriginalH { get { return originalH; } }
		
		public void LoadMaterial(string rootPath)
		{
			// Clears any earlier material first; if Resources.Load finds nothing, the material
			// stays null.
			UnloadMaterial();
			material = (Material)Resources.Load(rootPath + materialPath);
		}
		
		public void UnloadMaterial()
		{
			// Only drops the reference held here.
			if (material != null)
			{
				material = null;
			}
		}
		
		public Material GetMaterial(){ return material; }
	}
	
	[System.Serializable]
	public class SceneryTrack
	{
		public bool isUsed;
		public bool syncParallaxToBG;
		public bool syncParallaxToRoad;
		public Vector3 pos;
		public SceneryPiece[] pieces;
		/// <summary>
		/// Multiplied by each piece's own uniformScale when a piece is spawned.
		/// </summary>
		public float uniformScale = 1f;
	}
	
	public string materialRootPath;
	public bool syncRoadParallaxToBG = false;
	public bool overrideParallaxBGScale = false;
	public float parallaxBGScale = 1f;
	
	public SceneryTrack backgroundTrack;
	public SceneryTrack foregroundTrack;
	public SceneryTrack farBackgroundTrack;
	
	public bool SyncRoadParallaxToBG{ get{ return syncRoadParallaxToBG; } }
	public bool OverrideParallaxBGScale{ get{ return overrideParallaxBGScale; } }
	public float ParallaxBGScale{ get{ return parallaxBGScale; } }
	
	/// <summary>
	/// Enables this instance and updates the spawning of scenery objects
	/// </summary>
	public void Activate()
	{
		// Materials are loaded here, so spawning before Activate assigns null materials.
		enabled = true;
		Load();
	}
	
	/// <summary>
	/// Deactivates this instance
	/// </summary>
	public void Deactivate()
	{
		Unload();
		enabled = false;
	}
	
	private void Load()
	{
		// The far background track also loads from the Background folder.
		string bgMaterialRootPath = materialRootPath + "/Background/";
		string fgMaterialRootPath = materialRootPath + "/Foreground/";
		for(int i = 0; i < backgroundTrack.pieces.Length; ++i)
		{
			backgroundTrack.pieces[i].LoadMaterial(bgMaterialRootPath);
		}
		
		for(int i = 0; i < foregroundTrack.pieces.Length; ++i)
		{
			foregroundTrack.pieces[i].LoadMaterial(fgMaterialRootPath);
		}
		
		for(int i = 0; i < farBackgroundTrack.pieces.Length; ++i)
		{
			farBackgroundTrack.pieces[i].LoadMaterial(bgMaterialRootPath);
		}
	}
	
	private void Unload()
	{
		for(int i = 0; i < backgroundTrack.pieces.Length; ++i)
		{
			backgroundTrack.pieces[i].UnloadMaterial();
		}
		
		for(int i = 0; i < foregroundTrack.pieces.Length; ++i)
		{
			foregroundTrack.pieces[i].UnloadMaterial();
		}
		
		for(int i = 0; i < farBackgroundTrack.pieces.Length; ++i)
		{
			farBackgroundTrack.pieces[i].UnloadMaterial();
		}
	}
	
	public void Update()
	{
		if (SpawnManager.Instance != null)
		{
			SpawnOnTrack(SpawnEngine.TRACK_NUM_SCENERY_BACKGROUND, backgroundTrack);
			// The background and far background tracks keep filling even while the foreground is
			// held back.
			if(!SpawnManager.Instance.IsPipeTransitionQueued())//Prevents foreground objects from spawning prematurely
				SpawnOnTrack(SpawnEngine.TRACK_NUM_SCENERY_FOREGROUND, foregroundTrack);
			SpawnOnTrack(SpawnEngine.TRACK_NUM_SCENERY_FAR_BACKGROUND, farBackgroundTrack);
		}
	}
	
	public SceneryObject SpawnOnTrack(int trackNum, SceneryTrack sceneryTrack)
	{
		if(!sceneryTrack.isUsed)
		{
			return null;
		}
		
		SpawnEngine se;
		se = SpawnEngine.Instance;
		if(se == null)
		{
			return null;
		}
		
		SpawnEngine.Track t;
		t = se.GetTrackByNumber(trackNum);
		float spawnSpan;
		spawnSpan = t.GetSpawnSpan();
		// A positive span means the last piece still covers the gap, so nothing spawns until the
		// span drops to zero or below.
		if(spawnSpan > 0)
		{
			return null;
		}
			
		SceneryObject so;
		so = se.SpawnScenery(sceneryTrack.pos, t);
		if(so != null)
		{
			Vector3 soPos;
			soPos = so.transform.position;
			// The engine chooses x, while the height always comes from the track's configured
			// position.
			soPos.y = sceneryTrack.pos.y;
			so.transform.position = soPos;
			
			int index;
			// The int overload excludes the upper bound, so every piece is equally likely.
			index = Random.Range(0, sceneryTrack.pieces.Length);
			SceneryPiece sp;
			sp = sceneryTrack.pieces[index];
			
			so.transform.GetChild(0).renderer.material = sp.GetMaterial();
			// Example: piece scale 1.5, track scale 2, 512x256 image: aspect 2, width 6; the
			// object shifts 3 right so its left edge sits at the spawn point, and the span grows
			// by 6.
			float scaledWidth = so.ApplyScaledAspect( (sp.UniformScale * sceneryTrack.uniformScale), sp.OriginalW, sp.OriginalH);
			soPos = so.transform.position;
			soPos.x += scaledWidth / 2f;
			so.transform.position = soPos;
			t.AddSpawnSpan(scaledWidth);
			
			return so;
		}
		return null;
	}
	
	public void Repopulate()
	{
		SpawnEngine se;
		se = SpawnEngine.Instance;
		if(se == null)
		{
			return;
		}
		
		RewindTrack(SpawnEngine.TRACK_NUM_SCENERY_BACKGROUND, backgroundTrack);
		RewindTrack(SpawnEngine.TRACK_NUM_SCENERY_FOREGROUND, foregroundTrack);
		RewindTrack(SpawnEngine.TRACK_NUM_SCENERY_FAR_BACKGROUND, farBackgroundTrack);
	}
	
	private void RewindTrack(int trackNum, SceneryTrack sceneryTrack)
	{
		SpawnEngine.Track t;
		t = SpawnEngine.Instance.GetTrackByNumber(trackNum);
		// The sync flags are reapplied on every rewind, so edits to the track settings take effect
		// here.
		t.SetSyncParallaxToBGEnabled(sceneryTrack.syncParallaxToBG);
		t.SetSyncParallaxToRoadEnabled(sceneryTrack.syncParallaxToRoad);
		t.RewindTrackSpawnSpan(-t.GetPos().x / 3.5f);
		// Each spawn adds its width to the span, ending the loop once the span is no longer
		// negative; a null spawn (unused track or engine refusal) breaks out so the loop cannot
		// spin.
		while(t.GetSpawnSpan() < 0)
		{
			SceneryObject so = SpawnOnTrack(trackNum, sceneryTrack);
			if(so == null)
			{
				break;
			}
		}
		t.EnsureNonNegativeSpawnSpan();
	}
}
