/*
 * Redraws its TextRenderer every frame with the collected amount, prefixed by three spaces. The
 * amount comes from Coin while isInGame is true, otherwise from SpawnManager.
 */
using UnityEngine;
using ALRITRA.Engine;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Gfx
{
	public class ScoreDisplay : MonoBehaviour
	{
		TextRenderer thisRenderer;
		Vector3 startPos;
		public bool isInGame = true;
		
		void Start()
		{
			AdBinding.destroyAdBanner();
			
			thisRenderer = GetComponent<TextRenderer>();
		}

		void Update ()
		{
			int score = 0;
			
			if(isInGame)
			{
				score = Coin.getTempCollectAmount();
			}
			else
			{
				score = SpawnManager.tempCollAmt;			
			}
			
			
			// Clearing first resets the quad pen, so each frame reuses the same quads instead of
			// appending.
			thisRenderer.ClearText();
			thisRenderer.RenderText( thisRenderer.ThisRenderersText, "   " + score );
		}
	}
}
