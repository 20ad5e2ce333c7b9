/*
 * Moves a bonus coin sideways while it bobs on a sine wave, and shows a flashing, pulsing alert
 * icon until the coin crosses a line at 90% of the viewport width. The icon field is set only in
 * Start, so OnSpawned, OnDespawned and Tick all rely on Start having run first. Collecting the
 * coin adds 24 soft value and records one bonus coin collected.
 */
using UnityEngine;
using System;
using ALRITRA.Engine;
using ALRITRA.Engine.Audio;

[Serializable]
public class BonusCoin : Coin
{
  public const float ALERT_ICON_FLASH_RATE = 0.1f;
  public const float ALERT_ICON_SCALE_UP = 0.3f;

  public float flyingSpeed = 0.2f;
  public float flyingWaveAmplitude = 0.5f;
  public float flyingWaveFrequencyScale = 7;

  private float flyingOffset;
  private float flyingBaseline;

  private float alertIconCounter;
  private GameObject alertIcon;
  public Material alertIconFlashMaterial;
  private Material alertIconMaterial;
  private float alertIconStartScale;

  public const float GLOBAL_SPEED_SCALE = 0.5f;

  public void Start()
  {
    alertIcon = gameObject.transform.GetChild(0).gameObject;
    alertIconMaterial = alertIcon.renderer.material;
    alertIconStartScale = alertIcon.transform.localScale.x;
  }

  public override void OnSpawned()
  {
    base.OnSpawned();

    flyingOffset = 0;
    flyingBaseline = transform.position.y;

    alertIconCounter = 0;
    // The icon must be re-enabled on every spawn, because UpdateAlertIcon turns it off for good
    // once the coin passes the screen line.
    alertIcon.renderer.enabled = true;

    AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Premium_Coin_Alarm);
  }

  public override void OnDespawned()
  {
    alertIcon.renderer.enabled = false;

    base.OnDespawned();
  }

  protected override void OnCollected()
  {
    base.OnCollected();

    SpawnEngine.Instance.OnCollectedBonusCoin();
    
    // Coin.OnCollected has already added 1, so each bonus coin raises the soft collect amount by
    // 25 in total.
    IncrementSoftValue(24);
    IncrementBonusCollectedAmount();
  }

  protected override void Tick()
  {
    base.Tick();

    float displacement = flyingSpeed * Time.deltaTime;

    // Only the coin's own speed feeds the wave phase. The scroll term is added afterwards, so a
    // boost moves the coin faster without speeding up its bob.
    flyingOffset += displacement;
    // We add a portion of the scrollspeed to handle boost when the environment speed is higher
    displacement += SpawnEngine.Instance.GlobalScrollSpeed * GLOBAL_SPEED_SCALE * Time.deltaTime;

    transform.Translate(displacement, 0, 0);

    Vector3 newPosition = transform.position;
    newPosition.y = flyingBaseline + (Mathf.Sin(flyingOffset * flyingWaveFrequencyScale) * flyingWaveAmplitude);
    transform.position = newPosition; 

    alertIconCounter += Time.deltaTime;
    UpdateAlertIcon();
  }

  private void UpdateAlertIcon()
  {
    if (alertIcon.renderer.enabled)
    {
      // Check if we are visible
      Vector3 localPosition = gameObject.transform.localPosition;
      Vector3 safeZoneWorldPosition = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 0, 0));
      float safeZoneX = safeZoneWorldPosition.x;
      // The result is the gap to the world x at 90% of the viewport, divided by the coin's scale,
      // and it becomes the icon's local x. A positive value means the coin sits left of that line,
      // and the icon is hidden until the next OnSpawned.
      localPosition.x = (safeZoneX - localPosition.x) / gameObject.transform.localScale.x;

      if (localPosition.x > 0)
      {
        alertIcon.renderer.enabled = false;
      }

      if (alertIcon.renderer.enabled)
      {
        localPosition.y = 0;
        localPosition.z = -2.5f;

        alertIcon.transform.localPosition = localPosition;

        // The cycle repeats every 0.2 s. During the first 0.1 s the flash material is used, and
        // the normal material for the rest.
        float cycle = Mathf.Repeat(alertIconCounter, ALERT_ICON_FLASH_RATE * 2);

        alertIcon.renderer.material = cycle < ALERT_ICON_FLASH_RATE ? alertIconFlashMaterial : alertIconMaterial;

        // The cosine runs 1 → −1 → 1 over one cycle, so the scale goes 1.3 → 0.7 → 1.3 times the
        // start scale. For example, at cycle 0.1, cos(π) = −1 gives 0.7.
        float scale = 1 + Mathf.Cos(cycle * Mathf.PI / ALERT_ICON_FLASH_RATE) * ALERT_ICON_SCALE_UP;
        scale *= alertIconStartScale;

        alertIcon.transform.localScale = new Vector3(scale, scale, 1);
      }
    }
  }

  protected override void AnimateCoins()
  {
    // Uses the frame index shared by all coins, with the bonus set in place of the gold one.
    renderer.material.SetTexture("_MainTex", bonusCoinImageSet[animationIndex]);
  }
}
