/*
 * Drives the UI camera's orthographic zoom into and out of the truck, and decides which screen
 * appears when the zoom-in ends. ZoomIntoTruck and ZoomOutFromTruck only set flags; FixedUpdate
 * then steps orthographicSize by zoomSpeed each physics tick until a limit is reached. Finishing
 * the zoom-in swaps the truck model for the side and splat objects, starts a splat scale-up over
 * SPLAT_REVEAL_TIME seconds (advanced in Update), and picks the Pause, bonus, Results or Main
 * screen. Finishing the zoom-out moves the truck off and, if QueueTutorial was called, shows the
 * tutorial's start panels once.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class TruckCameraZoom : MonoBehaviour
    {
        /// <summary>
        /// Seconds the splat takes to grow from the start of the reveal to its stored original
        /// scale.
        /// </summary>
        public const float SPLAT_REVEAL_TIME = 0.2f; 

        public GameObject truckSide;
        public GameObject truckSplat;
        public GameObject truckItself;

        public float zoomSpeed;
        bool zoomIn = false;
        private bool zoomOut = false;

        bool queueTutorial = false;

        private Vector3 truckSplatOriginalScale;
        private float splatRevealCtr;

        /// <summary>
        /// Found by name in Start; the zoom methods use it without a null check, so a camera named
        /// exactly "UI Camera" must exist before any zoom runs.
        /// </summary>
        private Camera UICam = null;

        void Start()
        {
            // If several cameras share the name, the last one in allCameras is kept.
            for (int i = 0; i < Camera.allCameras.Length; i++)
            {
                if (Camera.allCameras[i].name.Equals("UI Camera"))
                {
                    UICam = Camera.allCameras[i];
                }
            }
            // The reveal multiplies this stored scale, so it must be captured before any reveal
            // changes localScale.
            truckSplatOriginalScale = truckSplat.transform.localScale;
            splatRevealCtr = 0.0f;
        }

        public float ZoomSpeed
        {
            get { return zoomSpeed; }
            set { zoomSpeed = value; }
        }

        public void ZoomIntoTruck()
        {
            zoomIn = true;
        }

        public void ZoomOutFromTruck()
        {
            truckSide.SetActive(false);
            truckSplat.SetActive(false);
            truckItself.SetActive(true);

            // Zoom-out starts from a very small size and grows back to 1.3, the same size
            // CompleteZoomIn restores.
            UICam.orthographicSize = 0.05f;
            zoomOut = true;
        }

        void FixedUpdate()
        {
            if (!zoomIn && !zoomOut)
            {
                return;
            }
            ZoomIn();
            ZoomOut();
        }

        private void ZoomIn()
        {
            if (zoomIn)
            {
                if (UICam.orthographicSize > 0.01f)
                {
                    // The size can step past 0.01: with zoomSpeed 0.02 and size 0.025 the next
                    // tick gives 0.005, and the tick after that completes the zoom.
                    UICam.orthographicSize -= zoomSpeed;
                }
                else
                {
                    CompleteZoomIn();
                }
            }
        }

        private void CompleteZoomIn()
        {
            // Jumps straight back to the normal size instead of animating, since the side view now
            // fills the screen.
            UICam.orthographicSize = 1.3f;

            Vector3 screenCoord = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, 0f));
            // Keeps the x at the centre of the main camera's view, but places the side view just
            // above this object's y and at its own depth.
            screenCoord.Set(screenCoord.x, transform.position.y + 0.025f, truckSide.transform.position.z);
            truckSide.transform.position = screenCoord;

            Vector3 splatScreenCoord = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, -0.1f));
            splatScreenCoord.Set(splatScreenCoord.x, transform.position.y + 0.025f, truckSplat.transform.position.z);
            truckSplat.transform.position = splatScreenCoord;

            truckSide.SetActive(true);
            truckSplat.SetActive(true);
            truckItself.SetActive(false);

            // Cleared before the screen switch so later FixedUpdate ticks stop shrinking the
            // camera.
            zoomIn = false;
            
            BeginTruckSplatReveal();

            // The screen is chosen after the truck switch. Pause takes priority over results and the
            // bonus game.
            DetermineScreenToShow();
        }

        private void DetermineScreenToShow()
        {
            if (PlayerActions.Instance.PausedGame)
            {
                ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.Pause);
                ScreenManager.Instance.ChangeTopCurrencyBar(false); // hide top currency bar for pause screen
            }
            else if (PlayerActions.Instance.IsDeadAndFinishedAnimation)
            {
                // A run that ends with unspent bonus coins shows the bonus game in place of Results.
                if (Coin.GetUnspentBonusCoinsCount() > 0)
                {
                    ScreenManager.Instance.ShowBonusGame();
                }
                else
                {
                    ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.Results);
                }
            }
            else
            {
                ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.Main);
            }
        }

        public void ZoomOut()
        {
            if (zoomOut)
            {
                // Like zoom-in, the last step can pass 1.3, so the else branch clamps the size to
                // exactly 1.3.
                if (UICam.orthographicSize < 1.3f)
                {
                    UICam.orthographicSize += zoomSpeed;
                }
                else
                {
                    UICam.orthographicSize = 1.3f;
                    zoomOut = false;
                    ScreenManager.Instance.TruckMoveOff();
                    // The tutorial waits until the camera is back at full size and the truck has
                    // been told to move off; the flag is cleared so it shows only once.
                    if (queueTutorial)
                    {
                        queueTutorial = false;
                        Tutorial tutorial = SpawnEngine.Instance.GetTutorial();
                        tutorial.LoadStartPanels();
                        tutorial.Show();
                    }
                }
            }
        }

        public void QueueTutorial()
        {
            queueTutorial = true;
        }

        public void BeginTruckSplatReveal()
        {
            // Counter runs from SPLAT_REVEAL_TIME down to 0; the immediate update applies t = 0 at
            // once, so the splat does not flash at its previous scale.
            splatRevealCtr = SPLAT_REVEAL_TIME;
            UpdateTruckSplatReveal();
        }

        public void Update()
        {
            ProcessTruckSplatReveal();
        }

        private void ProcessTruckSplatReveal()
        {
            if (splatRevealCtr <= 0.0f)
            {
                return;
            }

            // With 0.2 s and 0.05 s frames, t goes 0.25, 0.5, 0.75, 1; clamping to 0 makes the
            // last frame land exactly on t = 1 and stops further updates.
            splatRevealCtr -= Time.deltaTime;

            if (splatRevealCtr < 0.0f)
            {
                splatRevealCtr = 0.0f;
            }

            UpdateTruckSplatReveal();
        }

        private void UpdateTruckSplatReveal()
        {
            float t = GetTruckSplatRevealT();
            truckSplat.transform.localScale = truckSplatOriginalScale * MathFx.Berp(0.0f, 1f, t);
        }

        public float GetTruckSplatRevealT()
        {
            // Normalised progress, 0 with a full counter and 1 at zero; e.g. counter 0.05 gives
            // (0.2 - 0.05) / 0.2 = 0.75.
            return (SPLAT_REVEAL_TIME - splatRevealCtr) / SPLAT_REVEAL_TIME;
        }
    }
}
