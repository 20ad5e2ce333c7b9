/*
 * Animated banner that announces a powerup with an icon and a label, growing in and shrinking out
 * over REVEAL_TIME. Init finds its parts by name once, on Start or on the first Show. Show and
 * Hide flip the showing flag and restart the shared showCtr countdown, and Update turns that
 * countdown into alpha, scale and a scrolling background. When a hide finishes, Update switches
 * the renderers off and clears the text, and HideAfter arms a timer that calls Hide from Update.
 */
using UnityEngine;
 
public class PowerupBanner : MonoBehaviour
{
	public enum PowerupIcon
	{
		Standard,
		Crash,
		Fly,
		Magnet,
	}
	
	public const float BACKGROUND_SCROLL_SPEED 	= 2.0f;
	public const float REVEAL_TIME 				= 0.7f;
	public const float STANDARD_SHOW_TIME		= 3f;
	
	/// <summary>
	/// Guards Init so the calls from Start and from Show search the scene only once.
	/// </summary>
	private bool initialized 					= false;
	
	private GameObject background 				= null;
	private GameObject banner 					= null;
	private GameObject icon 					= null;
	private GameObject iconCrash				= null;
	private GameObject iconFly					= null;
	private GameObject iconMagnet				= null;
	private GameObject activeIcon			 	= null;
	private ALRITRA.Engine.Gfx.TextRenderer textRenderer 	= null;
	/// <summary>
	/// Update multiplies these by visibility, so full visibility restores the sizes found at Init.
	/// </summary>
	private Vector3 originalBannerScale 		= Vector3.zero;
	private Vector3 originalIconScale 			= Vector3.zero;
	private Vector3 originalTextScale			= Vector3.zero;
	
	private bool showing 						= false;
	/// <summary>
	/// Counts down from REVEAL_TIME to 0 for both the reveal and the hide; the showing flag decides
	/// which of the two it is.
	/// </summary>
	private float showCtr 						= 0;
	/// <summary>
	/// Seconds since the last Show, driving the background scroll.
	/// </summary>
	private float showingTime 					= 0;
	
	private float hideAfterTime 				= 0;
	private bool hideAfterTimeActive 			= false;
	private PowerupIcon powerupIcon 			= PowerupIcon.Standard;

	// Use this for initialization
	public void Start () 
	{
		Init();
	}

	public void Init()
	{
		if (!initialized)
		{
			initialized = true;

			// Each part is looked up by its path under the PowerupBanner root object.
			background 				= GameObject.Find("PowerupBanner/Background");
			banner 					= GameObject.Find("PowerupBanner/Banner");
			icon					= GameObject.Find("PowerupBanner/Icon");
			iconCrash				= GameObject.Find("PowerupBanner/IconCrash");
			iconFly 				= GameObject.Find("PowerupBanner/IconFly");
			iconMagnet				= GameObject.Find("PowerupBanner/IconMagnet");

			icon.renderer.enabled		= false;
			iconCrash.renderer.enabled	= false;
			iconFly.renderer.enabled	= false;
			iconMagnet.renderer.enabled	= false;
			
			activeIcon = null;
			
			textRenderer 			= GameObject.Find("PowerupBanner/Text").GetComponent<ALRITRA.Engine.Gfx.TextRenderer>();
			
			originalBannerScale 	= banner.transform.localScale;
			originalIconScale 		= icon.transform.localScale;
			originalTextScale       = textRenderer.gameObject.transform.localScale;

            textRenderer.gameObject.SetActive(false);
			
			showing 				= false;
			showCtr 				= 0;
			showingTime 			= 0;
			
			hideAfterTime 			= 0;
			hideAfterTimeActive 	= false;
			
		}
	}

	public void Show(PowerupIcon powerupIcon)
	{
		Init();
		
		// The text is left switched off at load, until a language is there to render.
		textRenderer.enabled = true;
		textRenderer.gameObject.SetActive(true);
		ChangeIcon(powerupIcon);
		
		background.renderer.enabled = true;
		banner.renderer.enabled = true;
		activeIcon.renderer.enabled = true;
		
		showing = true;
		// Setting showCtr to REVEAL_TIME starts the reveal, which runs from zero up to full
		// visibility.
		showCtr = REVEAL_TIME;
		showingTime = 0;
	}
	
	public void Hide()
	{
		showing = false;
		// Restarting at REVEAL_TIME starts the fade from full visibility, whatever point a reveal
		// had reached.
		showCtr = REVEAL_TIME;
	}
	
