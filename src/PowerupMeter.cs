/*
 * Horizontal meter with an icon that other code fills, shows and hides. Init caches the parts by
 * child order, resets the meter to full and hides it; SetMeterAmount scales the fill from the
 * values stored at Init.
 */
using UnityEngine;

public class PowerupMeter : MonoBehaviour 
{
	private bool initialized = false;
	private GameObject icon;
	private GameObject meterBase;
	private GameObject meterFill;
	
	private Vector3 meterFillOriginalScale;
	private Vector3 meterFillOriginalPos;
	
	public void Init()
	{
		if (!initialized)
		{
			initialized = true;
			icon 			= transform.GetChild(0).gameObject;
			meterBase 		= transform.GetChild(1).gameObject;
			meterFill 		= meterBase.transform.GetChild(0).gameObject;
			
			// Store start values for maths later.
			meterFillOriginalScale = meterFill.transform.localScale;
			meterFillOriginalPos = meterFill.transform.localPosition;
			SetMeterAmount(1);
			
			Hide();
		}
	}
	
	public void ResetPlayer()
	{
		SetMeterAmount(1);
		Hide();
	}
	
	public void SetMeterAmount(float amount)
	{
		Vector3 scale = meterFillOriginalScale;
		scale.x *= amount;
		meterFill.transform.localScale = scale;
		
		Vector3 pos = meterFillOriginalPos;
		// Shifting left by half the lost width keeps the left edge fixed for a centred mesh: with
		// scale x 2 and amount 0.5, the fill shrinks to 1 and moves 0.5 to the left.
		pos.x -= meterFillOriginalScale.x * (1 - amount) / 2;
		meterFill.transform.localPosition = pos;
	}
	
	public void SetIconMaterial(Material material)
	{
		icon.renderer.material = material;
	}
	
	public void Show()
	{
		icon.renderer.enabled 		= true;
		meterBase.renderer.enabled 	= true;
		meterFill.renderer.enabled 	= true;
	}
	
	public void Hide()
	{
		icon.renderer.enabled 	= false;
		meterBase.renderer.enabled 	= false;
		meterFill.renderer.enabled	= false;
	}
}
