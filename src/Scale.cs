/*
 * Scales the object in x and y between its scale at Start and that scale times ScaleValue,
 * beginning the grow (enter) transition in Start. The z scale is set to 1 every frame.
 */
using UnityEngine;

public class Scale : TransitionTwo
{
    Vector3 originalScale;
    public float ScaleValue;

    // Use this for initialization
    void Start()
    {
        originalScale = transform.localScale;
        BeginEnterTransition();
    }

    protected override void EnterTransition()
    {
        // Enter uses MathFx.Lerp from the original size toward the scaled size; e.g. original 2
        // and ScaleValue 1.5 head toward 3.
        float newScaleX = MathFx.Lerp(originalScale.x, originalScale.x * ScaleValue, (transitionDuration - transitionCounter) / transitionDuration);
        float newScaleY = MathFx.Lerp(originalScale.y, originalScale.y * ScaleValue, (transitionDuration - transitionCounter) / transitionDuration);

        Vector3 newScale = new Vector3(newScaleX, newScaleY, 1.0f);
        transform.localScale = newScale;
    }

    protected override void ExitTransition()
    {
        // Exit goes back from the scaled size to the original, but with MathFx.Berp, so its curve
        // need not match the enter curve.
        float newScaleX = MathFx.Berp(originalScale.x * ScaleValue, originalScale.x, (transitionDuration - transitionCounter) / transitionDuration);
        float newScaleY = MathFx.Berp(originalScale.y * ScaleValue, originalScale.y, (transitionDuration - transitionCounter) / transitionDuration);

        Vector3 newScale = new Vector3(newScaleX, newScaleY, 1.0f);
        transform.localScale = newScale;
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
