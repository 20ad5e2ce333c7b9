using UnityEngine;


namespace ALRITRA.Engine.Gfx
{
    public class PopupManager
    {

        // Different types of popups
        public enum Popup : byte
        {
            /// <summary>
            /// Member order sets the byte values, starting at 0 for BuyPremium, so reordering
            /// changes each popup's value and the default of CurrentPopup.
            /// </summary>
            BuyPremium,
            BuySoft,
            CharSelectHelp,
            UpgradeHelp,
            ScanHelp,
            Restart
        }

        // Reference to popup being displayed
        private Popup currentPopup;
        private GameObject[] popupScreens = null;

        // Singleton implementation
        private static PopupManager instance;


        /// <summary>
        /// Protected so outside code must go through Instance, while subclasses can still
        /// construct.
        /// </summary>
        protected PopupManager()
        {           
        }

        /// <summary>
        /// Entry point to access this class.
        /// Will create an instance of class and return the same instance on subsequent calls.
        /// </summary>
        public static PopupManager Instance
        {
            get
            {
                if (instance == null) instance = new PopupManager();
                return instance;
            }
        }

        public void InitPopups()
        {
                        
        }


        public void EnablePopup(Popup nextPopup)
        {        
            
        }


        public void DisablePopups()
        {



        }


        /// <summary>
        /// Returns enum type of currently displayed popup message.
        /// </summary>
        public Popup CurrentPopup
        {
            // Holds BuyPremium, the zero default, until a popup is assigned.
            get { return currentPopup; }
        }


    }
}
