/*
 * Runs the player body in an endless runner. PlayerControls sends jump, bop and attack requests,
 * and this code turns them into Rigidbody velocities while moving one PlayerState field between
 * Dead, Alive, Attacking, Anchoring, Jumping and Cooldown. Collision callbacks handle ground,
 * platform and ramp contacts, and they also decide whether an enemy dies or the player does. Stat
 * levels come from the selected character or the override fields, and they index the modifier
 * arrays, so InitCharacter must run before jumps or attacks. Update runs the state timers in a
 * fixed order each frame, then drives the camera, looping sounds and particles. PlayerDied stops
 * the game, and ResetPlayer brings the body back with a short invincibility window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Animation;
using ALRITRA.Engine.Audio;

[Serializable]
public class PlayerActions : MonoBehaviour
{
	// m a g i c   n u m b e r s !
	public const float GATHER_OFFSET_X                  = 0.4f;
	public const float GATHER_OFFSET_Y                  = 0.3f;
	public const float LOCK_OFFSET_Y                    = 0.3f;
	/// <summary>
	/// CheckForBreakableRamp only breaks a ramp while the body's y is at or below the ground y plus
	/// this value. Ramps touched higher up are left whole.
	/// </summary>
	public const float GROUND_RAMP_BREAKER_CUTOFF_Y     = 0.16f; // decided on this using the most complicated math.
	/// <summary>
	/// Compared with velocity.y in CanBopDestroyEnemy. A body falling at -0.8 cannot bop, while one
	/// falling at -1.2 can.
	/// </summary>
	public const float BOP_SPEED_Y_THRESHOLD            = -1f; // need a certain falling speed to be able to bop someone.
	/// <summary>
	/// Used by FallControls. A grounded body whose vertical speed dips to -1.0 keeps running, but
	/// one that reaches -1.5 or lower switches to Jumping with the fall pose.
	/// </summary>
	public const float FALLING_VELOCITY_Y_AFTER_GROUND  = -1.5f; // the player's falling speed must be higher than this in order to transition to the falling animation, else they'll do a little hopping anim.
	public const float FLY_PARTICLE_EMISSION_RATE       = 0.05f; // emits a particle every so many seconds
	public const float CHARACTER_PARTICLE_EMISSION_RATE = 0.8f;  // emits a particle every so many seconds (used for all character particles)

	//Instance Vars
	public PlayerActions.PlayerState _currentPlayerState = PlayerState.Dead;

	/// <summary>
	/// PlayerDied shows it by scaling it up from zero, and deactivateTrashedLogo shrinks and hides
	/// it. Both use the reference directly, so it must be assigned.
	/// </summary>
	public GameObject trashedLogo;

	//Static Vars
	public static PlayerActions         _instance = null;

	//Private Vars
	private byte                        _jumpStat = 0;
	private byte                        _doubleJumpStat = 0;
	private byte                        _dashStat = 0;
	private byte                        _powerupStat = 0;
	/// <summary>
	/// Set to 1 or 2 by JumpCountCalc. HoldJump compares _jumpCounter against it.
	/// </summary>
	private byte                        _totalJumps = 1;
	/// <summary>
	/// Counts jumps since the last landing. Landing contacts set it to 0, Jump adds one, and
	/// BopJump sets it to 1.
	/// </summary>
	private byte                        _jumpCounter = 0;
	private bool                        _isOnGround = true;
	/// <summary>
	/// Seconds spent in Attacking. It is cleared each time cooldown starts.
	/// </summary>
	private float                       _attackDelta = 0f;
	/// <summary>
	/// In JumpControls, an upward speed above this shows the rising pose, and a speed between 0 and
	/// this value shows the apex pose.
	/// </summary>
	private float                       _jumpApexVelThresh = 0.5f;
	/// <summary>
	/// FixedUpdate shifts lastPos2 into lastPos and then stores the collider's current bottom y in
	/// lastPos2. Together they hold the last two physics-step values.
	/// </summary>
	private float                       lastPos = 0f;
	private float                       lastPos2 = 0f;
	private Vector3                     _gravity = Vector3.zero;

	//Public Vars
	public BoxCollider                  GroundCollider = null;
	/// <summary>
	/// Indexed by stat level. For example, when _jumpStat is 2, JumpHeightModifer[2] scales the
	/// first jump.
	/// </summary>
	public float[]                      JumpHeightModifer;
	public float[]                      DoubleJumpHeightModifer;
	public float[]                      JumpHoldTimeModifer;
	/// <summary>
	/// Attack length in seconds for each dash level. AttackControls starts cooldown once
	/// _attackDelta reaches it.
	/// </summary>
	public float[]                      AttackDurationModifier;
	/// <summary>
	/// Multiplies PlayerControls.PowerupDuration in PowerDurationCalc.
	/// </summary>
	public float[]                      PowerupDurationModifier;
	/// <summary>
	/// When true, InitCharacter first reads the character's levels and then replaces all four with
	/// the override values.
	/// </summary>
	public bool                         overrideStats = false;
	public byte                         overrideJumpStat = 0;
	public byte                         overrideDoubleJumpStat = 0;
	public byte                         overrideDashStat = 0;
	public byte                         overridePowerupStat = 0;
	/// <summary>
	/// When true, only the Anchoring state can bop. When false, any state except Dead can bop if
	/// the fall-speed and height tests pass.
	/// </summary>
	public bool                         bopRequiresAnchor = true;

	private CameraZoom                  camZoom;

	//Power-Ups
	private bool                        canFly = false;
	private bool                        canCrush = false;
	private bool                        canMagnetize = false;
	/// <summary>
	/// ResetPlayer clears it. Outside code sets it through IsDeadAndFinishedAnimation.
	/// </summary>
	private bool                        isDeadAndFinishedAnimation;

	//Attack counter variables
	private bool                        isOnCooldown = false;
	private float                       cooldownCounter = 0f;
	/// <summary>
	/// Ramps broken since the last cooldown. CheckForBreakableRamp compares it with _dashStat.
	/// </summary>
	private byte                        attackCounter = 0;

	//Invincibility
	private bool                        isInvincible = false;
	private float                       invincibilityCounter = 0.0f;
	private float                       invincibilityTimer = 0.5f;

	//Components
	private PlayerCharacter             _thisCharacterAnimation;
	private PlayerBackEffect            _thisBackEffect;
	private PlayerControls              _thisControls;
	private PowerupMeter                _thisPowerupMeter;
	/// <summary>
	/// Start loads these from Resources, and StartPowerupAnimation puts the matching one on the
	/// meter icon.
	/// </summary>
	private Material                    _thisPowerupMeterMaterialCrash;
	private Material                    _thisPowerupMeterMaterialFlight;
	private Material                    _thisPowerupMeterMaterialMagnet;
	/// <summary>
	/// Pickups are collected and pylons destroyed in OnBasePlayerCollision only while this is true.
	/// </summary>
	public bool							isUsingTriggerCollision = false;
	/// <summary>
	/// PausePlayer and UnpausePlayer set it. Update does nothing while it is true.
	/// </summary>
	private bool                        pausedGame = false;
	private DistanceTracker             distanceTracker;
	/// <summary>
	/// Start finds the scene object named "Ground". OnCollisionEnter matches it by reference to
	/// tell ground from platforms.
	/// </summary>
	private GameObject                  groundObject;
	private PowerupPlanesParent         powerupEffects;
	/// <summary>
	/// Seconds left in the current run-loop and powerup-loop sounds. When a counter reaches zero,
	/// the sound is played again.
	/// </summary>
	private float                       runLoopCtr = 0f;
	private float                       powerupLoopCtr = 0f;
	private AudioManager.SoundFiles     powerupSound;
	private bool                        powerupSoundPlaying = false;
	/// <summary>
	/// InitCharacter replaces it with the selected character's stats unless a temporary boost is
	/// active. In that case it keeps whatever stats it already holds.
	/// </summary>
	public Stats            			tempStats;

	// Particle offsets
	public readonly Vector3             FLY_PARTICLE_OFFSET             = new Vector3(0.5f, 0.2f, 0f);
	public readonly Vector3             CHARACTER_POPCORN_PARTICLE_OFFSET = new Vector3(0.5f, 0.35f, 0f);
	/// <summary>
	/// Accumulate frame time, and the remainder past each emission interval is carried into the
	/// next frame.
	/// </summary>
	private float                       powerupParticleCtr = 0f;
	private float                       characterParticleCtr = 0f;
	
	// Sound Effects
	public readonly AudioManager.SoundFiles[] jumpSounds = new AudioManager.SoundFiles[] {
		AudioManager.SoundFiles.SFX_Jump, 
		AudioManager.SoundFiles.SFX_Jump_2, 
		AudioManager.SoundFiles.SFX_Jump_3, 
		AudioManager.SoundFiles.SFX_Jump_4, 
		AudioManager.SoundFiles.SFX_Jump_5
	};

	// destructable objects
	private InvincibilityRock trashCan = null;

	/// <summary>
	/// Static, so it is shared by all instances for the life of the process. It makes the first
	/// death skip the interstitial, and deactivateTrashedLogo clears it after the first logo
	/// sequence.
	/// </summary>
	private static bool firstRun = true;
	
	/// <summary>
	/// Written back onto trashedLogo before ScaleFrom and after the shrink. iTween's ScaleTo to
	/// zero leaves the logo at zero scale.
	/// </summary>
	private Vector3 originalScale = new Vector3(0.2030749f, 0.2030749f, 0.2030749f);

	// Start
	void Start()
	{
		// Registered first, so other components can reach this player through Instance.
		_instance = this;
		
		camZoom = GetComponent<CameraZoom>();

		_thisCharacterAnimation = transform.GetComponentInChildren<ALRITRA.Engine.Animation.PlayerCharacter>();
		_thisBackEffect = transform.GetComponentInChildren<ALRITRA.Engine.Animation.PlayerBackEffect>();
		_thisControls = transform.GetComponent<PlayerControls>();
		if (_thisControls == null)
			Debug.LogError("Could not find player controls.");

		// Hides the player object at startup, and ResetPlayer reactivates it later. The rest of
		// Start still runs to finish setup.
		gameObject.SetActive(false);
		RespawnPlayer();
	
		distanceTracker = GetComponent<DistanceTracker>();

		// Takes the first direct child that has a PowerupPlanesParent. InitCharacter and the
		// powerup animation methods call into it.
		for( int i = 0 ; i < transform.childCount ; i++ )
		{
			powerupEffects = transform.GetChild(i).GetComponent<PowerupPlanesParent>();
			if( powerupEffects != null )
				break;
		}
		
		_thisPowerupMeterMaterialCrash = (Material)Resources.Load("Textures/UI/PowerupBanner/Materials/Crash_Icon");
		_thisPowerupMeterMaterialFlight = (Material)Resources.Load("Textures/UI/PowerupBanner/Materials/Fly_Icon");
		_thisPowerupMeterMaterialMagnet = (Material)Resources.Load("Textures/UI/PowerupBanner/Materials/Magnet_Icon");
		
		// Same first-child search for the meter. Init is called on the result, so such a child
		// must exist.
		for( int i = 0 ; i < transform.childCount ; i++ )
		{
			_thisPowerupMeter = transform.GetChild(i).GetComponent<PowerupMeter>();
			if( _thisPowerupMeter != null )
				break;
		}
		_thisPowerupMeter.Init();
		
		groundObject = GameObject.Find("Ground");
		if( groundObject == null )
			Debug.LogError("Could not find ground object.");
		
		runLoopCtr = 0f;
		powerupLoopCtr = 0f;
		powerupSoundPlaying = false;
		powerupParticleCtr = 0f;
		characterParticleCtr = 0f;

		// Finds the child rock and stops it, so it starts hidden until ResetPlayer starts it.
		for( int i = 0 ; i < transform.childCount ; i++ )
		{
			trashCan = transform.GetChild(i).GetComponent<InvincibilityRock>();
			if( trashCan != null )
			{
				trashCan.StopInvincibilityRock();
				break;
			}
		}

	}

	// InitCharacter
	public void InitCharacter()
	{
		// Check if we're not boosting before assigning stats.
		if (!TempStatBooster.Instance.IsBoosting) {
			tempStats = ALRITRA.Engine.Player.PlayerManager.Instance.SelectedCharacterStats;
		}
		
		// The JumpHeight level drives the first jump and the hold time. The Jump level decides
		// whether a second jump exists.
		_jumpStat = tempStats.GetStatLevel(ALRITRA.Engine.Player.Stats.StatIDs.JumpHeight);
		_doubleJumpStat = tempStats.GetStatLevel(ALRITRA.Engine.Player.Stats.StatIDs.Jump);
		_dashStat = tempStats.GetStatLevel(ALRITRA.Engine.Player.Stats.StatIDs.Dash);
		_powerupStat = tempStats.GetStatLevel(ALRITRA.Engine.Player.Stats.StatIDs.Power);
		if (this.overrideStats == true) {
			_jumpStat = this.overrideJumpStat;
			_doubleJumpStat = this.overrideDoubleJumpStat;
			_dashStat = this.overrideDashStat;
			_powerupStat = this.overridePowerupStat;
		}

		// Stats must be set before these two calculations, which read them. ResetPlayer then
		// revives the body with the new values.
		JumpCountCalc();
		PowerDurationCalc();

		ResetPlayer();
		
		powerupEffects.InitAnimations();
	}

	// SetCharacter
	public void SetCharacter(CharacterStats.CharacterIDs characterID)
	{
		// Stores the choice in PlayerManager, which InitCharacter and the particle switch read,
		// and swaps the visible character.
		PlayerManager.Instance.SelectedCharacter = characterID;
		_thisCharacterAnimation.ChangeCharacter(characterID);
	}
	
	// JumpCountCalc
	private void JumpCountCalc()
	{
		// Level 0 gives one jump, and any higher level gives two.
		if(_doubleJumpStat == 0)
			_totalJumps = 1;
		else
			_totalJumps = 2;
	}
	
	// PowerDurationCalc
	private void PowerDurationCalc()
	{
		// For example, a PowerupDuration of 10 with a modifier of 1.2 gives 12, and the same value
		// goes to all three powerups.
		float currDur = _thisControls.PowerupDuration * this.PowerupDurationModifier[ (int)_powerupStat ];
		
		CrushPowerup.Instance.SetPowerupDuration(currDur);
		FlightPowerup.Instance.SetPowerupDuration(currDur);
		MagnetPowerup.Instance.SetPowerupDuration(currDur);
	}
		
	// GetJumpSpeedScale
	public float GetJumpSpeedScale()
	{
		// The first jump (counter 0) uses the jump-height modifier. Later jumps use the fly scale
		// while flying, otherwise the double-jump scale times its level modifier.
		if (_jumpCounter == 0)
			return this.JumpHeightModifer[ (int)_jumpStat ];
		else if (CanFly)
			return _thisControls.FlyJumpSpeedScale;
		else
			return _thisControls.DoubleJumpSpeedScale * this.DoubleJumpHeightModifer[ (int)_doubleJumpStat ];
	}

	// GetJumpHoldTime
	public float GetJumpHoldTime()
	{
		return _thisControls.JumpHoldTime * this.JumpHoldTimeModifer[ (int)_jumpStat ];
	}

	// Jump
	public void Jump(float jumpT)
	{
		SetIsOnGround(false);
		_currentPlayerState = PlayerState.Jumping;

		float jumpScale = GetJumpSpeedScale();

		// The velocity is replaced, not added to, so any fall speed is cancelled. Mathf.Lerp
		// clamps jumpT to 0..1 between the start and end speeds before the stat scale is applied.
		this.rigidbody.velocity = new Vector3(0f, Mathf.Lerp(_thisControls.JumpAscendSpeedStart, _thisControls.JumpAscendSpeedEnd, jumpT) * jumpScale , 0f);
		// Incremented after GetJumpSpeedScale, so the first jump still reads the ground-jump
		// scale.
		_jumpCounter++;
	}

	// BopJump
	public void BopJump(bool jumpInputDown)
	{
		SetIsOnGround(false);
		_currentPlayerState = PlayerState.Jumping;

		SpawnManager.Instance.MainSessionStats.IncBopJumpCount();
		// The caller passes true when jump or attack input is held, which picks the stronger
		// bounce and the matching session counter.
		if (jumpInputDown) {
			this.rigidbody.velocity = new Vector3(0f, _thisControls.BopJumpSuperSpeed, 0f);
			SpawnManager.Instance.MainSessionStats.IncSuperSpeedBopJumpCount();
		} else {
			this.rigidbody.velocity = new Vector3(0f, _thisControls.BopJumpSpeed, 0f);
			SpawnManager.Instance.MainSessionStats.IncStandardSpeedBopJumpCount();
		}
		// Set to 1 no matter how many jumps came before, so with two total jumps one air jump
		// remains after a bop.
		_jumpCounter = 1;
	}

	// HoldJump
	public bool HoldJump(float jumpT)
	{
		// With _totalJumps 2, a counter of 1 passes and a counter of 2 is refused, unless flying
		// below y 2.5. HoldJump itself never changes _jumpCounter.
		if( _jumpCounter < _totalJumps || (CanFly && transform.position.y < 2.5f) )
		{
			// A jumpT of 0 marks the first frame of a press, so the session stats, start pose and
			// sound happen once per press.
			if (jumpT == 0f) {
				if (_jumpCounter == 0) {
					SpawnManager.Instance.MainSessionStats.IncStandingGroundJumpCount();
				} else {
					SpawnManager.Instance.MainSessionStats.IncMidAirJumpCount();
				}
				_thisCharacterAnimation.JumpStart();
				
				// play sound
				PlayJumpSound();
			}
			
			SetIsOnGround(false);
			_currentPlayerState = PlayerState.Jumping;
			
			float jumpScale = GetJumpSpeedScale();
			
			this.rigidbody.velocity = new Vector3(0f, Mathf.Lerp(_thisControls.HoldJumpAscendSpeedStart, _thisControls.HoldJumpAscendSpeedEnd, jumpT) * jumpScale, 0f);
			
			return true;
		}
		
		return false;
	}
	
	// Tutorial Jump
	public void TutorialJump()
	{
		// A fixed upward speed of 4 that ignores the jump count and stat modifiers.
		this.rigidbody.velocity = new Vector3(0f, 4f, 0f);
		
		SetIsOnGround(false);
		_currentPlayerState = PlayerState.Jumping;
	}
	
	// Attack
	public void Attack()
	{
		// Ignored while already attacking, anchoring or cooling down. In the air it drives the
		// body down at AnchorSpeedY as Anchoring, and on the ground it becomes Attacking, which
		// AttackControls times.
		if( !IsAttacking && _currentPlayerState != PlayerState.Cooldown )
		{
			if( !_isOnGround )
			{
				this.rigidbody.velocity = new Vector3(0f, _thisControls.AnchorSpeedY, 0f);
				_currentPlayerState = PlayerState.Anchoring;
			}
			else
			{
				_currentPlayerState = PlayerState.Attacking;
			}

			
			_thisCharacterAnimation.Attack();
			
			PlayDashRedEffect();
			
		}
	}

	// GetInstance
	public static PlayerActions Instance
	{
		get { return _instance; }
	}

	//IsInvincible
	public bool IsInvincible
	{
		get { return isInvincible; }
		set { isInvincible = true; }
	}

	// IsOnGround
	public bool IsOnGround
	{
		get { return _isOnGround; }
	}

	// CanFly
	public bool CanFly
	{
		get { return canFly; }
		set { canFly = value; }
	}

	// CanCrush
	public bool CanCrush
	{
		get { return canCrush; }
		set { canCrush = value; }
	}
	
	// CanMagnetize
	public bool CanMagnetize
	{
		get { return canMagnetize; }
		set { canMagnetize = value; }
	}

	// JumpCounter
	public int JumpCounter
	{
		get { return _jumpCounter; }
	}
	// GetLockPos
	public Vector3 GetLockPos()
	{
		Vector3 pos = rigidbody.transform.position;
		pos.y += LOCK_OFFSET_Y;
		return pos;
	}

	// IsDead
	public bool IsDead
	{
		get { return _currentPlayerState == PlayerState.Dead; }
	}

	public bool IsDeadAndFinishedAnimation
	{
		get { return isDeadAndFinishedAnimation; }
		set { isDeadAndFinishedAnimation = value; }
	}
	
	// IsOnCooldown
	public bool IsOnCooldown
	{
		get { return _currentPlayerState == PlayerState.Cooldown; }
	}

	// IsAttacking
	public bool IsAttacking
	{
		// Anchoring counts as attacking, so Attack cannot restart an attack that is already
		// running.
		get { return _currentPlayerState == PlayerState.Attacking || _currentPlayerState == PlayerState.Anchoring; }
	}

	//PausedGame
	public bool PausedGame
	{
		get { return pausedGame; }
	}

	// GetPos
	public Vector3 GetPos()
	{
		return this.rigidbody.transform.position;
	}

	// GetGatherPos
	public Vector3 GetGatherPos()
	{
		Vector3 pos = rigidbody.transform.position;
		pos.x += GATHER_OFFSET_X;
		pos.y += LOCK_OFFSET_Y;
		return pos;
	}

	public float GetIdealPlayerPosX()
	{
		// Uses the negative of SpawnEngine's aspect ratio as the x position, or 0 before a
		// SpawnEngine exists.
		if (SpawnEngine.Instance != null)
			return -SpawnEngine.Instance.GetAspectRatio();
		else
			return 0f;
	}

	// DistanceTracker
	public DistanceTracker DistanceTracker
	{
		get { return distanceTracker; }
	}
	
	// OnBasePlayerCollision
	public void OnBasePlayerCollision(GameObject obj, Transform colliderTransform)
	{
		// if colliding with enemy
		BaseEnemy enemy = obj.GetComponent<BaseEnemy>();
		// If the hit object has no enemy component, the parent's children are searched, so a child
		// collider of an enemy still finds it.
		if (enemy == null && colliderTransform.parent != null)
			enemy = colliderTransform.parent.gameObject.GetComponentInChildren<BaseEnemy>();
		if (enemy != null) {
			bool shouldJump = false;
			// Computed before DestroyEnemy changes anything. With both tests true, the enemy dies
			// and the player bounces. With destroy only, it dies with no bounce. With bop only, it
			// dies and the player bounces. With neither, the player dies unless invincible.
			bool canBopEnemy = CanBopDestroyEnemy(enemy);
			if (CanDestroyEnemy(enemy)) {
				shouldJump = canBopEnemy;
				enemy.DestroyEnemy();
			} else if (canBopEnemy) {
				shouldJump = true;
				enemy.DestroyEnemy();
			} else if (!this.isInvincible) {
				Debug.Log(enemy.gameObject.name);
				PlayerDied();
				
				enemy.PlayerDiedByMyHand();
			}
			
			if (shouldJump) {
				BopJump( _thisControls.IsJumpInputDown() || _thisControls.IsAttackInputDown() );
			}
		}

		// if colliding with pickup
		Pickup pickup = obj.GetComponent<Pickup>();
		// These checks run even when an enemy was found on the same object.
		if (pickup != null && isUsingTriggerCollision) {
			pickup.Collect();
		}

		// if colliding with pylon
		BasePylon pylon = obj.GetComponent<BasePylon>();
		if (pylon != null && isUsingTriggerCollision) {
			pylon.DestroyPylon();
		}
	}
	
	// OnTriggerEnter
	private void OnTriggerEnter(Collider c)
	{
		OnBasePlayerCollision(c.gameObject, c.transform);
	}

	// OnCollisionEnter
	private void OnCollisionEnter(Collision c)
	{
		// Runs on every contact and, through OnCollisionStay, on every physics step while the
		// contact lasts.
		CheckForBreakableRamp(c);
		
		// Captured so the landing transition at the end of the method fires only once per landing.
		bool wasOnGround = this._isOnGround;
		
		if( groundObject == c.gameObject )
		{
			// A ground contact counts as a landing only while falling. Contacts while rising leave
			// the velocity and jump count alone.
			if( this.rigidbody.velocity.y < 0 )
			{
				this.rigidbody.velocity = Vector3.zero;
				_jumpCounter = 0;
				_isOnGround = true;
			}
		}
		else
		{
			Platform platform = GetObjectAsPlatform(c.gameObject);
			if( platform != null )
			{
				if( platform.IsRamp )
				{
					// get our position
					Vector3 pos = this.transform.position;
					float playerRightPosX = this.transform.collider.bounds.max.x;
					float playerLowestPosY = this.transform.collider.bounds.min.y;
					// The distance from the transform pivot to the collider bottom. It turns a
					// target bottom height back into a transform position.
					float offsetY = pos.y - playerLowestPosY;
					
					// get the ramp vars
					float angle = platform.GetRampAngle();
					float angleInRads = angle * Mathf.Deg2Rad;
					float platformSpan = platform.GetPlatformSpan();
					float platformThickness = platform.GetThickness();
					
					// get the horizontal position of the ramp start
					float platformSpanOffsetX = platformSpan * Mathf.Cos( angleInRads );
					float platStartHorizPos = playerRightPosX - platform.transform.position.x;
					float lerpT = platStartHorizPos / platformSpanOffsetX;
					// Contacts outside the ramp's horizontal extent are ignored.
					if( lerpT >= 0.0f && lerpT <= 1.0f )
					{
						// lerp the height
						float platformSpanOffsetY = platformSpan * Mathf.Sin( angleInRads );
						// The surface height is origin y plus rise × lerpT plus half the
						// thickness. Continuing the example, the rise is 4 × sin 30° = 2, so lerpT
						// 0.5 adds 1, and a thickness of 0.2 gives origin y + 1.1.
						float playerHoverY = platform.transform.position.y + (platformSpanOffsetY * lerpT) + (platformThickness / 2.0f);
						if( playerHoverY < 0.0f )
							playerHoverY = 0.0f;
						
						// The body is lifted only when its bottom is below the surface. It is
						// never pulled down onto the ramp.
						if( playerLowestPosY < playerHoverY )
							pos.y = playerHoverY + offsetY;
						
						if( this.rigidbody.velocity.y < 0 )
						{
							this.rigidbody.velocity = Vector3.zero;
							_jumpCounter = 0;
							_isOnGround = true;
						}
					
						// finally, update the position
						this.transform.position = pos;
					}
				}
				else
				{
					// get our position
					Vector3 pos = this.transform.position;
					// Comparing the collider centre with the platform origin tells a landing on
					// top from a hit from below.
					float playerCenterPosY = this.collider.bounds.center.y;
					float playerLowestPosY = this.collider.bounds.min.y;
					float offsetY = pos.y - playerLowestPosY;
					
					// get the tallest platform part
					PlatformMeshMaker meshMaker = platform.GetMeshMaker();
					if( playerCenterPosY > platform.transform.position.y )
					{
						// check if we actually need to do a reverse overlap
						if( playerLowestPosY < meshMaker.collider.bounds.max.y )
							pos.y = meshMaker.collider.bounds.max.y + offsetY;
						
						if( this.rigidbody.velocity.y < 0 )
						{
							this.rigidbody.velocity = Vector3.zero;
							_jumpCounter = 0;
							_isOnGround = true;
						}
					
						// finally, update the position
						this.transform.position = pos;
					}
					else if( playerCenterPosY < platform.transform.position.y )
					{
						// A hit from below only stops upward motion, and the ground state stays
						// unchanged.
						if( this.rigidbody.velocity.y > 0 )
						{
							this.rigidbody.velocity = Vector3.zero;
						}
					}
				}
			}
		}
		
		// The air-to-ground change resets the state to Alive, so landing also ends Anchoring,
		// Jumping or Cooldown.
		if( wasOnGround == false && _isOnGround == true && _currentPlayerState != PlayerState.Dead )
		{
			_currentPlayerState = PlayerState.Alive;
			_thisCharacterAnimation.JumpEnd();
		}
	}

	// OnCollisionStay
	private void OnCollisionStay(Collision c)
	{
		// Repeats the full contact handling every physics step while touching, so position
		// corrections and ramp breaks keep applying.
		OnCollisionEnter(c);
	}
	
	// Checks for ramp breakage
	private bool CheckForBreakableRamp(Collision c)
	{
		// The same self, parent and grandparent search as GetObjectAsPlatform.
		Platform platform = c.gameObject.GetComponent<Platform>();
		if( platform == null && c.transform.parent != null )
		{
			platform = c.transform.parent.gameObject.GetComponent<Platform>();
			if( platform == null && c.transform.parent.gameObject.transform.parent != null )
				platform = c.transform.parent.gameObject.transform.parent.gameObject.GetComponent<Platform>();
		}
		if( platform != null )
		{
			// Breaks ramps only in Attacking, not in Anchoring, and only near ground height.
			if( this.transform.position.y <= SpawnEngine.Instance.GetGroundY() + GROUND_RAMP_BREAKER_CUTOFF_Y && _currentPlayerState == PlayerState.Attacking )
			{
				// With _dashStat 1, counters 0 and 1 pass, so two ramps break: the first counted
				// at level 1 and the second at level 2. The next contact starts cooldown.
				if( attackCounter <= _dashStat )
				{
					SpawnManager.Instance.MainSessionStats.IncRampsDestroyedCount();
					if (attackCounter >= 2) {
						SpawnManager.Instance.MainSessionStats.IncRampsLevel3DestroyedCount();
					} else if (attackCounter >= 1) {
						SpawnManager.Instance.MainSessionStats.IncRampsLevel2DestroyedCount();
					} else {
						SpawnManager.Instance.MainSessionStats.IncRampsLevel1DestroyedCount();
					}
					platform.DestroyRamp();
					
					attackCounter++;
				}
				else
				{
					// Enters cooldown the same way AttackControls does when time runs out.
					_attackDelta = 0f;
					isOnCooldown = true;
					_currentPlayerState = PlayerState.Cooldown;
					_thisCharacterAnimation.AttackEnd();
					_thisBackEffect.ResetPlayer();
				}

			}
			
			// True for any platform contact, whether or not a ramp broke.
			return true;
		}

		return false;
	}

	// AttackControls
	private void AttackControls()
	{
		// Time accumulates only in Attacking, so an anchor slam is not timed here. With a modifier
		// of 0.4 at 60 fps, cooldown starts after about 24 frames.
		if( _currentPlayerState == PlayerState.Attacking )
		{
			_attackDelta += Time.deltaTime;
		}
		
		if( _attackDelta >= this.AttackDurationModifier[ (int)_dashStat ] )
		{
			_attackDelta = 0f;
			
			isOnCooldown = true;
			_currentPlayerState = PlayerState.Cooldown;
			_thisCharacterAnimation.AttackEnd();
			_thisBackEffect.ResetPlayer();
		}
	}

	// FallControls
	private void FallControls()
	{
		// Catches a grounded, running body that starts to fall, such as after leaving a platform
		// edge, and moves it into the airborne state.
		if( _isOnGround && _currentPlayerState == PlayerState.Alive )
		{
			if( this.rigidbody.velocity.y <= PlayerActions.FALLING_VELOCITY_Y_AFTER_GROUND )
			{
				_currentPlayerState = PlayerState.Jumping;
				_isOnGround = false;
				_thisCharacterAnimation.JumpFall();
			}
		}
	}

	// JumpControls
	private void JumpControls()
	{
		// Picks the rising, apex or falling pose from vertical speed every frame while airborne.
		if( !_isOnGround && _currentPlayerState == PlayerState.Jumping )
		{
			if( this.rigidbody.velocity.y > _jumpApexVelThresh )
				_thisCharacterAnimation.JumpStart();
			else if( this.rigidbody.velocity.y > 0 )
				_thisCharacterAnimation.JumpApex();
			else
			{
				_thisCharacterAnimation.JumpFall();
				
				_isOnGround = false;
			}
		}
	}

	// InvincibilityControls
	private void InvincibilityControls()
	{
		// Paused while the game is stopped, so the window does not run out during a stop.
		if (SpawnManager.Instance.GameStopped)
			return;
		
		if(isInvincible)
		{
			invincibilityCounter += Time.deltaTime;

			// After invincibilityTimer seconds the state is forced to Alive and the rock is
			// hidden.
			if(invincibilityCounter >= invincibilityTimer)
			{
				invincibilityCounter = 0.0f;
				isInvincible = false;
				_currentPlayerState = PlayerState.Alive;
				
				trashCan.StopInvincibilityRock();
			}

		}
	}

	// AttackCounterControls
	private void AttackCounterControls()
	{
		if(isOnCooldown)
		{
			cooldownCounter += Time.deltaTime;

			// Cooldown lasts one second. The state goes back to Alive only if a landing has not
			// already changed it.
			if(cooldownCounter >= 1)
			{
				attackCounter = 0;
				cooldownCounter = 0.0f;
				isOnCooldown = false;
				if( _currentPlayerState == PlayerState.Cooldown )
					_currentPlayerState = PlayerState.Alive;
			}
		}
	}
	
	// deactivateTrashedLogo
	private IEnumerator deactivateTrashedLogo()
	{
		// Waits one second, shrinks the logo over half a second, then waits another second so the
		// tween can finish before the scale is restored and the logo hidden.
		yield return new WaitForSeconds(1.0f);
		iTween.ScaleTo( trashedLogo, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInCubic) );
		yield return new WaitForSeconds(1.0f);
		
		trashedLogo.transform.localScale = originalScale;
		trashedLogo.SetActive(false);
		
		if( !firstRun && PlayerPrefs.GetInt("no_ads") != 1 )
		{
			Debug.Log("AD!!!");
		}
		
		firstRun = false;
	}

	// PlayerDied
	private void PlayerDied()
	{
		// Shows an interstitial on every death except the first of the process, or when the
		// "no_ads" preference is 1.
		if( !firstRun && PlayerPrefs.GetInt("no_ads") != 1 )
		{
			Debug.Log("AD!!!");
			
			Chartboost.CBBinding.showInterstitial(null);
		}
		
		// put temp collected into main collected coins pool.
		SpawnManager.tempCollAmt = Coin.getTempCollectAmount();
		// With unspent bonus coins the bonus game opens in place of Results, and its exit banks
		// them through SpawnManager.ResetGame.
		if( Coin.GetUnspentBonusCoinsCount() <= 0 )
		{
			// Coin.ResetCollectAmount follows the award, so the same coins are not banked twice.
			PlayerManager.Instance.GetInventory().AwardCurrency(Inventory.Currencies.Standard, Coin.getTempCollectAmount());
			Coin.ResetCollectAmount();
		}
		
		// ScaleFrom animates from zero back to the current scale, so the original scale is
		// restored first.
		trashedLogo.transform.localScale = originalScale;
		trashedLogo.SetActive(true);
		iTween.ScaleFrom( trashedLogo, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic) );
		AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Crash_Start);
		StartCoroutine( deactivateTrashedLogo() );
		
		AdBinding.destroyAdBanner();
		
		// Setting Dead here stops ProcessSoundRunLoop and ProcessSoundPowerupLoop from restarting
		// their loops.
		_currentPlayerState = PlayerState.Dead;
		_thisCharacterAnimation.Dead();
		this.rigidbody.velocity = Vector3.zero;
		SpawnManager.Instance.StopGame();
		distanceTracker.TrackNewCharacter();
		DeactivateAllPowerups();
		StopSoundRunLoop();
		StopSoundPowerupLoop();
		Resources.UnloadUnusedAssets();
		AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_PlayerDeath);
	}

	// ResetPlayer
	public void ResetPlayer()
	{
		// Invincibility is set before anything else, so an overlap at revive cannot kill. The
		// object is reactivated before its components are reset.
		isInvincible = true;
		isDeadAndFinishedAnimation = false;
		_jumpCounter = 0;
		gameObject.SetActive(true);
		RespawnPlayer();
		_thisCharacterAnimation.ResetAnimation();
		_currentPlayerState = PlayerState.Alive;
		_thisBackEffect.ResetPlayer();
		_thisControls.ResetPlayer();
		_thisPowerupMeter.gameObject.SetActive(true);
		_thisPowerupMeter.ResetPlayer();
		AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Revive001);
		
		trashCan.StartInvincibilityRock();
	}
	
	// DisablePlayer
	public void DisablePlayer()
	{
		gameObject.SetActive(false);
		distanceTracker.ResetTracker();
	}
	
	// RespawnPlayer
	public void RespawnPlayer()
	{
		// Turns collisions back on and clears only the Y freeze that PausePlayer sets, leaving the
		// other constraint bits alone. Only x is reset, and y and z are kept.
		this.rigidbody.detectCollisions = true;
		this.rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
		
		// reset transform position to what it should be instead of 0,0,0 always
		Vector3 pos = this.rigidbody.position;
		pos.x = GetIdealPlayerPosX();
		this.rigidbody.position = pos;
	}
	
	// StopBackEffect
	public void StopBackEffect()
	{
		_thisBackEffect.Stop();
	}
	
	// PlayDashRedEffect
	public void PlayDashRedEffect()
	{
		_thisBackEffect.PlayDashRed();
	}
	
	// ProcessPowerupParticleEffects
	public void ProcessPowerupParticleEffects()
	{
		// With a 0.05 interval, a 0.12 s frame emits two clouds and carries 0.02 into the next
		// frame.
		if( this.CanFly )
		{
			// update our particle emission rate counter ( because we want to emit every [FLY_PARTICLE_EMISSION_RATE] seconds )
			powerupParticleCtr += Time.deltaTime;
			
			// emit every [FLY_PARTICLE_EMISSION_RATE] seconds
			while( powerupParticleCtr >= PlayerActions.FLY_PARTICLE_EMISSION_RATE )
			{
				// emit cloud and wrap around counter
				powerupParticleCtr -= PlayerActions.FLY_PARTICLE_EMISSION_RATE;
				SpawnEngine.Instance.MainParticleEngine.AddPlayerFlyCloud(this.transform.position + FLY_PARTICLE_OFFSET);
			}
		}
	}
	
	// ProcessCharacterParticleEffects
	public void ProcessCharacterParticleEffects()
	{
		ProcessPopcornCharacterParticleEffects();
	}
	
	// ProcessPopcornCharacterParticleEffects
	public void ProcessPopcornCharacterParticleEffects()
	{
		// update our particle emission rate counter ( because we want to emit every [CHARACTER_PARTICLE_EMISSION_RATE] seconds )
		characterParticleCtr += Time.deltaTime;
		
		// emit every [CHARACTER_PARTICLE_EMISSION_RATE] seconds
		while( characterParticleCtr >= PlayerActions.CHARACTER_PARTICLE_EMISSION_RATE )
		{
			// emit particle and wrap around counter
			characterParticleCtr -= PlayerActions.CHARACTER_PARTICLE_EMISSION_RATE;
			// Each listed character id spawns its own particle kind. An unlisted id emits nothing,
			// but the counter still drains.
			switch( PlayerManager.Instance.SelectedCharacter )
			{
			case CharacterStats.CharacterIDs.one:
				SpawnEngine.Instance.MainParticleEngine.AddPopcorn( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.two:
				SpawnEngine.Instance.MainParticleEngine.AddBrute( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.three:
				SpawnEngine.Instance.MainParticleEngine.AddSlurpy( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.four:
				SpawnEngine.Instance.MainParticleEngine.AddPop( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.five:
				SpawnEngine.Instance.MainParticleEngine.AddFish( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.six:
				SpawnEngine.Instance.MainParticleEngine.AddShocolli( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.seven:
				SpawnEngine.Instance.MainParticleEngine.AddGarlic( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.eight:
				SpawnEngine.Instance.MainParticleEngine.AddShark( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.nine:
				SpawnEngine.Instance.MainParticleEngine.AddSpewster( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.ten:
				SpawnEngine.Instance.MainParticleEngine.AddFly( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.eleven:
				SpawnEngine.Instance.MainParticleEngine.AddGull( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.twelve:
				SpawnEngine.Instance.MainParticleEngine.AddGum( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.thirteen:
				SpawnEngine.Instance.MainParticleEngine.AddSnail( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.fourteen:
				SpawnEngine.Instance.MainParticleEngine.AddTrashapillar( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.fifteen:
				SpawnEngine.Instance.MainParticleEngine.AddTrashola( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.sixteen:
				SpawnEngine.Instance.MainParticleEngine.AddRat( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			case CharacterStats.CharacterIDs.seventeen:
				SpawnEngine.Instance.MainParticleEngine.AddBanana( this.transform.position + CHARACTER_POPCORN_PARTICLE_OFFSET );
				break;
			}
		}
	}
	
	// PassHeightToCamera
	private void PassHeightToCamera()
	{
		camZoom.PassPlayerHeight(this.transform.position.y);
	}

	// OnPreActivatePowerup
	public void OnPreActivatePowerup()
	{
		// Clears every powerup and flag before a new one starts, so only one is active. The
		// particle counters restart, so the first emission waits a full interval.
		DeactivateAllPowerups();
		
		CanFly = false;
		CanCrush = false;
		CanMagnetize = false;
		
		powerupParticleCtr = 0f;
		characterParticleCtr = 0f;
	}

	// DeactivateAllPowerups
	public void DeactivateAllPowerups()
	{
		CrushPowerup.Instance.DeactivatePowerup();
		FlightPowerup.Instance.DeactivatePowerup();
		MagnetPowerup.Instance.DeactivatePowerup();
	}
	

	//CanDestroyEnemy
	public bool CanDestroyEnemy(BaseEnemy enemy)
	{
		// True while not Dead, when crushing or in Attacking or Anchoring, and when the enemy is
		// killable.
		return _currentPlayerState != PlayerState.Dead && (canCrush || _currentPlayerState == PlayerState.Attacking || _currentPlayerState == PlayerState.Anchoring) && enemy.CanBeKilled;
	}

	//CanBopDestroyEnemy
	public bool CanBopDestroyEnemy(BaseEnemy enemy)
	{
		// Also requires a fall at or below the bop speed threshold and the player's collider top
		// at or above the enemy's collider top.
		return _currentPlayerState != PlayerState.Dead &&
			(!bopRequiresAnchor || _currentPlayerState == PlayerState.Anchoring) &&
			this.rigidbody.velocity.y <= PlayerActions.BOP_SPEED_Y_THRESHOLD &&
			this.collider.bounds.max.y >= enemy.GetCollider().bounds.max.y	&& enemy.CanBeKilled;
	}

	//PausePlayer
	public void PausePlayer()
	{
		// Freezes vertical motion only. Update stops running until UnpausePlayer clears the flag.
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		pausedGame = true;
	}

	//UnpausePlayer
	public void UnpausePlayer()
	{
		rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
		pausedGame = false;
	}

	// SetIsOnGround
	private void SetIsOnGround(bool onGround)
	{
		// The run-loop sound is cut only on a ground-to-air change, and no sound change happens on
		// landing.
		if( _isOnGround && !onGround )
		{
			StopSoundRunLoop();
		}
		_isOnGround = onGround;
	}
	
	// GetObjectAsPlatform
	public static Platform GetObjectAsPlatform(GameObject obj)
	{
		// Checks the object, then its parent, then its grandparent. Returns null if none of them
		// has a Platform.
		Platform platform = obj.GetComponent<Platform>();
		if( platform == null && obj.transform.parent != null)
		{
			platform = obj.transform.parent.gameObject.GetComponent<Platform>();
			if( platform == null && obj.transform.parent.transform.parent != null )
				platform = obj.transform.parent.transform.parent.gameObject.GetComponent<Platform>();
		}
		return platform;
	}
	
	
	public bool MoreThanOneCharacterRan()
	{
		return distanceTracker.MoreThanOneRunner;
	}

	public bool MoveTickerForward()
	{
		return false;
	}
	
	public bool MoveTickerBackward()
	{
		return false;
	}

	public int GetTransitionDistance()
	{
		return distanceTracker.TransitionDistance;
	}
	
	public void ResetDistances()
	{
		distanceTracker.ResetDistances();
	}
	
	public void SetNewTransitionDistance()
	{
		distanceTracker.SetNewTransitionDistance();
	}
	
	// GetTotalDistance
	public int GetTotalDistance()
	{
		return distanceTracker.TotalDistance;
	}

	public int GetIndividualDistance()
	{
		return distanceTracker.GetCurrentTickerDistance();
	}
	
	public void ResetTracker()
	{
		distanceTracker.ResetTracker();
	}
	
	// StartPowerupAnimation
	public void StartPowerupAnimation(PowerUpItem.PowerUpsIDs id)
	{
		// An id other than these three still starts the animations and shows a full meter, but
		// changes no sound or icon.
		powerupEffects.gameObject.SetActive(true);
		powerupEffects.SwitchAnimations(id);
		powerupEffects.StartAnimations();
		
		if( id == PowerUpItem.PowerUpsIDs.Crash )
		{
			PlaySoundPowerupLoop( AudioManager.SoundFiles.SFX_Stink );
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Crash_Start);
			_thisPowerupMeter.SetIconMaterial( _thisPowerupMeterMaterialCrash );
		}
		else if( id == PowerUpItem.PowerUpsIDs.Float )
		{
			PlaySoundPowerupLoop( AudioManager.SoundFiles.SFX_FartLoop );
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Fly_Start);
			_thisPowerupMeter.SetIconMaterial( _thisPowerupMeterMaterialFlight );
		}
		else if( id == PowerUpItem.PowerUpsIDs.Magnet )
		{
			PlaySoundPowerupLoop( AudioManager.SoundFiles.SFX_Stink );
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Magnet_Start);
			_thisPowerupMeter.SetIconMaterial( _thisPowerupMeterMaterialMagnet );
		}
		
		_thisPowerupMeter.SetMeterAmount(1);
		_thisPowerupMeter.Show();
	}
	
	// StopPowerupAnimation
	public void StopPowerupAnimation()
	{
		powerupEffects.StopAnimations();
		powerupEffects.gameObject.SetActive(false);
		// The loop is stopped only if one was started, so StopSound is not called for an unset
		// sound.
		if( powerupSoundPlaying == true )
			StopSoundPowerupLoop();
		
		_thisPowerupMeter.Hide();
	}
	
	public void SetPowerupMeterAmount(float amount)
	{
		_thisPowerupMeter.SetMeterAmount(amount);
	}

	// ProcessSoundRunLoop
	public void ProcessSoundRunLoop()
	{
		// Counts down the current clip and replays it while grounded and alive. StopSoundRunLoop
		// sets the counter to 0, so the next grounded frame starts the loop at once.
		if( runLoopCtr > 0 )
		{
			runLoopCtr -= Time.deltaTime;
		}
		
		if( runLoopCtr <= 0 && _isOnGround && _currentPlayerState != PlayerState.Dead)
		{
			runLoopCtr = AudioManager.Instance.GetSoundDuration( AudioManager.SoundFiles.SFX_RunLoop );
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_RunLoop);
		}
	}
	
	// StopSoundRunLoop
	public void StopSoundRunLoop()
	{
		AudioManager.Instance.StopSound(AudioManager.SoundFiles.SFX_RunLoop);
		runLoopCtr = 0f;
	}

	// PlaySoundPowerupLoop
	public void PlaySoundPowerupLoop(AudioManager.SoundFiles sound)
	{
		// Records the sound so ProcessSoundPowerupLoop replays it and StopSoundPowerupLoop stops
		// the right clip.
		powerupSound = sound;
		powerupLoopCtr = 0f;
		AudioManager.Instance.PlaySound(powerupSound);
		powerupSoundPlaying = true;
	}

	// ProcessSoundPowerupLoop
	public void ProcessSoundPowerupLoop()
	{
		if( powerupSoundPlaying == true )
		{
			if( powerupLoopCtr > 0 )
			{
				powerupLoopCtr -= Time.deltaTime;
			}
			
			if( powerupLoopCtr <= 0 && _currentPlayerState != PlayerState.Dead)
			{
				powerupLoopCtr = AudioManager.Instance.GetSoundDuration(powerupSound);
				AudioManager.Instance.PlaySound(powerupSound);
			}
		}
	}
	
	// StopSoundPowerupLoop
	public void StopSoundPowerupLoop()
	{
		powerupSoundPlaying = false;
		AudioManager.Instance.StopSound(powerupSound);
	}
	
	// PlayJumpSound
	public void PlayJumpSound()
	{
		// Random.Range with ints excludes the upper bound, so the index falls in 0 to 4.
		int jumpSoundIndex = UnityEngine.Random.Range(0, jumpSounds.Length);
		AudioManager.Instance.PlaySound(jumpSounds[jumpSoundIndex]);
	}

	// Update
	private void Update()
	{
		// ignore update if paused
		if( pausedGame == true )
			return;
		
		// FallControls runs before JumpControls, so a body that just started falling gets the fall
		// pose in the same frame.
		FallControls();
		InvincibilityControls();
		AttackControls();
		AttackCounterControls();
		JumpControls();
		
		PassHeightToCamera();
		ProcessSoundRunLoop();
		ProcessSoundPowerupLoop();
		ProcessPowerupParticleEffects();
		ProcessCharacterParticleEffects();
		
		// A body that the physics engine put to sleep is woken, so gravity and contacts go on.
		if( this.rigidbody.IsSleeping() )
		{
			this.rigidbody.WakeUp();
		}
		
		if( Input.GetKeyDown( KeyCode.K ) )
		{
			_currentPlayerState = PlayerState.Dead;
			_thisCharacterAnimation.Dead();
		}
	}
	
	// FixedUpdate
	private void FixedUpdate()
	{
		// Keeps the collider bottom from the last two physics steps.
		lastPos = lastPos2;
		lastPos2 = collider.bounds.min.y;
	}

	// CalculateTickerPositions
	public void CalculateTickerPositions()
	{
		distanceTracker.CalculateDistancesForTicker();
	}
	
	// PlayerState
	public enum PlayerState : byte { Dead = 0, Alive, Attacking, Anchoring, Jumping, Cooldown };
}
