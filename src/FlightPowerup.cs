/*
 * Timed flight power-up. ActivatePowerup lets the player fly and restarts the timer, even mid-run.
 * Update counts unpaused time and drives the meter. DeactivatePowerup ends flight once the 5 s run
 * out. InitPowerup must run first, because it sets the static Instance that pickups call.
 */
using UnityEngine;

/// <summary>
/// Flight powerup logic and triggers
/// </summary>
public class FlightPowerup : Powerup
{
	private const float MAX_DURATION = 5.0f;		// time in seconds
	
	public static FlightPowerup _instance;
	public static FlightPowerup Instance
	{
		get { return _instance; }
	}
	
	private bool isBeingUsed;
	
	// ----------------
	// Component override
	// ----------------
	
	public override void InitPowerup()
	{
		_instance = this;
		isBeingUsed = false;
		
		powerupDuration = MAX_DURATION;
		durationCounter = 0f;
	}
	void Update()
	{
		if(isBeingUsed)
		{
			if(PlayerActions.Instance.PausedGame == false)
			{
				durationCounter += Time.deltaTime;
				
				// The meter shows the remaining fraction. After 2 s it is (5 - 2) / 5 = 0.6.
				PlayerActions.Instance.SetPowerupMeterAmount((powerupDuration - durationCounter)/powerupDuration);
				
				if(durationCounter >= powerupDuration)
				{
					DeactivatePowerup();
				}
			}
		}
	}
	
	public override void ActivatePowerup()
	{
		SpawnEngine.Instance.OnPreActivatePowerup();
		
		PlayerActions.Instance.CanFly = true;
		isBeingUsed = true;
		durationCounter = 0f;
		
		PlayerActions.Instance.StartPowerupAnimation(ALRITRA.Engine.Player.PowerUpItem.PowerUpsIDs.Float);
		
		SpawnManager.Instance.MainPowerupBanner.Show(PowerupBanner.PowerupIcon.Fly);
		SpawnManager.Instance.MainPowerupBanner.HideAfter(3f);
	}
	public override void DeactivatePowerup()
	{
		// The guard makes extra calls do nothing, so the animation stop and the sound happen only
		// once per activation.
		if(isBeingUsed)
		{
			PlayerActions.Instance.CanFly = false;
			isBeingUsed = false;
			durationCounter = 0f;
			
			PlayerActions.Instance.StopPowerupAnimation();

			ALRITRA.Engine.Audio.AudioManager.Instance.PlaySound(ALRITRA.Engine.Audio.AudioManager.SoundFiles.SFX_Shield);
		}
	}
}
