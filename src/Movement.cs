/*
 * Moves the object in x and y between startPosition and endPosition with MathFx.Berp over
 * transitionDuration, starting the forward move in Start; z keeps its current value. The setters
 * can change the endpoints at any time, and the next frame uses the new values.
 */
using UnityEngine;

public class Movement : TransitionTwo
{
    public Vector3 startPosition;
    public Vector3 endPosition;

    // Use this for initialization
    void Start()
    {
        BeginEnterTransition();       
    }

    public void SetStartPosition(Vector3 newPos)
    {
        startPosition = newPos;
    }

    public void SetEndPosition(Vector3 newPos)
    {
        endPosition = newPos;
    }

    protected override void EnterTransition()
    {
        // Progress (duration - counter) / duration rises toward 1 as the counter falls; e.g.
        // duration 0.5 and counter 0.1 give 0.8.
        float newX = MathFx.Berp(startPosition.x, endPosition.x, (transitionDuration - transitionCounter) / transitionDuration);
        float newY = MathFx.Berp(startPosition.y, endPosition.y, (transitionDuration - transitionCounter) / transitionDuration);
        Vector3 updatePos = new Vector3(newX, newY, transform.position.z);
        transform.position = updatePos;
    }

    protected override void ExitTransition()
    {
        float newX;
        float newY;

        // Exit swaps the endpoints, so the object returns from endPosition toward startPosition.
        newX = MathFx.Berp(endPosition.x, startPosition.x, (transitionDuration - transitionCounter) / transitionDuration);
        newY = MathFx.Berp(endPosition.y, startPosition.y, (transitionDuration - transitionCounter) / transitionDuration);

        Vector3 updatePos = new Vector3(newX, newY, transform.position.z);
        transform.position = updatePos;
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
