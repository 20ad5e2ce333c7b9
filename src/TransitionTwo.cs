/*
 * Base for time-driven transitions. Begin loads transitionCounter with transitionDuration and
 * raises a flag. Each frame a subclass calls an update method, which counts down by deltaTime and
 * runs the subclass step while the counter is positive. At zero it clears the flag and raises the
 * matching end event. Enter and exit share one counter.
 */
using UnityEngine;

public class TransitionTwo : MonoBehaviour
{
    public delegate void FireEnterTransitionEnd();
    public event FireEnterTransitionEnd EnterTransitionEndEvent;

    public delegate void FireExitTransitionEnd();
    public event FireExitTransitionEnd ExitTransitionEndEvent;

    public float transitionDuration;

    protected float transitionCounter;

    protected bool hasStartedEnterTransition;
    protected bool hasStartedExitTransition;

    public float TransitionDuration { get { return transitionDuration; } set { transitionDuration = value; } }

    public virtual void OnEnterTransitionEnd()
    {
        if (EnterTransitionEndEvent != null) 
        {
            EnterTransitionEndEvent();
        }
    }

    public virtual void OnExitTransitionEnd()
    {
        if (ExitTransitionEndEvent != null) 
        {
            ExitTransitionEndEvent();
        }
    }

    public virtual void BeginEnterTransition() 
    {
        hasStartedEnterTransition = true;
        transitionCounter = transitionDuration;
    }

    public virtual void BeginExitTransition() 
    {
        hasStartedExitTransition = true;
        transitionCounter = transitionDuration;
    }

    protected void EnterTransitionUpdate() 
    {
        transitionCounter -= Time.deltaTime;

        // The frame that crosses zero raises only the end event and skips the subclass step, so
        // the last applied state comes from the previous frame, such as progress 0.9 with duration
        // 1 and 0.1 s frames.
        if (transitionCounter <= 0)
        {
            transitionCounter = transitionDuration;
            hasStartedEnterTransition = false;

            OnEnterTransitionEnd();
        }
        else
        {
            EnterTransition();
        }
    }

    protected void ExitTransitionUpdate()
    {
        transitionCounter -= Time.deltaTime;

        if (transitionCounter <= 0)
        {
            transitionCounter = transitionDuration;
            hasStartedExitTransition = false;

            OnExitTransitionEnd();
        }
        else
        {
            ExitTransition();
        }
    }

    protected virtual void EnterTransition()
    {
        // virtual
    }

    protected virtual void ExitTransition()
    {
        // virtual
    }
}
