/*
 * On collection, switches on the crush powerup, spawns a collection effect offset by −1 on z, and
 * counts the pickup in the session stats.
 */
using UnityEngine;
using System;
using ALRITRA.Engine;

[Serializable]
public class CrushPickup : Pickup
{
  public override void OnSpawned()
  {
    base.OnSpawned();
  }

  protected override void OnCollected()
  {
    base.OnCollected();

    CrushPowerup.Instance.ActivatePowerup();

    Vector3 position = transform.position + new Vector3(0, 0, -1);
    SpawnEngine.Instance.MainParticleEngine.AddPowerupCollection(position);

    SpawnManager.Instance.MainSessionStats.IncCrushPowerupCollectedCount();
  }
}
