using UnityEngine;
using ALRITRA.Engine.Audio;

[System.Serializable]
public class RareCoin : Coin
{
	public const float ALERT_ICON_FLASH_RATE = 0.1f;
	public const float ALERT_ICON_SCALE_UP = 0.3f;

	private float alertIconCounter;
	private GameObject alertIcon; //Alert Icon above the coin
		
	public Material alertIconFlashMaterial; //For making a special animation to alert the player of a rare coin collection
	private Material alertIconMaterial; //Normal material
	private float alertIconStartScale; //Scales the mesh down or up based on the center point

	public void Start()
	{
		// The first child must be the alert icon, because Start caches its material and base scale
		// for every later respawn.
		alertIcon = gameObject.transform.GetChild(0).gameObject;
		alertIconMaterial = alertIcon.renderer.material;
		alertIconStartScale = alertIcon.transform.localScale.x;
	}

	public override void OnSpawned()
	{
		base.OnSpawned();

		this.alertIconCounter = 0f;

		// The icon appears only once at least one rare coin has been collected. The alarm sound is
		// tied to the same condition.
		alertIcon.renderer.enabled = (SpawnEngine.Instance.GetRareCoinsCollected() > 0);

        if (alertIcon.renderer.enabled)
		{
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Green_Coin_Alarm);
		}
	}

	public override void OnDespawned()
	{
		// The icon is hidden before the miss check, so a recycled coin never starts with a stale
		// icon.
		alertIcon.renderer.enabled = false;
		if(!IsCollected)
		{
			SpawnEngine.Instance.OnMissedRareCoin();
		}
		base.OnDespawned();
	}
	
	protected override void OnCollected()
	{
		base.OnCollected();
		SpawnEngine.Instance.OnCollectedRareCoin();
		// Bonus is max(0, 2 * n - 1), with n read after OnCollectedRareCoin. For example, n = 3
		// adds 5 and n = 0 adds 0.
		Coin.IncrementSoftValue(Mathf.Max(0, (/* rare coin increment*/2) * SpawnEngine.Instance.GetRareCoinsCollected() - 1));
	}
	
	protected override void AddCollectionEffect()
	{
		Vector3 effectPosition = this.transform.position + new Vector3(0f, 0f, -1f);
		SpawnEngine.Instance.MainParticleEngine.AddRareCoinCollection(effectPosition);
	}
	
	protected override void Tick()
	{
		base.Tick();

		alertIconCounter += Time.deltaTime;
		UpdateAlertIcon();
	}

	/// <summary>
	/// Update the alert icon's position, animation, and visibility
	/// </summary>
	private void UpdateAlertIcon()
	{
		if(alertIcon.renderer.enabled)
		{
			Vector3 position = gameObject.transform.localPosition;

			Vector3 screenHorizontalEdge = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 0, 0));
			float screenHorizontalEdgeWorldX = screenHorizontalEdge.x;
			// This is the distance from the 90% viewport edge to the coin, in local-scale units.
			// It is positive once the coin sits left of that edge, and then the icon is hidden for
			// good.
			position.x = (screenHorizontalEdgeWorldX - position.x) / gameObject.transform.localScale.x;
			
			if(position.x > 0)
				alertIcon.renderer.enabled = false;
			
			if(alertIcon.renderer.enabled)
			{
				position.y = 0;
				position.z = -2.4f;
				alertIcon.transform.localPosition = position;

				//Change material to give flash effect
				float animationPeriod = Mathf.Repeat(alertIconCounter, ALERT_ICON_FLASH_RATE * 2f);
				alertIcon.renderer.material = (animationPeriod < ALERT_ICON_FLASH_RATE) ? alertIconFlashMaterial : alertIconMaterial;

				//Scale up and down
				float newSize = (1.0f + Mathf.Cos(animationPeriod * Mathf.PI / ALERT_ICON_FLASH_RATE) * ALERT_ICON_SCALE_UP) * alertIconStartScale;
				alertIcon.transform.localScale = new Vector3(newSize,
				                                             newSize,
				                                             1.0f);
			}

		}
	}


	/// <summary>
	/// Animate the green coins using a series of textures
	/// </summary>
	protected override void AnimateCoins()
	{
		GetComponent<Renderer>().material.SetTexture("_MainTex", Coin.greenCoinImageSet[Coin.animationIndex]);
	}
}
