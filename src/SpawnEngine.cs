/*
 * Spawn Engine
 * For distance runner games that take place in 2D. Game has various moving tracks of which spawn objects
 * travel on (ex. an enemy or object that jumps up and falls down), many of these tracks create more 
 * complex environments when spawning different objects in sync. It is designed to allow for a seemless 
 * and infinite runner game experience.
*/

using UnityEngine;
using System.Collections;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Audio;

[System.Serializable]
public class SpawnEngine : MonoBehaviour {

	#region CONSTANTS, CONFIG, AND INSPECTOR 
	public const float BAN_ENEMY_SPAWN_DISTANCE = 0.3f;
	public const int GROUND_TRACK_NUMBER = 0;
	public const int FLIGHT_COIN_WAVE_TRACK_NUMBER = 2;

	public const int SPECIALTY_COIN_SPAWN_CHANCE = 5;
	public const int SPECIALTY_RARE_COIN_WEIGHT = 5;
	public const int RARE_COIN_SPAWN_CHANCE = 1;
	public const int RARE_COIN_MAX_COLLECTION = 5;

	public const int TRACK_NUM_SCENERY_BACKGROUND = 3;
	public const int TRACK_NUM_SCENERY_FOREGROUND = 4;
	public const int TRACK_NUM_SCENERY_FAR_BACKGROUND = 5;


	/*!
	 * This is the chance a flying coin will spawn in place of normal coin spawn.
	 * Note that this value is arbitrary but should be consolidated here.
	*/
	public const int FLYING_COIN_SPAWN_CHANCE = 10; 


	Vector3 _screenCorner;

	private bool _spawningPaused = false;

	public bool globalSpawningEnabled = true;


	public float _initialSpeed = 1f; /*!< initial global speed of spawn objects */

	public float[] spawnSpeeds;


	// Global spawning speed
	float _globalScrollSpeed;
	public float _maxSpeed = 3f; /*!< max global speed of spawn objects */
	public float _increaseSpeedAmount = 0.2f; /*!< increase speed by this much on each speed change */
	public int _lowerSpeedScaleOnNewChar = 2; /*!< after a new character BOUGHT, slow the game down slightly to
												help with easing the difficulty.
												Adjust this number to control how much to slow down by.
												If this number is 1, 1*increaseSpeedAmount will get subtracted. 
												If 2 , 2*increaseSpeedAmount will get subtracted.
											  */

	public float adjustCameraY = -0.15f; /*!< vertical camera offset applied on engine init */

	GameObject _ground;

	private Vector3 originalCameraPosition;
	private float originalCameraOrthoSize;

	/*!
	 * Distinct track in the game where spawning occurs. Each track has a weighting to control
	 * how often spawning occurs on the track and a list of spawning groups that contain a trigger
	 * as well as object groups that should be spawned.
	*/

	#region Track Classes
	[System.Serializable]
	public class Track {
		public byte trackNum;
		private Vector3 _trackPosition;

		public bool isScenery = false;

		public int spawnWeight = 0; /*!< How often should an spawn occur on this track. (0 - 10) */
	
		[System.Serializable]
		public class SpawnGroup {
			public int trackWeight = 0;
			public GameObject objectPool;
		}
		/*!
		 * Each track can have multiple spawning groups of which are determined by each group's weight
		 * after an initial track for a spawn is determined from the total track weight.
		*/
		public SpawnGroup[] spawnGroups;

		private int _totalSpawnGroupTrackWeight = 0;

		
		public float parallaxScale = 1f;
		private float _spawnSpan = 0f; //!< tracks the spawn span of objects spawned on this track, excludes spawns from other tracks
		private bool _syncParallaxToBGEnabled = false;
		private bool _syncParallaxToRoadEnabled = false;

		private GameObject _ground;

		public void InitTrack() {

			if (_ground == null) {
				_ground = GameObject.Find("Ground");
			}
			float groundY = _ground.transform.position.y;

			// Init _trackPosition for a certain track
			switch (trackNum) {
				case GROUND_TRACK_NUMBER:   // Ground obstacle track
						// foreground
						_trackPosition = Camera.main.ViewportToWorldPoint(new Vector3(2f, 0f, 0f));
						// on ground
						// offset from ground (to make sure tileTrack etc work properly (they break if spawnable stuff spawn too close to ground)
						_trackPosition = new Vector3(_trackPosition.x, groundY + _trackPosition.y, 0f);
						break;
				case 1:	// Some object track
						// foreground
						_trackPosition = Camera.main.ViewportToWorldPoint(new Vector3(2f, 0.1f, 0f));
						// on ground
						// offset from ground (to make sure tileTrack etc work properly (they break if spawnable stuff spawn too close to ground)
						_trackPosition = new Vector3(_trackPosition.x, groundY + _trackPosition.y, 0f);
						break;
				case FLIGHT_COIN_WAVE_TRACK_NUMBER:	// Coin wave track  (flight)
						// The flight coin track reuses BAN_ENEMY_SPAWN_DISTANCE (0.3) as its
						// viewport height.
						_trackPosition = Camera.main.ViewportToWorldPoint(new Vector3(2f, BAN_ENEMY_SPAWN_DISTANCE, 0f));
						// offset from ground (to make sure tileTrack etc work properly (they break if spawnable stuff spawn too close to ground)
						_trackPosition = new Vector3(_trackPosition.x, groundY + _trackPosition.y, 0f);
						break;
				case TRACK_NUM_SCENERY_BACKGROUND:	// Scenery background track, for spawning background style scenery
						_trackPosition = Camera.main.ViewportToWorldPoint(new Vector3(2f, 0f, 0f));
						// offset from ground
						_trackPosition = new Vector3(_trackPosition.x, groundY + _trackPosition.y, 0f);
						break;
				case TRACK_NUM_SCENERY_FOREGROUND:	// Scenery foreground track, for spawning foreground style scenery
						_trackPosition = Camera.main.ViewportToWorldPoint(new Vector3(2f, 0f, 0f));
						// offset from ground
						_trackPosition = new Vector3(_trackPosition.x, groundY + _trackPosition.y, 0f);
						break;
				case TRACK_NUM_SCENERY_FAR_BACKGROUND:	// Scenery far background track, for spawning very far background style scenery
						_trackPosition = Camera.main.ViewportToWorldPoint(new Vector3(2f, 0f, 0f));
						// offset from ground
						_trackPosition = new Vector3(_trackPosition.x, groundY + _trackPosition.y, 0f);
						break;
			}

			Update_totalSpawnGroupTrackWeight();
		}

