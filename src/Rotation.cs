/*
 * Rotates the object about its local z axis between origZ and RotationAngle, in degrees, over
 * transitionDuration: enter goes toward RotationAngle and exit comes back. Nothing here starts it;
 * a caller must call BeginEnterTransition or BeginExitTransition.
 */
using UnityEngine;

public class Rotation : TransitionTwo
{
    public float RotationAngle;
    protected float origZ;
    float theta;

    public void SetRotationAngle(float angle)
    {
        RotationAngle = angle;
    }

    protected override void EnterTransition()
    {
        theta = MathFx.Lerp(origZ, RotationAngle, (transitionDuration - transitionCounter) / transitionDuration);
        // AngleAxis sets the whole local rotation, so any x or y tilt is replaced.
        transform.localRotation = Quaternion.AngleAxis(theta, Vector3.forward);
    }

    protected override void ExitTransition()
    {
        theta = MathFx.Lerp(RotationAngle, origZ, (transitionDuration - transitionCounter) / transitionDuration);
        transform.localRotation = Quaternion.AngleAxis(theta, Vector3.forward);
    }

    // Update is called once per frame
    void Update()
    {
        if (hasStartedEnterTransition)
        {
            EnterTransitionUpdate();
        }
        if (hasStartedExitTransition)
        {
            ExitTransitionUpdate();
        }
    }
}
