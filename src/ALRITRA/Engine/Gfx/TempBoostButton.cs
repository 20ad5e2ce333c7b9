/*
 * Keeps a button hidden until a stat roll is clicked while TempStatBooster reports a boost in
 * progress. Releasing the button applies the temporary stats and hides the button and its text
 * again.
 */
using UnityEngine;
using ALRITRA.Engine.Gfx;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;

namespace ALRITRA.Engine.Gfx
{
	public class TempBoostButton : Button
	{
		public TextRenderer boostText;
		public MovePrice movePrice;
		void OnEnable()
		{
			// Subscribing on enable and unsubscribing on disable keeps the handler attached only
			// while this object is active.
			DragStatRoll.RollClickEvent += ObtainRollValues;
			boostText.gameObject.SetActive(false);
			movePrice.ShutoffObject();
		}

		void OnDisable()
		{
			DragStatRoll.RollClickEvent -= ObtainRollValues;
		}

		void OnMouseDown()
		{
			base.OnMouseDown();
			Texture2D tempTex = (Texture2D)Resources.Load("Textures/UI/Results/Small_Select_Off");
			renderer.material.SetTexture("_MainTex", tempTex);
		}
		void OnMouseUp()
		{
			Texture2D tempTex = (Texture2D)Resources.Load("Textures/UI/Results/Small_Select_On");
			renderer.material.SetTexture("_MainTex", tempTex);
			TempStatBooster.Instance.ApplyTempStats();
			// Turning off the collider as well stops the hidden button from getting further mouse
			// events.
			renderer.enabled = collider.enabled = false;
			boostText.gameObject.SetActive(false);
		}

		void ObtainRollValues(DragStatRoll roll, StatIDs id)
		{
			if (TempStatBooster.Instance.IsBoosting)
			{
				renderer.enabled = collider.enabled = true;
				boostText.gameObject.SetActive(true);
			}
		}
	}
}