		public void SetSpawnGroupTrackWeight(int spawnGroupIndex, int weight)
		{
			if (spawnGroupIndex >= this.spawnGroups.Length)
			{
				Debug.Log("Spawn group index is out of range: " + spawnGroupIndex);
				return;
			}

			if (weight < 0)
			{
				Debug.LogWarning("Tried to set a negative spawn group track weight.");
			}
			// Negative weights are logged, then stored as 0, so the total weight never falls below
			// the sum of stored weights.
			int setWeight = weight < 0 ? 0 : weight;
			this.spawnGroups[spawnGroupIndex].trackWeight = setWeight;

			this.Update_totalSpawnGroupTrackWeight();
		}

		public void Update_totalSpawnGroupTrackWeight()
		{
			this._totalSpawnGroupTrackWeight = 0;
			for (int i = 0; i < spawnGroups.Length; i++)
			{
				SpawnGroup sg = spawnGroups[i];
				if(sg.trackWeight < 0)
				{
					Debug.LogWarning("Spawn group has a negative track weight: track number = " +
						this.trackNum + ", spawn group index = " + i);
				}
				this._totalSpawnGroupTrackWeight += sg.trackWeight;
			}
		}

		public Vector3 GetPos() {
			return _trackPosition;
		}

		/*!
		 * Computes parallax based on current state of the track.
		*/
		public float ParallaxScale
		{
			get
			{
				if(_syncParallaxToBGEnabled)
				{
					var bgHandler = SpawnManager.Instance.GetBackgroundHandler();
					return bgHandler.ParallaxScaleBG * bgHandler.BGPlaneScaleMultiplier;
				}
				else if(_syncParallaxToRoadEnabled)
				{
					var bgHandler = SpawnManager.Instance.GetBackgroundHandler();
					return bgHandler.ParallaxScaleRoad * bgHandler.BGRoadScaleMultiplier;
				}
				else
				{
					return parallaxScale;
				}
			}
		}

		public float GetSpawnSpan() {
			return _spawnSpan;
		}

		public void AddSpawnSpan(float span) {
			if(span < 0)
			{
				Debug.LogWarning("Should not be adding a negative spawn span to any track.");
			}
			_spawnSpan += span;
		}

		public void MoveSpawnSpan(float spawnSpan)
		{
			// Spans may only move forward here. RewindTrackSpawnSpan is the only way to set a
			// smaller value.
			if(this._spawnSpan <= spawnSpan)
			{
				this._spawnSpan = spawnSpan;
			}
			else
			{
				Debug.LogWarning("Cannot move the spawn span to a lesser value.");
			}
		}

		public void RewindTrackSpawnSpan(float spawnSpan)
		{
			this._spawnSpan = spawnSpan;
		}

		public void SetSyncParallaxToBGEnabled(bool enabled)
		{
			_syncParallaxToBGEnabled = enabled;
		}

		public void SetSyncParallaxToRoadEnabled(bool enabled)
		{
			_syncParallaxToRoadEnabled = enabled;
		}

		public void EnsureNonNegativeSpawnSpan()
		{
			if(this._spawnSpan < 0)
			{
				this._spawnSpan = 0;
			}
		}

		public void SpawnNormal() {
			Spawn();
		}

		/*!
		 * Main spawn function for a given track. 
		 * 1. Sets up the _currentSpawnTrack so that spawnobjects can easily attach.
		 * 2. Spawn an item and activate it. This is assumed to be using an object pooler.
		 * 3. Add the spawn span of the newly spawned item to the track's spawn span
		 * 		because each new spawn must be placed 0 span from the current max.
		 *		Also, update the item's position if a spawn offset exists.
		*/
		private void Spawn() {
			// First check that there are at least 1 spawn group
			if( spawnGroups.Length == 0 || _totalSpawnGroupTrackWeight == 0 || _spawnSpan > 0f)
				return;
			
			// Find random track probalistically based on weights
			int randWeight = Random.Range( 0, _totalSpawnGroupTrackWeight );
			int currentSum = 0;
			SpawnGroup spawnGroup = spawnGroups[0];
			for( int i=0; i<spawnGroups.Length; ++i ) {
				spawnGroup = spawnGroups[i];
				int sum = currentSum + spawnGroup.trackWeight;
				if(sum > randWeight)
					break;
				currentSum = sum;
			}

			if(CheckSkipSpawnGroup(spawnGroup))
			{
				return; // Avoid spawning
			}

			// Set current spawning track - necessary because SpawnObjects expect this to be set when they are spawning.
			SpawnEngine._currentSpawnTrack = this;

			// Remap to a different pool if necessary
			GameObject remappedPool = SpawnEngine.Instance.RemapObjectPool(spawnGroup.objectPool);

			ObjectPool scriptObjectPooler = remappedPool.GetComponent<ObjectPool>();
			SpawnObject so = scriptObjectPooler.Spawn<SpawnObject>();
			if( so != null && !so.IsActive )
			{
				SpawnEngine._currentTrackSpawnObject = so;

				// Position is zeroed before OnInitForSpawn, so any position the object sets there
				// is relative. Only its z is kept when it is moved onto the track.
				so.gameObject.transform.position = Vector3.zero;
				so.ParallaxScale = this.ParallaxScale;
				so.OnInitForSpawn();

				Vector3 curPos = so.gameObject.transform.position;
				// The new object sits just past everything this track has queued: track origin
				// plus the remaining span.
				so.gameObject.transform.position = _trackPosition + new Vector3( _spawnSpan, 0f, curPos.z );

				float spanW = so.GetSpawnSpan();
				SpawnEngine._currentSpawnTrack.AddSpawnSpan( spanW );

				float spawnOffset = so.GetSpawnOffset();
				if(spawnOffset != 0f)
				{
					// Relative offset
					so.gameObject.transform.position += new Vector3( spanW * spawnOffset, 0f, 0f );
				}

				so.Activate();

				// Post signal after activation.
				SpawnEngine._instance.OnSpawnedObjectFromPool(remappedPool, so);

				so = null;
				SpawnEngine._currentTrackSpawnObject = null;
			}

			SpawnEngine._currentSpawnTrack = null;
		}

