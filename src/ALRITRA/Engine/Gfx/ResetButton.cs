/*
 * Cancels a pending stat selection. A roll click shows the button and remembers the clicked roll.
 * Releasing it returns the stat image to the character, rolls that roll back to its saved level,
 * raises this class's OnResetApplyPress so that the apply button hides itself, and hides this
 * button and the price label. It also hides when ApplyButton raises its own event.
 */
using UnityEngine;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;

namespace ALRITRA.Engine.Gfx
{
	public class ResetButton : Button
	{
		private DragStatRoll rollToReset;

        public TextRenderer text;
        public MovePrice movePrice;
        public StatImage sImage;

		public delegate void ResetApplyPress();
        public static event ResetApplyPress OnResetApplyPress;
		public virtual void ResetApplyWasPressed() 
		{
			if(OnResetApplyPress != null) { OnResetApplyPress(); }
		}


		private void OnEnable()
		{
			DragStatRoll.RollClickEvent += ObtainResetValues;
			ApplyButton.OnResetApplyPress += ApplyPressed;
            text.gameObject.SetActive(false);
		}
		private void OnDisable()
		{
			DragStatRoll.RollClickEvent -= ObtainResetValues;
			ApplyButton.OnResetApplyPress -= ApplyPressed;
			renderer.enabled = collider.enabled = false;
		}

		private void OnMouseDown()
		{
			base.OnMouseDown();
			Texture2D tex = (Texture2D)Resources.Load("Textures/UI/Results/Small_Select_Off");
			renderer.material.SetTexture("_MainTex", tex);
			tex = null;
		}
		private void OnMouseUp()
		{
            sImage.BackToCharacter();
			Texture2D tex = (Texture2D)Resources.Load("Textures/UI/Results/Small_Select_On");
			renderer.material.SetTexture("_MainTex", tex);
			tex = null;

			// The remembered roll is cleared after use, so a second press rolls nothing back.
			if(rollToReset != null) { rollToReset.ResetRoll(); }
			rollToReset = null;
			// ApplyButton.ResetPress listens here and hides the apply button, its text and the
			// price label.
			OnResetApplyPress();
			ApplyPressed();
		}

		private void ObtainResetValues(DragStatRoll roll, StatIDs id)
		{
			if(TempStatBooster.Instance.IsBoosting) { return; }

			renderer.enabled = collider.enabled = true;
			rollToReset = roll;
            text.gameObject.SetActive(true);
		}

		private void ApplyPressed() 
		{
			renderer.enabled = collider.enabled = false;
            text.gameObject.SetActive(false);
            movePrice.ShutoffObject();
		}

	}
}
