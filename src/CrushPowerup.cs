/*
 * Runs a five-second crush powerup through a static instance set in InitPowerup. Activation lets
 * the player crush and starts the animation and banner. Update counts up while the game is
 * unpaused and feeds the remaining fraction to the meter. Deactivation reverses the player changes
 * once time runs out.
 */
using UnityEngine;
using ALRITRA.Engine;

public class CrushPowerup : Powerup
{
  const float MAX_DURATION = 5f;
  public static CrushPowerup _instance;

  private bool isBeingUsed;

  public static CrushPowerup Instance
  {
    get { return _instance; }
  }

  // Use this for initialization
  public override void InitPowerup()
  {
    _instance = this;

    isBeingUsed = false;
    powerupDuration = MAX_DURATION;
    durationCounter = 0f;
  }

  public override void ActivatePowerup()
  {    
    SpawnEngine.Instance.OnPreActivatePowerup();

    PlayerActions.Instance.CanCrush = true;

    isBeingUsed = true;
    // Zeroing the counter means that a second activation during use restarts the full five
    // seconds.
    durationCounter = 0;
    PlayerActions.Instance.StartPowerupAnimation(ALRITRA.Engine.Player.PowerUpItem.PowerUpsIDs.Crash);

    SpawnManager.Instance.MainPowerupBanner.Show(PowerupBanner.PowerupIcon.Crash);
    SpawnManager.Instance.MainPowerupBanner.HideAfter(3f);
  }

  public override void DeactivatePowerup()
  {
    // The flag turns repeat calls into no-ops, so the sound plays once per activation.
    if (isBeingUsed)
    {
      PlayerActions.Instance.CanCrush = false;

      isBeingUsed = false;
      durationCounter = 0;
      PlayerActions.Instance.StopPowerupAnimation();

      ALRITRA.Engine.Audio.AudioManager.Instance.PlaySound(ALRITRA.Engine.Audio.AudioManager.SoundFiles.SFX_Shield);
    }
  }

  void Update()
  {
    if (isBeingUsed && !PlayerActions.Instance.PausedGame)
    {
      durationCounter += Time.deltaTime;
      // The remaining fraction, for example 2 s used of 5 gives 0.6.
      PlayerActions.Instance.SetPowerupMeterAmount((powerupDuration - durationCounter) / powerupDuration);

      if (durationCounter >= powerupDuration)
      {
        DeactivatePowerup();
      }
    }
  }
}
