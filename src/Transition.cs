/*
 * Abstract base for speed-driven transitions. The Begin methods only raise a started flag, and may
 * replace transitionSpeed. Subclasses poll the flags, do their own stepping in DoEnterTransition
 * and DoExitTransition, and clear the flags when done.
 */
using UnityEngine;

public abstract class Transition : MonoBehaviour
{
    // positive speed for an entering transition
    public float transitionSpeed = 0.1f;

    protected bool hasStartedEnterTransition;
    protected bool hasStartedExitTransition;

    protected Renderer thisRenderer;

    public virtual void BeginEnterTransition()
    {
        // Only this overload caches the Renderer; the speed overload leaves thisRenderer as it
        // was.
        hasStartedEnterTransition = true;
        thisRenderer = GetComponent<Renderer>();
    }

    public virtual void BeginExitTransition()
    {
        hasStartedExitTransition = true;
    }

    public virtual void BeginEnterTransition(float transitionSpeed)
    {
        // The new speed stays for later transitions too, since nothing here restores it.
        this.transitionSpeed = transitionSpeed;

        hasStartedEnterTransition = true;
    }

    public virtual void BeginExitTransition(float transitionSpeed)
    {
        this.transitionSpeed = transitionSpeed;

        hasStartedExitTransition = true;
    }

    public bool HasStartedEnterTransition { get { return hasStartedEnterTransition; } }
    public bool HasStartedExitTransition { get { return hasStartedExitTransition; } }

    public abstract void DoEnterTransition();
    public abstract void DoExitTransition();
}
