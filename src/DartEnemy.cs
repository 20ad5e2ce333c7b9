/*
 * Missile enemy with two phases. For 2.5 s after spawning it targets: each tick it matches the
 * player's lock height, stops scrolling and flashes a warning icon. It then launches, flying left
 * with growing speed and leaving a smoke trail. The warning icon is the second child, cached in
 * Start. It is pinned near the right edge of the view and stays hidden once the missile passes
 * that edge, until the next spawn turns it back on.
 */
using UnityEngine;
using ALRITRA.Engine.Animation;

/// <summary>
/// Enemy that tracks the player's position and dart towards it in a straight line.
/// </summary>

public class DartEnemy : BaseEnemy
{
	public enum TravelState : byte
	{
		Target,
		Launch,
	};
	
	public const float TRAVEL_STATE_TARGET_TIME = 2.5f;
	
	public const float LAUNCH_SPEED_START_X = -0.5f;
	public const float LAUNCH_ACCEL_X = -1.3f;
	
	public const float WARNING_ICON_FLASH_RATE = 0.1f;
	public const float WARNING_ICON_SCALE_UP = 0.3f;
	
	public const float SMOKE_PARTICLE_EMISSION_RATE = 0.05f;
	public const float SMOKE_PARTICLE_OFFSET_X = 0.1f;
	
	public bool IsTargeting { get { return _travelState == TravelState.Target; } }
	
	private TravelState _travelState;
	private float _travelStateCounter;
	
	private float _travelSpeed;
	
	private GameObject warningIcon;
	public Material warningIconFlashMaterial;
	private Material warningIconMaterial;
	private float warningIconStartScale;
	
	private float particleCtr;
	
	// ----------------
	// Component override
	// ----------------
	
	public void Start()
	{
		// Start must run before OnSpawned uses warningIcon. The object needs at least two
		// children.
		warningIcon = gameObject.transform.GetChild(1).gameObject;
		warningIconMaterial = warningIcon.renderer.material;
		warningIconStartScale = warningIcon.transform.localScale.x;
	}
	
	public override void OnSpawned()
	{
		base.OnSpawned();
		
		particleCtr = 0f;
		
		GotoTravelStateTarget();
		
		warningIcon.renderer.enabled = true;
		
		ALRITRA.Engine.Audio.AudioManager.Instance.PlaySound(ALRITRA.Engine.Audio.AudioManager.SoundFiles.SFX_Missile_Alarm);
	}
	public override void OnDespawned()
	{
		warningIcon.renderer.enabled = false;
		
		base.OnDespawned();
	}
	
	private void UpdateWarningIcon()
	{
		if(warningIcon.renderer.enabled)
		{
			// update position
			Vector3 warningIconPos = gameObject.transform.localPosition;
			Vector3 iconRight = Camera.main.ViewportToWorldPoint(new Vector3(0.9f,0,0));
			float iconRightX = iconRight.x;
			// The icon is a child, so the gap between the point at 90% of the viewport width and
			// the missile's x is divided by the missile's scale to put it in local units.
			warningIconPos.x = (iconRightX - warningIconPos.x) / gameObject.transform.localScale.x;
			
			// A positive gap means the missile is already left of that point. The icon is then
			// switched off, and only OnSpawned enables it again.
			if(warningIconPos.x > 0)
			{
				warningIcon.renderer.enabled = false;
			}
			
			if(warningIcon.renderer.enabled)
			{
				warningIconPos.y = 0;
				warningIconPos.z = -2.3f;
				warningIcon.transform.localPosition = warningIconPos;
						
				// if targeting, update rotation and flashing
				if(IsTargeting)
				{
					// update flashing
					float flashMod = Mathf.Repeat(_travelStateCounter, WARNING_ICON_FLASH_RATE * 2);
					
					warningIcon.renderer.material = (flashMod < WARNING_ICON_FLASH_RATE) ? warningIconFlashMaterial : warningIconMaterial;
									
					// update scaling
					float scaleMod = (1 + Mathf.Cos(flashMod * Mathf.PI / WARNING_ICON_FLASH_RATE) * WARNING_ICON_SCALE_UP) * warningIconStartScale;
					// The scale factor is 1 + 0.3·cos(flashMod·π/0.1). That gives 1.3 at flashMod
					// 0, 0.7 at 0.1 and 1.3 again at 0.2, so the icon pulses once per flash cycle.
					warningIcon.transform.localScale = new Vector3(scaleMod, scaleMod, 1);
				}
			}
		}
	}
	
