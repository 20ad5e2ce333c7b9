/*
 * On Start, calls InitPowerup on the Powerup component of each direct child, so every child needs
 * one.
 */
using UnityEngine;

[System.Serializable]
public class PowerupManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		InitPowerupManager();
	}

	// Private Functions
	private void InitPowerupManager()
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			Powerup powerup = transform.GetChild(i).GetComponent<Powerup>();

			powerup.InitPowerup();
		}
	}
}
