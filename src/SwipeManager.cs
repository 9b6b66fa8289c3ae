/*
 * Turns a mouse press and drag into at most one swipe direction per press, kept in the static
 * swipeDirection so every instance and caller sees the same value. Update runs DetectSwipe each
 * frame. A found direction lasts for that frame and returns to None on the next held frame or on
 * release.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour {

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    /// <summary>
    /// Static, so it is shared by all instances and readable without one.
    /// </summary>
    public static SwipeState swipeDirection;

    private bool canSwipe;

    public float minSwipeLength = 50f;//theo pixel

    public SwipeState swipeDirection2
    {
        get
        {
            return swipeDirection;
        }
    }


    // Update is called once per frame
    void Update () {
        DetectSwipe();
    }

    public void DetectSwipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            canSwipe = true;
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        else if (Input.GetMouseButton(0))
        {
            if (swipeDirection == SwipeState.None && canSwipe)
            {

                secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                // The drag is measured from the press point in screen pixels, not from frame to
                // frame.
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                if (currentSwipe.magnitude< minSwipeLength)
                {
                    swipeDirection = SwipeState.None;
                    return;
                }

                currentSwipe.Normalize();

                // After normalizing, the other axis must stay under 0.5, about 30 degrees either
                // side of the axis; a diagonal such as (0.7, 0.7) matches nothing and leaves
                // canSwipe set, so further dragging can still count.
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipeDirection = SwipeState.Up;
                    canSwipe = false;
                }

                else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipeDirection = SwipeState.Down;
                    canSwipe = false;
                }

                else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    swipeDirection = SwipeState.Left;
                    canSwipe = false;
                }

                else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    swipeDirection = SwipeState.Right;
                    canSwipe = false;
                }

            }

            else
            {
                // Once a direction was found, the next held frame clears it and blocks further
                // swipes until release.
                canSwipe = false;
                swipeDirection = SwipeState.None;
            }
        }

        else
        {
            canSwipe = true;
            swipeDirection = SwipeState.None;
        }
    }

}
