/*
 * On collection it starts the flight power-up through its static instance. It also spawns
 * collection particles shifted -1 on z from the pickup and counts the collection in session stats.
 */
using System;
using UnityEngine;

/// <summary>
/// Pickup for the flight powerup
/// </summary>
[System.Serializable]
public class FlightPickup : Pickup
{	
	// ----------------
	// Component override
	// ----------------
	
	public override void OnSpawned()
	{
		base.OnSpawned();
	}
	
	protected override void OnCollected()
	{
		base.OnCollected();
		
		FlightPowerup.Instance.ActivatePowerup();
		
		Vector3 powerupPos = transform.position + new Vector3(0, 0, -1);
		SpawnEngine.Instance.MainParticleEngine.AddPowerupCollection(powerupPos);
		
		SpawnManager.Instance.MainSessionStats.IncFlightPowerupCollectedCount();
	}
}
