/*
 * Opens the BuySoftCoins screen when isSoft is set in the inspector.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class BuyCoins : MonoBehaviour
    {
        public bool isSoft;
    
        void OnMouseDown()
        {
            if (this.isSoft)
            {
                ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.BuySoftCoins);
            }
            else
            {
                // Any button without isSoft goes to the BuyPooeyCoins screen.
                ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.BuyPooeyCoins);
            }
        }
    }
}
