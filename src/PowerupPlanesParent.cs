using UnityEngine;
using ALRITRA.Engine.Animation;
using ALRITRA.Engine.Player;
public class PowerupPlanesParent : MonoBehaviour
{
	

	// Use this for initialization
	public void InitAnimations ()
	{
		// Children are searched in depth, and ones with no PowerupAnimations are skipped without
		// error.
		for (int i = 0; i < transform.childCount; i++)
		{
			PowerupAnimations pAnimations = transform.GetChild(i).GetComponentInChildren<PowerupAnimations>();

			if (pAnimations != null) // not all will have the aimation comp for some will be missing the collider
			{
			pAnimations.InitAnimation();
			}
		}
	}

	public void SwitchAnimations(PowerUpItem.PowerUpsIDs id)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			PowerupAnimations pAnimations = transform.GetChild(i).GetComponentInChildren<PowerupAnimations>();
			
			if (pAnimations != null) // not all will have the aimation comp for some will be missing the collider
			{
				pAnimations.SwitchAnimation(id);
			}
		}
	}
		
	public void StartAnimations()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			PowerupAnimations pAnimations = transform.GetChild(i).GetComponentInChildren<PowerupAnimations>();
			
			if (pAnimations != null) // not all will have the aimation comp for some will be missing the collider
			{
				pAnimations.PlayAnimation();
			}
		}
	}

    public void StopAnimations()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            PowerupAnimations pAnimations = transform.GetChild(i).GetComponentInChildren<PowerupAnimations>();

            if (pAnimations != null) // not all will have the aimation comp for some will be missing the collider
            {
                pAnimations.StopAnimation();
            }
        }
    }
}