	protected override void Tick()
	{
		switch(_travelState)
		{
		case TravelState.Target:	CalcTravelStateTarget();	break;
		case TravelState.Launch:	CalcTravelStateLaunch();	break;
		}
	}
	public override void DestroyEnemy()
	{
		base.DestroyEnemy();
		
		SpawnManager.Instance.MainSessionStats.IncDartEnemiesDestroyedCount();
	}
	
	protected override Vector3 GetEnemySequenceOffset(Sequence sequence)
	{
		return new Vector3(-0.53f, -0.41f, 0f);
	}
	private void GotoTravelStateTarget()
	{
		_travelState = TravelState.Target;
		_travelStateCounter = TRAVEL_STATE_TARGET_TIME;
	}
	private void GotoTravelStateLaunch()
	{
		_travelState = TravelState.Launch;
		_travelStateCounter = 0;
		
		_travelSpeed = LAUNCH_SPEED_START_X;
		
		// This clears any mid-flash material or scale, since only the targeting phase animates
		// them.
		warningIcon.renderer.material = warningIconMaterial;
		warningIcon.transform.localScale = new Vector3(warningIconStartScale, warningIconStartScale, 1);
		
		ALRITRA.Engine.Audio.AudioManager.Instance.PlaySound(ALRITRA.Engine.Audio.AudioManager.SoundFiles.SFX_Missile_Launch);
	}
	
	private void CalcTravelStateTarget()
	{
		// update position
		Vector3 lockPos = PlayerActions.Instance.GetLockPos();
		// Moves vertically by the gap to the lock position's y, so the missile follows the
		// player's height while targeting.
		gameObject.transform.Translate(new Vector3(0, lockPos.y - gameObject.transform.position.y, 0));
		
		// Dart Missiles no longer scroll while in targeting mode
		SetShouldScroll(false);
		
		// another check for warning icon
		UpdateWarningIcon();
		
		// update state
		_travelStateCounter -= Time.deltaTime;
		if(_travelStateCounter < 0)
		{
			GotoTravelStateLaunch();
		}
	}
	private void CalcTravelStateLaunch()
	{
		// DartMissiles no longer scroll when in Lauch state
		SetShouldScroll(false);
		
		// Speed starts at -0.5 and gains -1.3 per second. After 1 s it is -1.8, so the missile
		// accelerates leftwards.
		_travelSpeed += LAUNCH_ACCEL_X * Time.deltaTime;
		gameObject.transform.Translate(new Vector3(_travelSpeed * Time.deltaTime, 0, 0));
		
		// update warning icon
		UpdateWarningIcon();
		
		ProcessSmokeParticles();
	}
	
	private void ProcessSmokeParticles()
	{
		particleCtr += Time.deltaTime;
		
		// The loop emits one puff per elapsed 0.05 s and carries the remainder. For example, a
		// 0.12 s frame starting from zero emits two puffs and keeps 0.02.
		while(particleCtr >= SMOKE_PARTICLE_EMISSION_RATE)
		{
			particleCtr -= SMOKE_PARTICLE_EMISSION_RATE;
			
			SpawnEngine.Instance.MainParticleEngine.AddMissileSmoke(transform.position + new Vector3(SMOKE_PARTICLE_OFFSET_X, 0, 0));
		}
	}
}
