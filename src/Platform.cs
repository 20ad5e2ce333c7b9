/*
 * A spawnable track platform that sizes its mesh when initialised for spawning, may turn into a
 * tilted ramp, and fills the track ahead with platforms, coins or an enemy. OnInitForSpawn resets
 * per-spawn state and picks either an intro ramp or a randomly sized flat platform. OnSpawned then
 * places the ramp or spawns content, using the span worked out during init. Start must find the
 * child PlatformMeshMaker first, since most members go through it. Update counts down a temporary
 * collider shutdown.
 */
using UnityEngine;

[System.Serializable]
public class Platform : SpawnObject {
	public enum TopOffsetSide { Left, Center, Right, }
	public enum VisualType { Standard, Cloud, }

	public const float PLATFORM_Z_DEPTH = 0.5f;
	public const float COIN_OFFSET_Y = 0.3f;
	public const float ENEMY_OFFSET_Y = 0.4f;
	public const float RAMP_ANGLE = 45f;
	public const float RAMP_INTRO_OFFSET_X = 0.5f;

	private bool platformActive = false;

	private float colliderTemporarilyDisabledCtr = 0f;
	private bool colliderTemporarilyDisabled = false;

	private float span = 5f;

	private bool ramp = false;
	private float rampSpan = 0f;

	private bool highPlatform = false;

	private PlatformMeshMaker _meshMaker = null;
	private VisualType visualType = VisualType.Standard;


	//property overrides
	public override bool IsActive { 
		get { 
			return platformActive; 
		}
		// Only direct children of the mesh maker have their renderers toggled; deeper descendants
		// keep their current state.
		set {
			platformActive = value;
			
			for(int i = 0; i < _meshMaker.transform.childCount; i++){
				Transform child = _meshMaker.transform.GetChild(i);
				child.renderer.enabled = platformActive;
			}
		}
	}


	public bool IsRamp { get { return ramp; } }

	public bool HighPlatform {
		get { return highPlatform; }
		set { highPlatform = value; }
	}

	public VisualType GetVisualType() { return visualType; }

	//static section
	private static bool _shouldSpawnExtensions = true;

	public static bool ShouldSpawnExtensions { 
		get { return _shouldSpawnExtensions; }
		set { _shouldSpawnExtensions = value; }
	}

	public void Start() {
		_meshMaker = base.transform.GetComponentInChildren<PlatformMeshMaker>();
	}

	public override void OnInitForSpawn() {
		bool isFirst = (SpawnEngine.Instance.CurrentTrackSpawnObject == this);
		bool doPlatformStart = true;

		PlatformMeshMaker mesh = _meshMaker;
		// Clears any tilt left from an earlier ramp init, since GetRampAngle reads this rotation.
		mesh.transform.localRotation = Quaternion.identity;
		ramp = false;
		rampSpan = 0f;
		highPlatform = false;

		colliderTemporarilyDisabledCtr = 0f;
		colliderTemporarilyDisabled = false;
		visualType = VisualType.Standard;

		transform.position = new Vector3(0f, 0f, PLATFORM_Z_DEPTH);

		// The first object on track 0 becomes the intro ramp. rampSpan is 0.5 while InitRamp runs
		// and 1.0 afterwards, and OnSpawned adds the ramp formation width to it.
		if(isFirst && SpawnEngine.Instance.CurrentSpawnTrack != null && SpawnEngine.Instance.CurrentSpawnTrack.trackNum == 0f) {
			doPlatformStart = false;
			SpawnEngine.Instance.MoveAllTrackSpawnSpansToMax();
			rampSpan = RAMP_INTRO_OFFSET_X;
			InitRamp(5f/15f, rampSpan, 5f/15f, RAMP_ANGLE);
			rampSpan += RAMP_INTRO_OFFSET_X;
		}

		if(doPlatformStart) {
			//work with the mesh
			int repeatM = Random.Range(0, 2);
			mesh.SetSize(5f/15f, repeatM/2f, 5f/15f, repeatM);
			span = mesh.GetTotalSize();
			mesh.RefreshPieceTextures();
		}
	}

	public override void OnSpawned() {
		base.OnSpawned();

		SetColliderEnabled(true);

		if(!ShouldSpawnExtensions) {
			return;
		}

		if(ramp) {
			PlatformMeshMaker mesh = _meshMaker;

			float height = mesh.transform.localScale.y;
			float halfHeight = height / 2f;
			float angle = GetRampAngle();
			float cosAngle = Mathf.Cos(angle * Mathf.Deg2Rad);
			// Lowers the tilted ramp by its half-thickness projected through the tilt. At 45° with
			// thickness 1, yOff is 0.707 × 0.5 ≈ 0.354.
			float yOff = cosAngle * halfHeight;
			base.transform.Translate(RAMP_INTRO_OFFSET_X, -yOff, 0f);
			
			float xRamp = RampBatch.Instance.SpawnRandomRampFormation(this);
			// The total ramp span is the intro offset plus the formation width, for example 1.0 +
			// xRamp. It is pushed into the engine so that all tracks skip past the formation.
			rampSpan += xRamp;
			SpawnEngine.Instance.AddMaxTrackSpawnSpan(rampSpan);
			SpawnEngine.Instance.MoveAllTrackSpawnSpansToMax();
		}
		else {
			bool isFirst = (SpawnEngine.Instance.CurrentTrackSpawnObject == this);
			Vector3 pos = base.transform.position;
			pos.z = 0;
			
			//add platforms
			if(isFirst) {
				// The follow-up formation starts exactly one platform span to the right.
				Vector3 platformPos = pos + new Vector3(span, 0, 0);
				PlatformBatch.PlatformFormationType plType = PlatformBatch.Instance.SpawnRandomPlatformFormation(platformPos, span);
				
				if(plType != PlatformBatch.PlatformFormationType.HighPlatform) {
					// Coins or a ground enemy, with equal odds, but neither when the formation is
					// a high platform.
					int rand = Random.Range(0, 2);
					if(rand == 0) {
						Vector3 coinPos = pos + new Vector3(0, COIN_OFFSET_Y, 0);
						CoinBatch.Instance.SpawnRandomCoins(coinPos, span);
					}
					else if(rand == 1) {
						Vector3 enemyPos = pos + new Vector3(span/2, ENEMY_OFFSET_Y, 0);
						SpawnEngine.Instance.SpawnRandomEnemyNoAir(enemyPos);
					}
				}
			}
			else {
				// Platforms that are not the track's current object always get coins.
				Vector3 coinPos = pos + new Vector3(0, COIN_OFFSET_Y, 0);
				CoinBatch.Instance.SpawnRandomCoins(coinPos, span);
			}
		}
	}


