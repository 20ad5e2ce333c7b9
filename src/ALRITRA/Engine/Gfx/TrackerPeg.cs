/*
 * Button that runs the base press handling and then reports its pegIndex to the player's distance
 * tracker.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class TrackerPeg : Button
    {
        public int pegIndex;

        private void OnMouseDown()
        {
            base.OnMouseDown();
            PlayerActions.Instance.DistanceTracker.PegPressed(pegIndex);
        }
    } // TrackerPeg
} // ALRITRA.Engine.Gfx
