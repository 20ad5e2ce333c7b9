/*
 * Animates a bar that grows from empty to the fraction GUIConstants gives for a stat level, or
 * shrinks back to a lower one. StartMoving and ResetToPreviousLocation only set a target and a
 * direction flag. Update then steps currentPercent each frame, and ChangeOffset applies it to
 * scale, position and texture cropping. Init must run before any movement, since it records the
 * full width and the starting x.
 */
using UnityEngine;
using ALRITRA.Engine.Player;

public class HideRollBusiness : MonoBehaviour
{
	float rolloutValue = 0;
	float aspectWidth = 0;
	float originalX = 0;
	bool isInit = false;

	byte nextLevel=0;
	byte currentLevel=0;
	float percentToMoveTo=0f;
	float percentToRevertTo=0f;
	float currentPercent=0f;
	
	bool upgradeMovement=false;
	bool resetMovement=false;

	void OnDisable()
	{
		// Before Init the width is still 0, and there is nothing to roll back.
		if(isInit)
		{
			ChangeOffset(0f);
		}
		
		nextLevel = 0;
		currentLevel = 0;
		percentToMoveTo = 0f;
		percentToRevertTo = 0f;
		currentPercent = 0f;
		upgradeMovement = false;
		resetMovement = false;
	}

	public void Init(byte currentLevel)
	{
		if(isInit == false)
		{
			// The full width is the y scale at the first Init, and ChangeOffset divides by it;
			// later Inits keep these first values.
			aspectWidth = transform.localScale.y;
			originalX = transform.localPosition.x;
			isInit = true;
		}

		this.currentLevel = currentLevel;
		StartMoving(currentLevel);
	}
	void ChangeOffset(float rollX)
	{
		rolloutValue = rollX / aspectWidth;

		if (rolloutValue < 1)
		{
			// Below full width the texture is cropped to the same fraction: at 0.25 the scale is
			// (1, 0.25) and the offset is (0, 0.75).
			renderer.material.SetTextureScale("_MainTex", new Vector2(1, rolloutValue));
			renderer.material.SetTextureOffset("_MainTex", new Vector2(0, 1-rolloutValue));
			transform.localScale = new Vector3(transform.localScale.x, rolloutValue, transform.localScale.z);
			// x shifts by half the missing width: with aspectWidth 2 and a fraction of 0.5, x is
			// originalX - 0.5, and it reaches originalX at fraction 1.
			transform.localPosition = new Vector3( ((1 - rolloutValue) * (-aspectWidth/2)) + originalX, transform.localPosition.y, transform.localPosition.z);
		}
		else
		{
			transform.localScale = new Vector3(transform.localScale.x, rolloutValue, transform.localScale.z);
			transform.localPosition = new Vector3(((1 - rolloutValue) * (-aspectWidth / 2)) + originalX, transform.localPosition.y, transform.localPosition.z);
		}
		currentPercent = rolloutValue;
	}

	public void StartMoving(byte nextLevel)
	{
		this.nextLevel = nextLevel;
		upgradeMovement = true;
		resetMovement = false;

		// A level outside 1 to 3 keeps the previous target.
		switch (this.nextLevel) { 
			case 1: percentToMoveTo = GUIConstants.X_StatLvl1;break;
			case 2: percentToMoveTo = GUIConstants.X_StatLvl2; break;
			case 3: percentToMoveTo = GUIConstants.X_StatLvl3; break;
		}
	}
	public void ResetToPreviousLocation(byte currentLevel)
	{
		this.currentLevel = currentLevel;
		upgradeMovement = false;

		// For a saved level of 3 or any other value no target is set, and resetMovement keeps its
		// old state.
		switch (this.currentLevel)
		{
			case 0: percentToRevertTo = 0; resetMovement = true; break;
			case 1: percentToRevertTo = GUIConstants.X_StatLvl1; resetMovement = true; break;
			case 2: percentToRevertTo = GUIConstants.X_StatLvl2; resetMovement = true; break;
		}
	}

	void MoveRollForward()
	{
		if (currentPercent <= percentToMoveTo)
		{
			// Each frame adds half of deltaTime, so going from 0 to 1 takes about two seconds; a
			// step can pass the target by up to one frame's amount before the check stops it.
			currentPercent += Time.deltaTime / 2;
			// ChangeOffset takes a width and keeps the fraction of it in currentPercent.
			ChangeOffset(currentPercent * aspectWidth);
		}
	}
	void MoveRollBackward()
	{
		if (currentPercent >= percentToRevertTo)
		{
			currentPercent -= Time.deltaTime / 2;
			ChangeOffset(currentPercent * aspectWidth);
		}
	}

	void Update()
	{
		// Both flags stay set after the target is reached; the checks inside each move simply stop
		// changing anything.
		if (upgradeMovement)
		{
			MoveRollForward();
		}
		if (resetMovement)
		{
			MoveRollBackward();
		}
	}
}