	//returns the span of this platform when asked for it
	public override float GetSpawnSpan() {
		// Ramps report the accumulated rampSpan, not the tilted mesh's own size.
		return (ramp ? rampSpan : span);
	}

	//no offset on a platform
	public override float GetSpawnOffset() {
		return 0f;
	}

	public override float GetDespawnX() {
		// Uses the mesh span even for ramps, with a 1.5 margin. A span of 5 gives -6.5.
		return -span - 1.5f;
	}


	public float GetPlatformSpan() { return span; }
	public float GetThickness() { 
		return _meshMaker.transform.localScale.y;
	}

	/// <summary>
	/// percentPad is a fraction of the span in from the edge. With span 4 and pad 0.25, Left gives
	/// x+1 and Right gives x+3. Any side other than Center or Right is treated as Left.
	/// </summary>
	public Vector3 GetTopCoinOffset(TopOffsetSide side, float percentPad) {
		Vector3 coinStart = base.transform.position;
		coinStart.z = 0;
		Vector3 coinPos = coinStart + new Vector3(0f, COIN_OFFSET_Y, 0);
		
		if(side == TopOffsetSide.Center) {
			coinPos.x += span/2f;
		}
		else if(side == TopOffsetSide.Right) {
			coinPos.x += span*(1f - percentPad);
		}
		else {
			coinPos.x += span*(percentPad);
		}
		
		return coinPos;
	}
	
	public Vector3 GetTopCoinOffset(TopOffsetSide side) { return GetTopCoinOffset(side, 0f); }


	//size & ramping methods
	public void InitRamp(float sizeL, float sizeM, float sizeR, float angle) {
		PlatformMeshMaker mesh = _meshMaker;
		ramp = true;

		mesh.SetSize(sizeL, sizeM, sizeR);
		// Tilts the mesh about the z axis by angle degrees.
		mesh.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
		
		span = mesh.GetTotalSize();
		mesh.RefreshPieceTextures();
	}

	public void InitSize(float sizeL, float sizeM, float sizeR, float repeatM) {
		PlatformMeshMaker mesh = _meshMaker;

		mesh.SetSize(sizeL, sizeM, sizeR, repeatM);
		span = mesh.GetTotalSize();
		mesh.RefreshPieceTextures();
	}

	public void InitSize(float sizeL, float sizeM, float sizeR) {
		// Calls the main overload with repeatM set to 0.
		InitSize(sizeL, sizeM, sizeR, 0f);
	}

	public void InitStandardSize(float sizeM) {
		// Fixed 5/15 end pieces, and the middle size also serves as its repeat count.
		InitSize(5f/15f, sizeM, 5f/15f, sizeM);
	}

	public void SetVisualType(VisualType type) {
		visualType = type;
		_meshMaker.RefreshPieceTextures();
	}

	public float GetRampAngle() {
		PlatformMeshMaker mesh = _meshMaker;

		float ret;
		Vector3 v;
		// ToAngleAxis yields the angle in degrees, so an untilted mesh returns 0.
		mesh.transform.localRotation.ToAngleAxis(out ret, out v);
		return ret;
	}

	public void DestroyRamp() {
		if(ramp) {
			// Has an effect only on ramps. A flat platform is left untouched.
			SpawnEngine.Instance.MainParticleEngine.AddRamp(this);
			ALRITRA.Engine.Audio.AudioManager.Instance.PlaySound(ALRITRA.Engine.Audio.AudioManager.SoundFiles.SFX_BreakHazard);
			Deactivate();
		}
	}

	public void SetColliderEnabled(bool enabled) {
		PlatformMeshMaker mesh = _meshMaker;
		mesh.SetColliderEnabled(enabled);
	}

	public void SetColliderTemporarilyDisabled(float time) {
		SetColliderEnabled(false);
		
		// Update counts this down in seconds and re-enables the collider when it reaches zero.
		colliderTemporarilyDisabledCtr = time;
		colliderTemporarilyDisabled = true;
	}

	public bool IsStyle(string style) {
		PlatformMeshMaker mesh = _meshMaker;
		
		return mesh.IsStyle(style);
	}

	public void Update() {
		//just for safety
		if(colliderTemporarilyDisabled) {
			// Subtracting frame time means the collider comes back on the first frame at or past
			// the requested duration.
			colliderTemporarilyDisabledCtr -= Time.deltaTime;
			if(colliderTemporarilyDisabledCtr <= 0f) {
				colliderTemporarilyDisabled = false;
				SetColliderEnabled(true);
			}
		}
	}

	/// <summary>
	/// Gets the mesh maker contained in this platform.
	/// </summary>
	/// <returns>The mesh maker contained in this platform</returns>
	public PlatformMeshMaker GetMeshMaker() {
		return _meshMaker;
	}

}
