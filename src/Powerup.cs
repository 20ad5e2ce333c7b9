/*
 * Abstract base for powerups: subclasses supply init, activation and deactivation, while the base
 * stores the duration given to SetPowerupDuration.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
public abstract class Powerup : MonoBehaviour
{
    public abstract void InitPowerup();
    public abstract void ActivatePowerup();
    public abstract void DeactivatePowerup();

    protected float powerupDuration;
    protected float durationCounter; 

    public virtual void SetPowerupDuration(float duration)
    {
        powerupDuration = duration;
    }
}
