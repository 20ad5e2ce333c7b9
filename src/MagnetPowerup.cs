/*
 * Runs the magnet powerup as a timer on a static instance. InitPowerup registers the instance and
 * sets a 5 second duration. ActivatePowerup turns on the player's magnetize flag and restarts the
 * count. Update then drains the player's meter while the game is unpaused, until DeactivatePowerup
 * clears the flag.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Audio;

public class MagnetPowerup : Powerup {

	public static MagnetPowerup _instance;

	bool isBeingUsed;

	public static MagnetPowerup Instance {
		get {
			return _instance;
		}
	}

	public override void InitPowerup() {
		_instance = this;
		isBeingUsed = false;
		powerupDuration = 5f;
		durationCounter = 0;
	}

	void Update() {
		if(isBeingUsed && !PlayerActions.Instance.PausedGame) {
			durationCounter += Time.deltaTime;
            
			// Fraction of time left: with 2 of 5 seconds used, the meter is set to 0.6.
			PlayerActions.Instance.SetPowerupMeterAmount((powerupDuration - durationCounter)/powerupDuration);
			
			if(durationCounter >= powerupDuration) {
				DeactivatePowerup();
			}
		}
	}

	public override void ActivatePowerup() {
		SpawnEngine.Instance.OnPreActivatePowerup();

		PlayerActions.Instance.CanMagnetize = true;
		isBeingUsed = true;
		durationCounter = 0;
		PlayerActions.Instance.StartPowerupAnimation(PowerUpItem.PowerUpsIDs.Magnet);

        SpawnManager.Instance.MainPowerupBanner.Show(PowerupBanner.PowerupIcon.Magnet);
        SpawnManager.Instance.MainPowerupBanner.HideAfter(3f);
	}

	public override void DeactivatePowerup() {
		// The guard keeps repeated calls from replaying the sound.
		if(isBeingUsed == true) {
			PlayerActions.Instance.CanMagnetize = false;
			isBeingUsed = false;
			durationCounter = 0;
			PlayerActions.Instance.StopPowerupAnimation();
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Shield);
		}
	}
}
