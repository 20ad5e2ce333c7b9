/*
 * Fades the material's alpha between its starting alpha and AlphaValue using the TransitionTwo
 * countdown. The exit fade, from the original alpha to AlphaValue, starts as soon as Start runs.
 */
using UnityEngine;

public class Fade : TransitionTwo
{
    Color originalColor;
    public float AlphaValue;

    // Use this for initialization
    void Start()
    {
        originalColor = renderer.material.color;
        BeginExitTransition();
    }

    protected override void EnterTransition()
    {
        // Enter runs the reverse path, from AlphaValue back to the original alpha; progress rises
        // as the counter falls, e.g. duration 1 and counter 0.25 give 0.75.
        float newAlpha = MathFx.Lerp(AlphaValue, originalColor.a, (transitionDuration - transitionCounter) / transitionDuration);
        Color newColor = new Color(originalColor.r, originalColor.g, originalColor.b, newAlpha);
        renderer.material.SetColor("_Color", newColor);
    }

    protected override void ExitTransition()
    {
        float newAlpha = MathFx.Lerp(originalColor.a, AlphaValue, (transitionDuration - transitionCounter) / transitionDuration);
        Color newColor = new Color(originalColor.r, originalColor.g, originalColor.b, newAlpha);
        renderer.material.SetColor("_Color", newColor);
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