		/// <summary>
		/// The span shrinks by the distance scrolled this frame, scaled by the track's parallax, so
		/// slower background tracks free up more slowly. The clamp at 0 keeps a long frame from
		/// leaving a negative gap that would place the next spawn behind the track origin.
		/// </summary>
		public void Tick() {
			_spawnSpan -= SpawnEngine.Instance._globalScrollSpeed * Time.deltaTime * this.ParallaxScale;
			if(_spawnSpan < 0f)
			{
				_spawnSpan = 0f;
			}
		}

		/*!
		 * Using the object pooler approach, just need to iterate through all spawn groups and
		 * disable all active spawning objects. Then we can reset the track's spawn span.
		*/
		public void ResetTrack() {
			// Remove all spawning objects in pool that are active
			for(int sgidx=0; sgidx<spawnGroups.Length; sgidx++) {
				// Deactivates every child, active or not, and looks one level deeper when the
				// clone root has no SpawnObject.
				for(int i=0; i<spawnGroups[sgidx].objectPool.transform.childCount; ++i) {
					// Assumes clone parents are immediate children of pool, and
					// each clone has one spawn object script
					SpawnObject so = spawnGroups[sgidx].objectPool.transform.GetChild(i).GetComponent<SpawnObject>();
					if(so == null)
					{
						so = spawnGroups[sgidx].objectPool.transform.GetChild(i).GetComponentInChildren<SpawnObject>();
					}
					so.Deactivate();
				}
			}

			_spawnSpan = 0f;
			// Parallax sync flags are per-run state and are cleared with the span, so the next run
			// uses the inspector parallaxScale.
			_syncParallaxToBGEnabled = false;
			_syncParallaxToRoadEnabled = false;
		}

		/*!
		 * Determines whether a spawn group should be skipped from normal spawning.
		 * Skipping is useful to enforce spacing between objects/events when spawning
		 * previously organized item groups. 3/9/15: if skipping is enforced regardless of
		 * spawn track, consider moving logic into SpawnEngine.
		 */
		private bool CheckSkipSpawnGroup(SpawnGroup spawnGroup)
		{
			if(CheckSkipEnemySpawnGroup(spawnGroup))
			{
				return true;
			}

			return false;
		}

		private bool CheckSkipEnemySpawnGroup(SpawnGroup spawnGroup)
		{
			// The pool's first child decides whether the whole group counts as enemies, so each
			// pool needs at least one child and must hold one kind of object.
			BaseEnemy enemyComponent = spawnGroup.objectPool.transform.GetChild(0).GetComponent<BaseEnemy>();
			if(enemyComponent == null)
			{
				return false;
			}

			if(SpawnEngine.Instance.BanEnemySpawnCtr > 0)
			{
				return true;
			}

			// Passing the check counts as spawning an enemy, so the ban is raised here, before the
			// pool spawn below is known to succeed.
			SpawnEngine.Instance.AddEnemySpawnCounterBan();
			return false;
		}
	}
	#endregion

	public SpawnEngine.Track[] _allTracks; /*!< all the spawn tracks in the game - managed by inspector */

	int _totalTrackSpawnWeight;

	// Private vars
	ArrayList _allSpawnObjects;
	ArrayList _tickSpawnObjects;

	GameObject[] _poolWorkArray = new GameObject[32];

	#region Pools
	private GameObject _coinPool;
	private GameObject _rareCoinPool;
	private GameObject _flyingCoinPool;
	private GameObject _premiumCoinPool;
	private GameObject _bonusCoinPool;
	private GameObject _groundEnemyPool;
	private GameObject _airEnemyPool;
	private GameObject _bounceEnemyPool;
	private GameObject _crushPickupPool;
	private GameObject _flightPickupPool;
	private GameObject _magnetPickupPool;
	private GameObject _platformPool;
	private GameObject _sceneryObjectPool;
	#endregion

	// Current spawning track - This is the track that spawn objects will
	// attach to.
	private static SpawnEngine.Track _currentSpawnTrack;
	private static SpawnObject _currentTrackSpawnObject;
	public SpawnEngine.Track CurrentSpawnTrack { get { return SpawnEngine._currentSpawnTrack; } }
	public SpawnObject CurrentTrackSpawnObject { get { return SpawnEngine._currentTrackSpawnObject; } }

	// Particle engine managed by spawn engine
	private GameParticleEngine _mainParticleEngine;
	public GameParticleEngine MainParticleEngine { get { return _mainParticleEngine; } }

	// Tutorial managed by spawn engine as well
	private Tutorial _tutorial;

	#region Spawn enemy ban related
	public int coinsPerPremiumSpawn = 300; /*!< number of COINS! for premium spawn */
	public int enemyKillsPerBonusCoinSpawn = 10; /*!< number of enemy kills for bonus coin spawn */

	public float introBanEnemyDistance = 10f;
	public float startBanEnemySpawnRate = 2f;
	public float decreaseBanEnemySpawnRatePerDistance = 0.001f;
	public float minBanEnemySpawnDistance = 0.3f;
	private float _banEnemySpawnCtr = 0f;
	#endregion

	// Recent powerup flag, set when a powerup is about to be activated.
	private bool _recentPowerupFlag = false;

	/*!
	 * State of the rare coin collection. State is bitwise AND'ed with 0x1 indicating
	 * whether collection mode is active. State is then masked with >0x1 to get actual spawn count,
	 * so a max collection value of 5 would mean the last collectible value is 10.
	 * As a result, increment state by 2 for each new rare collectible spawn.
	*/
	private int _rareCoinState = 0;

	#endregion

