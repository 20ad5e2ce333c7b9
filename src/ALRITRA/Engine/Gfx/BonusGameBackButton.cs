/*
 * Pressing this leaves the bonus game through BonusGameUI.ExitBonusGame.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class BonusGameBackButton : Button
    {
        private void OnMouseDown()
        {
            BonusGameUI.ExitBonusGame();
        }
    }
}
