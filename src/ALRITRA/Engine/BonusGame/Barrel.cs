using UnityEngine;

namespace ALRITRA.Engine.BonusGame
{
		/// <summary>
		/// Prize barrel whose award value is shown on its first child that has a TextRenderer.
		/// </summary>
		public class Barrel : MonoBehaviour
		{
				//The amount of coins this barrel is worth
				public int award = 0;
				//*******************************************************************
				//GetAward: Simple accessor for Coins
				//*******************************************************************

				public int GetAward()
				{
						return award;
				}
				//*******************************************************************
				//NewGame    :    
				//*******************************************************************

				public void NewGame()
				{
						for (int i = 0; i < transform.childCount; ++i)
						{
								// Quick lookup of first occurrence, sorry, just mixing something quick for the test
								Engine.Gfx.TextRenderer textRenderer = transform.GetChild(i).GetComponent<Engine.Gfx.TextRenderer>();
								if (textRenderer != null)
								{
										// This is a random string that's just MiscPrize
										// Initial rendering of text to get Text Mesh setup
										textRenderer.ClearText();
										// Only the first TextRenderer child is updated; the break
										// leaves any later ones alone.
										textRenderer.RenderText(Localization.StringNames.MISCPRIZE, string.Empty + award, 36);
										break;
								}
						}
				}
		}
}
