/*
 * Slides a truck object from its starting position to a point 45% across the main camera's view,
 * and asks the child TruckCameraZoom to zoom in when it arrives; later it slides the truck back
 * and deactivates it. Movement runs in FixedUpdate with MoveTowards at transitionSpeed units per
 * tick. Entry runs three times faster when the game is paused or the player is dead and has
 * finished the death animation. Start textures the side and splat child planes by name.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class TruckTransition : Transition
    {
        private Vector3 midPosition;
        private Vector3 originPosition;
        private TruckCameraZoom truckCamZoom;

        private float fastTransitionSpeed;
        private float normalTransitionSpeed;


        // The inspector's speed, kept before any transition can change it.
        void Awake()
        {
            normalTransitionSpeed = transitionSpeed;
        }

        // Use this for initialization
        void Start()
        {
            // grab the TruckCameraZoom component from child object
            truckCamZoom = GetComponentInChildren<TruckCameraZoom>();
            originPosition = transform.position;
            // this is unity units, not pixel values
            midPosition = Camera.main.ViewportToWorldPoint(new Vector3(0.45f, 0, 0));
            // Only x comes from the viewport; y stays at the truck's height and z is set to the
            // truck background layer.
            midPosition.Set(midPosition.x, transform.position.y, GUIConstants.Z_TruckBG);

            // Derived from transitionSpeed as Start sees it; e.g. 0.1 gives 0.3 units per tick.
            fastTransitionSpeed = transitionSpeed * 3f;

            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name.Equals("TruckSidePlane"))
                {
                    transform.GetChild(i).renderer.material.SetTexture("_MainTex", (Texture2D)Resources.Load("Textures/Truck/Truck_Green"));
                }
                if (transform.GetChild(i).name.Equals("TruckSplatPlane"))
                {
                    transform.GetChild(i).renderer.material.SetTexture("_MainTex", (Texture2D)Resources.Load("Textures/Truck/Truck_Splat"));
                }
            }
        }

        public override void BeginEnterTransition()
        {
            gameObject.SetActive(true);
            // The faster speed is only used when the game is paused or the player is dead; other
            // transitions run at the normal speed.
            if (PlayerActions.Instance.PausedGame)
            {
                transitionSpeed = fastTransitionSpeed;
            }
            else if (PlayerActions.Instance.IsDeadAndFinishedAnimation)
            {
                transitionSpeed = fastTransitionSpeed;
            }
            else
            {
                transitionSpeed = normalTransitionSpeed;
            }

            base.BeginEnterTransition();
        }

        public override void DoEnterTransition()
        {
            // Equality is checked before moving, so arrival is noticed one tick after the move
            // lands; MoveTowards never overshoots, so the exact comparison is eventually met.
            if (transform.position.Equals(midPosition))
            {
                hasStartedEnterTransition = false;
                truckCamZoom.ZoomIntoTruck();
            }

            transform.position = Vector3.MoveTowards(transform.position, midPosition, transitionSpeed);
        }

        public void ZoomThenExit()
        {
            truckCamZoom.ZoomOutFromTruck();
        }

        public override void DoExitTransition()
        {
            if (transform.position.Equals(originPosition))
            {
                hasStartedExitTransition = false;
                // Deactivating also stops FixedUpdate, so the truck stays hidden until
                // BeginEnterTransition reactivates it.
                gameObject.SetActive(false);
            }

            transform.position = Vector3.MoveTowards(transform.position, originPosition, transitionSpeed);
        }

        public void QueueTutorial()
        {
            truckCamZoom.QueueTutorial();
        }

        void FixedUpdate()
        {
            if (hasStartedEnterTransition)
            {
                DoEnterTransition();
            }

            if (hasStartedExitTransition)
            {
                DoExitTransition();
            }
        }
    }
}
