/*
 * Makes an object bob in place by nudging its local position 0.001 units per physics tick, within
 * 0.01 either side of where it started, separately on y and x. Each axis keeps a direction flag.
 * Of each pair of move methods, only the one matching the flag acts, and it flips the flag when
 * its bound is reached, so the motion ping-pongs between the bounds. The x flag starts false, so x
 * first moves down toward lowerThreshX, while y starts moving up.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class TruckGoobitMove : MonoBehaviour
    {
        private float upperThreshY;
        private float lowerThreshY;

        private float upperThreshX;
        private float lowerThreshX;
        private bool movingUp;
        private bool movingLeft;

        void Start()
        {
            movingUp = true;
            // Bounds are fixed from the starting position, so the bob stays centred there, however
            // many fixed steps are taken.
            upperThreshY = transform.localPosition.y + 0.01f;
            lowerThreshY = transform.localPosition.y - 0.01f;

            lowerThreshX = transform.localPosition.x - 0.01f;
            upperThreshX = transform.localPosition.x + 0.01f;
        }

        /// <summary>
        /// Steps are not scaled by time, so speed follows the fixed timestep: at 50 ticks a second,
        /// a full 0.02 sweep takes 20 ticks, or 0.4 s.
        /// </summary>
        void FixedUpdate()
        {
            MoveUp();
            MoveDown();

            MoveLeft();
            MoveRight();
        }

        private void MoveUp()
        {
            if (movingUp)
            {
                if (transform.localPosition.y < upperThreshY)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.001f, transform.localPosition.z);
                }
                else
                {
                    movingUp = false;
                }
            }
        }

        private void MoveDown()
        {
            if (!movingUp)
            {
                if (transform.localPosition.y > lowerThreshY)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 0.001f, transform.localPosition.z);
                }
                else
                {
                    movingUp = true;
                }
            }
        }

        private void MoveLeft()
        {
            if (movingLeft)
            {
                // While movingLeft is true, x increases toward upperThreshX, and the flag flips
                // once it is reached.
                if (transform.localPosition.x < upperThreshX)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x + 0.001f, transform.localPosition.y, transform.localPosition.z);
                }
                else
                {
                    movingLeft = false;
                }
            }
        }

        private void MoveRight()
        {
            if (!movingLeft)
            {
                if (transform.localPosition.x > lowerThreshX)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x - 0.001f, transform.localPosition.y, transform.localPosition.z);
                }
                else
                {
                    movingLeft = true;
                }
            }
        }
    }
}