	public void HideAfter(float time)
	{
		// The countdown advances only in Update, and only while the banner is showing or still
		// fading.
		hideAfterTime = time;
		hideAfterTimeActive = true;
	}
	
	public void CancelHideAfter()
	{
		hideAfterTimeActive = false;
	}
	
	
	// Update is called once per frame
	public void Update ()
	{
		// Runs during a reveal, while the banner is shown and during a fade out; once the hide is
		// done nothing here changes.
		if (showing || showCtr > 0)
		{
			if (hideAfterTimeActive)
			{
				hideAfterTime -= Time.deltaTime;
				if (hideAfterTime <= 0)
				{
					hideAfterTime = 0;
					hideAfterTimeActive = false;
					// Hide restarts showCtr, so the fade out begins on this same frame.
					Hide();
				}
			}

			if (showCtr > 0)
			{
				showCtr -= Time.deltaTime;
				// Clamped at 0 so the end-of-hide check below can test for exact zero.
				if (showCtr < 0) { showCtr = 0; }
			}
			
			showingTime += Time.deltaTime;
			
			float v 			= GetVisibility();
			// Alpha uses the clamped value, while the scales below use v as it is, so any Berp
			// result outside 0 to 1 changes size but never alpha.
			float vClamped 		= Mathf.Clamp(GetVisibility(), 0, 1);

			Color visibilityColor 		= new Color(1, 1, 1, vClamped);
			
			background.renderer.material.color 	= visibilityColor;
			banner.renderer.material.color 		= visibilityColor;
			activeIcon.renderer.material.color 	 	= visibilityColor;

			
			// At speed 2 the texture offset wraps every 0.5 s; the modulo keeps u within 0 to 1.
			float backgroundU = showingTime * BACKGROUND_SCROLL_SPEED;
			backgroundU %= 1;
			background.renderer.material.SetTextureOffset("_MainTex", new Vector2(backgroundU, 0));
			
			banner.transform.localScale = originalBannerScale * v;
			activeIcon.transform.localScale = originalIconScale * v;
			textRenderer.transform.localScale = originalTextScale * v;
		}
		
		// background.renderer.enabled doubles as a flag, so this cleanup runs once at the end of a
		// hide rather than every frame.
		if (background.renderer.enabled && !showing && showCtr == 0)
		{
			background.renderer.enabled = false;
			banner.renderer.enabled = false;
			activeIcon.renderer.enabled = false;
			textRenderer.ClearText();
		    textRenderer.gameObject.SetActive(false);
		}
	}
	
	public float GetVisibility()
	{
		if (showing)
		{
		 	// During a reveal t goes from 0 to 1 as showCtr falls, so showCtr 0.35 gives t 0.5;
		 	// during a hide t is showCtr / REVEAL_TIME and goes from 1 to 0.
		 	float t = (REVEAL_TIME - showCtr) / REVEAL_TIME;
			return MathFx.Berp(0,1,t);
		}
		else
		{
			float t = showCtr / REVEAL_TIME;
			return MathFx.Berp(0,1,t);
		}
	}
	
	public float GetVisibilityClamped()
	{
		return Mathf.Clamp(GetVisibility(),0,1);
	}
	
	private void ChangeIcon(PowerupIcon powerupIcon)
	{
		// The previous icon is hidden first so only one icon renders; Show enables the new one
		// afterwards.
		if (activeIcon != null)
		{
			activeIcon.renderer.enabled = false;
			activeIcon = null;
		}

		textRenderer.ClearText();
		textRenderer.transform.localScale = originalTextScale;

		// Crash, Fly and Magnet each get their own icon plus a label, while Standard falls to the
		// default case and shows the generic icon with no text.
		switch (powerupIcon)
		{
 			case PowerupIcon.Crash :
				activeIcon = iconCrash;
				
			 	textRenderer.RenderText(textRenderer.ThisRenderersText, "Crash", 36);
			break;
			
			case PowerupIcon.Fly :
				activeIcon = iconFly;
				
				textRenderer.RenderText(textRenderer.ThisRenderersText, "Flight", 36);

				
			break;
			
			case PowerupIcon.Magnet :
				activeIcon = iconMagnet;
				textRenderer.RenderText(textRenderer.ThisRenderersText, "Magnet", 36);

			break;
			
			default :
				activeIcon = icon;
			break;
		}

		this.powerupIcon = powerupIcon;
	}
}