	// Use this for initialization
	public void Start () {
		// Saved once at start so every InitSpawnEngine can undo the previous Y translation instead
		// of adding to it.
		originalCameraPosition = Camera.main.transform.position;
		originalCameraOrthoSize = Camera.main.orthographicSize;

		_screenCorner = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));

	}

	private static SpawnEngine _instance = null;

	public void InitSpawnEngine() {
		_instance = this;
		this._spawningPaused = true;

		_allSpawnObjects = new ArrayList();
		_tickSpawnObjects = new ArrayList();

		// Get the ground level
		this._ground = GameObject.Find("Ground");

		// Reinitialize the main camera
		Camera.main.transform.position = originalCameraPosition;
		Camera.main.orthographicSize = originalCameraOrthoSize;

		// Init spawn tracks
		for(int i=0; i<_allTracks.Length; ++i) {
			_allTracks[i].InitTrack();
		}

		// Correct Camera Y Position
		Camera.main.transform.Translate(0f, adjustCameraY, 0f);

		// Clean all the pools
		ResetPools();

		// Total up weights from the array
		UpdateTotalTrackSpawnWeight();

		// Get all the pools
		_coinPool = GameObject.Find("CoinParent");
		_rareCoinPool = GameObject.Find("RareCoinParent");
		_flyingCoinPool = GameObject.Find("FlyingCoinParent");
		_premiumCoinPool = GameObject.Find("PremiumCoinParent");
		_bonusCoinPool = GameObject.Find("BonusCoinParent");
		_groundEnemyPool = GameObject.Find("GroundEnemyParent");
		_airEnemyPool = GameObject.Find("AirEnemyParent");
		_bounceEnemyPool = GameObject.Find("BounceEnemyParent");
		_crushPickupPool = GameObject.Find("CrushPickupParent");
        _flightPickupPool = GameObject.Find("FlightPickupParent");
        _magnetPickupPool = GameObject.Find("MagnetPickupParent");
        _platformPool = GameObject.Find("PlatformParent");
		_sceneryObjectPool = GameObject.Find("SceneryObjectParent");

		_mainParticleEngine = GameObject.Find("GameParticleEngine").GetComponent<GameParticleEngine>();
		_tutorial = GameObject.Find("Tutorial").GetComponent<Tutorial>();
	}

	public static SpawnEngine Instance {
		get { return _instance; }
	}

	public float GetAspectRatio() {
		// This is the world x of the top-right screen corner, taken at Start.
		return _screenCorner.x;
	}

	public Tutorial GetTutorial() {
		return _tutorial;
	}

	// Is the in game tutorial in progress
	public bool TutorialShowing {
		get {
			return _tutorial.IsShowing();
		}
	}

	/*!
	 * Adds a single spawn object to the array of all spawn objects to lookup
	 * in the future when having to tick through each spawn object.
	*/
	public void AddSpawnObject(SpawnObject so) {
		_allSpawnObjects.Add(so);
	}

	private void ResetPool(GameObject pool) {
		for(int i = 0, count = pool.transform.GetChildCount(); i < count; ++i)
		{
			Transform clone = pool.transform.GetChild(i);
			SpawnObject so = clone.GetComponentInChildren<SpawnObject>();
			if(so.IsActive) so.Deactivate();

			so.ResetByEngine();
		}
	}

	private void RemoveAllPoolObjects(GameObject pool)
	{
		for(int i = 0, count = pool.transform.GetChildCount(); i < count; ++i)
		{
			Transform clone = pool.transform.GetChild(i);
			SpawnObject so = clone.GetComponentInChildren<SpawnObject>();
			if(so.IsActive) so.Deactivate();
		}
	}

	private void ResetPools() {
		ResetPool(GameObject.Find("AirEnemyParent"));
		ResetPool(GameObject.Find("BounceEnemyParent"));
		ResetPool(GameObject.Find("CoinParent"));
		ResetPool(GameObject.Find("CrushPickupParent"));
		ResetPool(GameObject.Find("DartEnemyParent"));
		ResetPool(GameObject.Find("FlightPickupParent"));
		ResetPool(GameObject.Find("FlyingCoinParent"));
		ResetPool(GameObject.Find("PremiumCoinParent"));
		ResetPool(GameObject.Find("BonusCoinParent"));
		ResetPool(GameObject.Find("GroundEnemyParent"));
		ResetPool(GameObject.Find("MagnetPickupParent"));
		ResetPool(GameObject.Find("PlatformParent"));
		ResetPool(GameObject.Find("RareCoinParent"));
		ResetPool(GameObject.Find("SpinEnemyParent"));
		ResetPool(GameObject.Find("SceneryObjectParent"));
	}

	public void ResetEngine() {
		for(int i=0; i<_allTracks.Length; ++i) {
			_allTracks[i].ResetTrack();
		}

		this._spawningPaused = true;

		ResetPools();
		_globalScrollSpeed = _initialSpeed;
		// Starting the ban at introBanEnemyDistance keeps enemies out of the opening stretch of a
		// run.
		_banEnemySpawnCtr = introBanEnemyDistance;
		_recentPowerupFlag = false;
		_rareCoinState = 0;

		RemoveAllSceneryObjects();
	}

	public void RemoveAllSceneryObjects()
	{
		RemoveAllPoolObjects(_sceneryObjectPool);
	}

	// Get global speed
	public float GlobalScrollSpeed {
		get {
			return _globalScrollSpeed;
		}
	}

	// Increase the global speed by one step, capped at the max speed
	public void ChangeSpeed() {
		_globalScrollSpeed += _increaseSpeedAmount;
		// The speed is capped, so repeated calls leave it at _maxSpeed.
		if( _globalScrollSpeed > _maxSpeed ) {
			_globalScrollSpeed = _maxSpeed;
		}
	}

	// If player purchases character, lower the speed a little (all games base their difficulty in timing,
	// so lowering the speed after purchases will make it easier for them after starting the new level)
	public void SlowSpeedOnNewChar() {
		// Example with defaults: 2 × 0.2 = 0.4 lower, never below the initial speed.
		_globalScrollSpeed -= _increaseSpeedAmount*_lowerSpeedScaleOnNewChar;
		if( _globalScrollSpeed < _initialSpeed ) {
			_globalScrollSpeed = _initialSpeed;
		}
	}

	/*!
	 * Returns the first track by track number.
	*/
	public SpawnEngine.Track GetTrackByNumber(int trackNumber)
	{
		foreach(var track in _allTracks)
		{
			if(track.trackNum == trackNumber)
				return track;
		}

		return null;
	}

	/*!
	 * Sets a track's weight, storing only non-negative values.
	 * Also does weight precaching computation.
	**/
	public void SetTrackSpawnWeight(int trackIndex, int weight)
	{
		if(trackIndex >= this._allTracks.Length)
		{
			Debug.Log("Track index is out of range: " + trackIndex);
			return;
		}

		if(weight < 0)
		{
			Debug.LogWarning("Tried to set a negative track spawn weight.");
		}

		SpawnEngine.Track track = this._allTracks[trackIndex];
		track.spawnWeight = weight < 0 ? 0 : weight;
		this.UpdateTotalTrackSpawnWeight();
	}

	public void SetTrackSpawnWeightByNumber(int trackNumber, int weight)
	{
		if(weight < 0)
		{
			Debug.LogWarning("Tried to set a negative track spawn weight.");
		}

		SpawnEngine.Track track = this.GetTrackByNumber(trackNumber);
		if(track != null)
		{
			int setWeight = weight < 0 ? 0 : weight;
			track.spawnWeight = setWeight;
			this.UpdateTotalTrackSpawnWeight();
		}
		else
		{
			Debug.Log("Track not found by number: " + trackNumber);
		}
	}

	public void UpdateTotalTrackSpawnWeight()
	{
		this._totalTrackSpawnWeight = 0;
		foreach(var track in this._allTracks)
		{
			if(track.spawnWeight < 0)
			{
				Debug.LogWarning("Track has a negative spawn weight: track number = " + track.trackNum);
			}
			this._totalTrackSpawnWeight += track.spawnWeight;
		}
	}

	public void SetSpawnGroupTrackWeight(int trackIndex, int spawnGroupIndex, int weight)
	{
		if(trackIndex >= this._allTracks.Length)
		{
			Debug.Log("Track index is out of range: " + trackIndex);
			return;
		}

		SpawnEngine.Track track = this._allTracks[trackIndex];
		track.SetSpawnGroupTrackWeight(spawnGroupIndex, weight);
		track.Update_totalSpawnGroupTrackWeight();
	}

	public void SetSpawnGroupTrackWeightByNumber(int trackNumber, int spawnGroupIndex, int weight)
	{
		SpawnEngine.Track track = this.GetTrackByNumber(trackNumber);
		if(track != null)
		{
			track.SetSpawnGroupTrackWeight(spawnGroupIndex, weight);
			track.Update_totalSpawnGroupTrackWeight();
		}
		else
		{
			Debug.Log("Track not found by number: " + trackNumber);
		}
	}

	// Spawn function for a normal moving track
	public void SpawnNormal() {
		// All tracks have a chance to spawn
		for(int i=0; i<_allTracks.Length; ++i) {
			_allTracks[i].SpawnNormal();
		}
	}

	public void SpawnOnWeightedTrack() {
		// Ensure sum of track weights is valid
		if (_allTracks.Length == 0 || _totalTrackSpawnWeight == 0)
			return;

		// Find random track probalistically based on weights
		int randWeight = Random.Range( 0, _totalTrackSpawnWeight );
		int currentSum = 0;
		SpawnEngine.Track track = _allTracks[0];
		for( int i=0; i<_allTracks.Length; ++i ) {
			track = _allTracks[i];
			int sum = currentSum + track.spawnWeight;
			if(sum > randWeight) {
				break;
			}
			currentSum = sum;
		}

		track.SpawnNormal();
	}

	/*!
	 * Spawns the given item onto the track using a mix between how normal track spawns work
	 * and utilizing the object pool mechanics.
	 *
	 * 1. Sets up the _currentSpawnTrack so that spawnobjects can easily attach.
	 * 2. Spawn an item and activate it. This is assumed to be using an object pooler.
	 * 3. Add the spawn span of the newly spawned item to the track's spawn span
	 * 		because each new spawn must be placed 0 span from the current max.
	 * 	   Also, update the item's position if a spawn offset exists.
	*/
	private SpawnObject SpawnFromPool(GameObject pool, Vector3 pos, bool onTrack) {
		// Remap to a different pool if necessary
		GameObject remappedPool = this.RemapObjectPool(pool);
		
		// Spawn from pool
		ObjectPool scriptObjectPooler = remappedPool.GetComponent<ObjectPool>();
		SpawnObject so = scriptObjectPooler.Spawn<SpawnObject>();
		if( so == null ) {
			return null;
		}
		// On-track placement needs a current track; without one the object is placed at pos in
		// world space with parallax 1.
		bool flagOnTrack = onTrack && _currentSpawnTrack != null;

		so.gameObject.transform.position = Vector3.zero;

		if(flagOnTrack)
		{
			so.ParallaxScale = _currentSpawnTrack.ParallaxScale;
		}
		else
		{
			so.ParallaxScale = 1f;
		}

		so.OnInitForSpawn();

		Vector3 curPos = so.gameObject.transform.position;
		if(flagOnTrack)
		{
			so.gameObject.transform.position = _currentSpawnTrack.GetPos() + pos + new Vector3( _currentSpawnTrack.GetSpawnSpan(), 0, curPos.z );
		}
		else
		{
			so.gameObject.transform.position = pos + new Vector3( 0, 0, curPos.z );
		}
		
		float spanW = so.GetSpawnSpan();
		if(flagOnTrack) 
		{
			// The caller's x offset also widens the track span, so the next spawn on this track
			// lands after the offset object, not over it.
			_currentSpawnTrack.AddSpawnSpan( spanW + pos.x );

			float spawnOffset = so.GetSpawnOffset();
			if(spawnOffset != 0f)
			{
				// Relative offset
				so.gameObject.transform.position += new Vector3( spanW * spawnOffset, 0f, 0f );
			}
		}
		
		so.Activate();

		// Post signal after activation.
		SpawnEngine.Instance.OnSpawnedObjectFromPool(remappedPool, so);

		return so;
	}

	public Coin SpawnCoin(Vector3 pos, bool onTrack) {
		return (Coin)this.SpawnFromPool(_coinPool, pos, onTrack);
	}

	public Coin SpawnCoin(Vector3 pos) {
		return (Coin)this.SpawnFromPool(_coinPool, pos, false);
	}

	public BaseEnemy SpawnGroundEnemy(Vector3 pos, bool onTrack, bool force) {
		// force skips the ban check but still raises the ban, so a forced enemy delays the next
		// unforced one.
		if(!force && _banEnemySpawnCtr > 0)
		{
			return null;
		}

		AddEnemySpawnCounterBan();
		return (BaseEnemy)this.SpawnFromPool(_groundEnemyPool, pos, onTrack);
	}

	public BaseEnemy SpawnGroundEnemy(Vector3 pos, bool force) {
		if(!force && _banEnemySpawnCtr > 0)
		{
			return null;
		}

		AddEnemySpawnCounterBan();
		return (BaseEnemy)this.SpawnFromPool(_groundEnemyPool, pos, false);
	}

	public BaseEnemy SpawnGroundEnemy(Vector3 pos) {
		if(_banEnemySpawnCtr > 0)
		{
			return null;
		}

		AddEnemySpawnCounterBan();
		return (BaseEnemy)this.SpawnFromPool(_groundEnemyPool, pos, false);
	}

	public BaseEnemy SpawnAirEnemy(Vector3 pos, bool onTrack, bool force) {
		if(!force && _banEnemySpawnCtr > 0)
		{
			return null;
		}

		AddEnemySpawnCounterBan();
		return (BaseEnemy)this.SpawnFromPool(_airEnemyPool, pos, onTrack);
	}

	public BaseEnemy SpawnAirEnemy(Vector3 pos, bool force) {
		if(!force && _banEnemySpawnCtr > 0)
		{
			return null;
		}

		AddEnemySpawnCounterBan();
		return (BaseEnemy)this.SpawnFromPool(_airEnemyPool, pos, false);
	}

	public BaseEnemy SpawnAirEnemy(Vector3 pos) {
		if(_banEnemySpawnCtr > 0)
		{
			return null;
		}

		AddEnemySpawnCounterBan();
		return (BaseEnemy)this.SpawnFromPool(_airEnemyPool, pos, false);
	}

	public Platform SpawnPlatform(Vector3 pos, bool onTrack) {
		return (Platform)this.SpawnFromPool(_platformPool, pos, onTrack);
	}

	public Platform SpawnPlatform(Vector3 pos) {
		return (Platform)this.SpawnFromPool(_platformPool, pos, false);
	}

	public SceneryObject SpawnScenery(Vector3 pos, SpawnEngine.Track track)
	{
		// Set the spawn track to correct track
		SpawnEngine._currentSpawnTrack = track;

		SceneryObject so = (SceneryObject)this.SpawnFromPool(_sceneryObjectPool, pos, true);

		SpawnEngine._currentSpawnTrack = null;

		return so;
	}

    public void SpawnCoinWaveUsingDefaultTrack(float span, Vector3 offset) {
		SpawnEngine.Track coinWaveTrack = this.GetTrackByNumber(FLIGHT_COIN_WAVE_TRACK_NUMBER);
		Vector3 coinWavePosition = coinWaveTrack.GetPos() + offset;

		// Aligning all spans first puts the wave after everything queued on any lane. It also
		// reserves that x on every lane.
		coinWavePosition.x += this.MoveAllTrackSpawnSpansToMax();


		CoinBatch.Instance.SpawnCoinWave(coinWavePosition, span);
    }

	public void SpawnCoinWaveUsingDefaultTrack(float span) {
		this.SpawnCoinWaveUsingDefaultTrack(span, Vector3.zero);
	}

	public void SpawnCoinWave(float span, Vector3 offset)
	{
		SpawnEngine.Track coinWaveTrack = this.GetTrackByNumber(FLIGHT_COIN_WAVE_TRACK_NUMBER);
		Vector3 coinWavePosition = coinWaveTrack.GetPos();
		// Unlike the default-track variant, the y offset from the ground is dropped, so offset.y
		// is a world y.
		coinWavePosition.y = 0f;
		coinWavePosition += offset;

		coinWavePosition.x += this.MoveAllTrackSpawnSpansToMax();
		CoinBatch.Instance.SpawnCoinWave(coinWavePosition, span);
	}

	public void SpawnCoinWave(float span)
	{
		this.SpawnCoinWave(span, Vector3.zero);
	}

	// Spawn with respect to the recent powerup flag
	private void SpawnUsingRecentPowerup() {
		this.SpawnOnWeightedTrack();
	}

	public BaseEnemy SpawnRandomEnemy(Vector3 pos, bool onTrack) {
		if(_banEnemySpawnCtr > 0)
		{
			return null;
		}

		// Integer Random.Range excludes the upper bound, giving air, bounce and ground a third
		// each.
		int enemyType = Random.Range(0, 3);
		GameObject enemyPool;
		if( enemyType == 0 ) {
			enemyPool = _airEnemyPool;
		}
		else if( enemyType == 1 )  {
			enemyPool = _bounceEnemyPool;
		}
		else {
			enemyPool = _groundEnemyPool;
		}

		AddEnemySpawnCounterBan();
		return (BaseEnemy)this.SpawnFromPool(enemyPool, pos, onTrack);
	}

	public BaseEnemy SpawnRandomEnemy(Vector3 pos) {
		return this.SpawnRandomEnemy(pos, false);
	}

	public BaseEnemy SpawnRandomEnemyNoAir(Vector3 pos, bool onTrack, bool force) {
		if(!force && _banEnemySpawnCtr > 0)
		{
			return null;
		}

		int enemyType = Random.Range(0, 2);
		GameObject enemyPool;
		if( enemyType == 0 ) {
			enemyPool = _bounceEnemyPool;
		}
		else {
			enemyPool = _groundEnemyPool;
		}

		AddEnemySpawnCounterBan();
		return (BaseEnemy)this.SpawnFromPool(enemyPool, pos, onTrack);
	}

	public BaseEnemy SpawnRandomEnemyNoAir(Vector3 pos) {
		return this.SpawnRandomEnemyNoAir(pos, false, false);
	}

	public Pickup SpawnRandomPowerupPickup(Vector3 pos, bool onTrack) {
		GameObject pickup;
		int workarray_length = 0;
		int result;

		// Only pickup types with at least one inactive pooled object are candidates, each with
		// equal chance. If all are in use, the result is null.
		pickup = _crushPickupPool;
		result = this.GetAvailableObjectCountInPool(pickup);
		if( result > 0 ) {
			_poolWorkArray[workarray_length++] = pickup;
		}

		pickup = _flightPickupPool;
		result = this.GetAvailableObjectCountInPool(pickup);
		if( result > 0 ) {
			_poolWorkArray[workarray_length++] = pickup;
		}

		pickup = _magnetPickupPool;
		result = this.GetAvailableObjectCountInPool(pickup);
		if( result > 0 ) {
			_poolWorkArray[workarray_length++] = pickup;
		}

		if(workarray_length == 0) {
			return null;
		}

		result = Random.Range( 0, workarray_length );
		pickup = _poolWorkArray[result];

		return (Pickup)this.SpawnFromPool(pickup, pos, onTrack);
	}

	public Pickup SpawnRandomPowerupPickup(Vector3 pos) {
		return this.SpawnRandomPowerupPickup(pos, false);
	}

	public FlightPickup SpawnFlightPowerupPickup(Vector3 pos, bool onTrack) {
		return (FlightPickup)this.SpawnFromPool(_flightPickupPool, pos, onTrack);
	}

	public FlightPickup SpawnFlightPowerupPickup(Vector3 pos) {
		return this.SpawnFlightPowerupPickup(pos, false);
	}

	public MagnetPickup SpawnMagnetPowerupPickup(Vector3 pos, bool onTrack) {
		return (MagnetPickup)this.SpawnFromPool(_magnetPickupPool, pos, onTrack);
	}

	public MagnetPickup SpawnMagnetPowerupPickup(Vector3 pos) {
		return this.SpawnMagnetPowerupPickup(pos, false);
	}

	public CrushPickup SpawnCrushPowerupPickup(Vector3 pos, bool onTrack) {
		return (CrushPickup)this.SpawnFromPool(_crushPickupPool, pos, onTrack);
	}

	public CrushPickup SpawnCrushPowerupPickup(Vector3 pos) {
		return this.SpawnCrushPowerupPickup(pos, false);
	}

	private GameObject RemapObjectPool(GameObject pool)
	{
		GameObject remappedPool = pool;
		remappedPool = this.CheckForRareCoinPoolRemap(pool);
		if(remappedPool != pool)
		{
			return remappedPool;
		}

		return remappedPool;
	}

	private GameObject CheckForRareCoinPoolRemap(GameObject pool)
	{
		if(pool == _coinPool)
		{
			// Currently in collection mode and should only spawn even number of times
			// Note that when entering collection mode, we must check if field value has been
			// changed only after a call to this function.
			if(_rareCoinState > 0 && (_rareCoinState & 0x1) == 0x0)
			{
				int available = GetAvailableObjectCountInPool(_rareCoinPool);
				if(available > 0)
				{
					++_rareCoinState;
					return _rareCoinPool;
				}
			}
			else if(Random.Range(0, SPECIALTY_COIN_SPAWN_CHANCE) == 0)
			{
				int specialtySpawnRange = Random.Range(0, SPECIALTY_COIN_SPAWN_CHANCE);
				// With SPECIALTY_RARE_COIN_WEIGHT equal to SPECIALTY_COIN_SPAWN_CHANCE and
				// RARE_COIN_SPAWN_CHANCE at 1, only the _rareCoinState == 0 test can fail here. A
				// pending first rare coin (state 1) therefore blocks a second chain start.
				if(specialtySpawnRange < SPECIALTY_RARE_COIN_WEIGHT 
					&& _rareCoinState == 0
					&& Random.Range(0, RARE_COIN_SPAWN_CHANCE) == 0)
				{
					int available = GetAvailableObjectCountInPool(_rareCoinPool);
					if(available > 0)
					{
						++_rareCoinState;
						return _rareCoinPool;
					}
				}
			}
		} 

		return pool;
	}

	private int GetAvailableObjectCountInPool(GameObject pool) {
		int count = 0;
		for(int i=0; i<pool.transform.childCount; ++i) {
			// Assumes clone parents are immediate children of pool
			Transform child = pool.transform.GetChild(i);
			SpawnObject so = child.transform.GetComponent<SpawnObject>();
			// Counts only immediate children with a SpawnObject on the clone root itself.
			if(!so.IsActive) {
				++count;		
			}
		}

		return count;
	}

	// State gives actual count
	public int GetRareCoinsCollected() {
		return _rareCoinState >> 1;
	}

	public void OnSpawnedObjectFromPool(GameObject pool, SpawnObject so)
	{
		if(pool == _coinPool)
		{
			int tempCollectAmount = Coin.getTempCollectAmount();
			int tempPremiumSpawnCount = Coin.getTempPremiumSpawnCount();
			int tempBonusCoinSpawnCount = Coin.getTempBonusCoinSpawnCount();
			int enemiesDestroyedCount = SpawnManager.Instance.MainSessionStats.EnemiesDestroyedCount;

			// Ensure premium coins and bonus coins don't overlap
			if(tempCollectAmount >= (coinsPerPremiumSpawn * (tempPremiumSpawnCount + 1)))
			{
				SpawnObject premiumCoin = SpawnFromPool(_premiumCoinPool, so.transform.position, false);
				if(premiumCoin != null)
				{
					Coin.IncrementPremiumSpawnCount();
				}
			}
			else if (enemiesDestroyedCount >= (enemyKillsPerBonusCoinSpawn * (tempBonusCoinSpawnCount + 1)))
			{
				SpawnObject bonusCoin = SpawnFromPool(_bonusCoinPool, so.transform.position, false);
				if(bonusCoin != null)
				{
					Coin.IncrementBonusCoinSpawnCount();
				}
			}
			else if(Random.Range(0, FLYING_COIN_SPAWN_CHANCE) == 0)
			{
				// However, bonus and premium spawns preclude flying coins
				SpawnFromPool(_flyingCoinPool, so.transform.position, false);
			}
		}		
	}

	public void OnCollectedRareCoin()
	{
		// Clears the pending bit set at spawn time, so the count read below includes this coin.
		++_rareCoinState;

		int rareCoinSpawnCount = GetRareCoinsCollected();
		if(rareCoinSpawnCount == 1)
		{
			// 1st one
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Green_Coin_Combo_1);
		}
		else if(rareCoinSpawnCount == 2)
		{
			// 2nd one
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Green_Coin_Combo_2);
		}
		else if(rareCoinSpawnCount == 3)
		{
			// 3rd one
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Green_Coin_Combo_3);
		}
		else if(rareCoinSpawnCount == 4)
		{
			// 4th one
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Green_Coin_Combo_4);
		}
		else if(rareCoinSpawnCount == RARE_COIN_MAX_COLLECTION)
		{
			// 5th one
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Green_Coin_Combo_Max);
		}

		// Five collected ends the chain and returns to state 0, so a new chain can only start
		// through the random branch of the remap.
		if(rareCoinSpawnCount >= RARE_COIN_MAX_COLLECTION)
		{
			_rareCoinState = 0;
		}
	}

	public void OnCollectedFlyingCoin()
	{
	}

	public void OnCollectedPremiumCoin()
	{

	}

	public void OnCollectedBonusCoin()
	{

	}

	public void OnMissedRareCoin()
	{
		// A missed rare coin breaks the chain at any point, whatever was collected.
		_rareCoinState = 0;
	}

	public void OnPreActivatePowerup() {
		_recentPowerupFlag = true;
		PlayerActions.Instance.OnPreActivatePowerup();
	}

	/*!
	 * Moves all the track spawn spans so that their current values are equal to max
	 * non-scenery track spawn span
	 * @return max track span
	*/
	public float MoveAllTrackSpawnSpansToMax() {
		float maxSpan = 0f;

		// First check the max
		for(int i=0; i<this._allTracks.Length; ++i) {
			if(!_allTracks[i].isScenery) {
				float trackSpan = _allTracks[i].GetSpawnSpan();
				if(maxSpan < trackSpan) {
					maxSpan = trackSpan;
				}
			}
		}

		// Then move all tracks spans to the max
		for(int i=0; i<this._allTracks.Length; ++i) {
			if(!_allTracks[i].isScenery) {
				// MoveSpawnSpan only moves forward, which holds here because every value is at
				// most maxSpan.
				_allTracks[i].MoveSpawnSpan(maxSpan);
			}
		}

		return maxSpan;
	}

	/**
	 * Moves all tracks spawn spans and adds to the cross-aligned max span.
	 * Steps:
	 * 	1. Find max span from all tracks
	 * 	2. Move all track spans to max from step 1
	 * 	3. Retrieve primary track to modify (index = 0)
	 *  4. Increment the primary track's spawn span
	 *  5. Move all track spans to max since we incremented a span
	*/
	public float AddMaxTrackSpawnSpan(float spanW) {
		// Track 0 takes the added span, and the second alignment spreads it to every non-scenery
		// track. The returned value is the new common span.
		SpawnEngine.Track trackToChange = _allTracks[0];

		this.MoveAllTrackSpawnSpansToMax();
		trackToChange.AddSpawnSpan(spanW);

		return this.MoveAllTrackSpawnSpansToMax();
	}

	public float BanEnemySpawnCtr { get { return _banEnemySpawnCtr; } }

	/// <summary>
	/// Enemy spacing grows tighter with distance run. Example with the defaults (intro 10, start 2,
	/// decrease 0.001, min 0.3): at 510 run it is 2 − 500×0.001 = 1.5, and from 1710 on it stays at
	/// the 0.3 floor.
	/// </summary>
	public float GetCurrentBanEnemySpawnDistance()
	{
		float playerDist = PlayerActions.Instance.GetTotalDistance();

		if(playerDist <= introBanEnemyDistance)
		{
			return startBanEnemySpawnRate;
		}

		float remainingPlayerDist = playerDist - introBanEnemyDistance;
		float curBanEnemySpawnRate = startBanEnemySpawnRate - remainingPlayerDist * decreaseBanEnemySpawnRatePerDistance;

		if(curBanEnemySpawnRate < minBanEnemySpawnDistance)
		{
			curBanEnemySpawnRate = minBanEnemySpawnDistance;
		}

		return curBanEnemySpawnRate;
	}

	public void AddEnemySpawnCounterBan()
	{
		// Each allowed enemy spawn pushes the ban forward by the current spacing. Any spawn path
		// that checks the ban must call this, or enemies will bunch up.
		_banEnemySpawnCtr += this.GetCurrentBanEnemySpawnDistance();
	}

	private void TickBanEnemySpawnCtr()
	{
		// The counter drains by scroll speed only and, unlike track spans, without parallax. The
		// clamp keeps it at 0 so the next enemy is allowed immediately.
		_banEnemySpawnCtr -= _globalScrollSpeed * Time.deltaTime;
		if(_banEnemySpawnCtr < 0)
		{
			_banEnemySpawnCtr = 0;
		}
	}

	public bool SpawningPaused { get { return _spawningPaused; } }
	public void PauseSpawning()
	{
		this._spawningPaused = true;
	}

	public void ResumeSpawning()
	{
		this._spawningPaused = false;
	}

	public float GetGroundY()
	{
		return this._ground.transform.position.y;
	}

	public void Tick() {
		Coin.MoveAnimationAhead();

		_tickSpawnObjects.Clear(); 
		// Iterating a copy lets spawn objects add new objects to _allSpawnObjects during their
		// tick without changing the list being walked.
		_tickSpawnObjects.AddRange(_allSpawnObjects);

		// The enemy ban is frozen while the tutorial shows, so the spacing left from before the
		// tutorial still applies after it.
		if(!this.TutorialShowing)
		{
			TickBanEnemySpawnCtr();
		}

		// Spans are advanced before spawning, so a span that reaches 0 this frame can spawn in the
		// same frame.
		for(int i=0; i<_allTracks.Length; ++i) {
			_allTracks[i].Tick();
		}

		// Tick all active spawn objects
		foreach( SpawnObject so in _tickSpawnObjects ) {
			if(so.IsActive) {
				so.TickByEngine(_globalScrollSpeed);
			}
		}

		if( globalSpawningEnabled && !_spawningPaused ) {
			// The flag lasts one frame; it is cleared after that frame's spawn.
			if( _recentPowerupFlag ) {
				SpawnUsingRecentPowerup();
				_recentPowerupFlag = false;
			}
			else {
				SpawnOnWeightedTrack();
			}
		}
	}
}
