/*
 * Special coin that drifts sideways on a sine wave, flashes an alert icon at the screen edge until
 * it comes into view, and awards one premium currency when collected. OnSpawned resets the wave
 * and shows the icon, Tick moves the coin and drives the icon, and OnDespawned hides the icon
 * again.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Audio;

[System.Serializable]
public class PremiumCoin : Coin
{
    public const float ALERT_ICON_FLASH_RATE        = 0.1f;
    public const float ALERT_ICON_SCALE_UP          = 0.3f;
    public const float GLOBAL_SPEED_SCALE           = 0.5f;
	
	/// <summary>
	/// The wave phase advances by flyingSpeed times the frequency scale each second, so the
	/// defaults give 1.4 rad/s, about 4.5 s per wave, swinging 0.5 units either side of the
	/// baseline.
	/// </summary>
	public float flyingSpeed 				= 0.2f;
	public float flyingWaveAmplitude 		= 0.5f;
	public float flyingWaveFrequencyScale 	= 7f;
	
	private float flyingOffset 				= 0f;
	private float flyingBaseline 			= 0f;

    private float alertIconCounter          = 0f;
    private GameObject alertIcon            = null;
    private Material alertIconMaterial      = null;
    public Material alertIconFlashMaterial  = null;
    private float alertIconStartScale       = 1f;

	public void Start()
	{
        // Child 0 is the alert icon; its own material and x scale are kept so each flash can
        // return to them.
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

        SpawnEngine.Instance.OnCollectedPremiumCoin();
		
		PlayerManager.Instance.GetInventory().AwardCurrency(Inventory.Currencies.Premium,1);
	}

	protected override void Tick()
	{
		base.Tick();
		
		float dist = flyingSpeed * Time.deltaTime;
		flyingOffset += dist;
        // Half the global scroll is added to the move only, not to flyingOffset, so the wave shape
        // does not change with scroll speed.
        dist += SpawnEngine.Instance.GlobalScrollSpeed * GLOBAL_SPEED_SCALE * Time.deltaTime;
		
		transform.Translate(dist, 0, 0);
		
		Vector3 pos = transform.position;
		// y is set from the spawn height each frame rather than moved, so the wave cannot drift.
		pos.y = flyingBaseline + Mathf.Sin(flyingOffset * flyingWaveFrequencyScale) * flyingWaveAmplitude;
		transform.position = pos;

        alertIconCounter += Time.deltaTime;
        UpdateAlertIcon();
	}

    private void UpdateAlertIcon()
    {
        if (alertIcon.renderer.enabled)
        {     
            //determine whether to show the alert icon
            
            Vector3 alertIconPosition = gameObject.transform.localPosition;
            Vector3 viewEndPoint = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 0, 0));
            float viewEnd = viewEndPoint.x;
            
            // Distance from the coin to the line at 90% of the viewport width, divided by the
            // coin's scale; once it is positive the coin is left of that line, and the icon is
            // switched off until the next spawn.
            alertIconPosition.x = viewEnd - alertIconPosition.x;
            alertIconPosition.x /= gameObject.transform.localScale.x;
            if (alertIconPosition.x > 0)
            {
                alertIcon.renderer.enabled = false;
            }

            if (alertIcon.renderer.enabled)
            {
                alertIconPosition.y = 0f;

                alertIconPosition.z = -2.5f;

                // Because the icon is a child, this local offset places it back on the 90% line
                // while the coin is still to the right of it.
                alertIcon.transform.localPosition = alertIconPosition;

                // 0.2 s is two flash periods: the flash material shows for the first 0.1 s, and
                // the cosine makes the scale 1.3 at 0, 0.7 at 0.1 and 1.3 again at 0.2 times the
                // start scale.
                float localCounter = Mathf.Repeat(alertIconCounter, 0.2f);
                alertIcon.renderer.material = (localCounter < ALERT_ICON_FLASH_RATE) ? alertIconFlashMaterial : alertIconMaterial;
                float scale = (1 + Mathf.Cos(localCounter * Mathf.PI / ALERT_ICON_FLASH_RATE) * ALERT_ICON_SCALE_UP) * alertIconStartScale;
                alertIcon.transform.localScale = new Vector3(scale, scale, 1f);

            }
        }
            
    }

    protected override void AnimateCoins()
	{
		renderer.material.SetTexture("_MainTex", premiumCoinImageSet[animationIndex]);
	}
}
