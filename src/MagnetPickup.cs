/*
 * Collecting a magnet pickup runs the base glitter and sound, starts the magnet powerup, adds a
 * collection burst at z offset -1 and counts it in the session stats.
 */
using UnityEngine;
using ALRITRA.Engine.Audio;

[System.Serializable]
public class MagnetPickup : Pickup {

	public override void OnSpawned() {
		base.OnSpawned(); 
	}

	protected override void OnCollected() {
		base.OnCollected();
		MagnetPowerup.Instance.ActivatePowerup();

		Vector3 particleOffset = transform.position + new Vector3(0, 0, -1);
		SpawnEngine.Instance.MainParticleEngine.AddPowerupCollection(particleOffset);

	    SpawnManager.Instance.MainSessionStats.IncMagnetPowerupCollectedCount();
	}
}
