/*
 * Reads the first touch and classifies it when the finger lifts. A long, steep upward move is a
 * swipe up, another long move is a left or right swipe, and a short touch is a tap on the left or
 * right half of the screen. Horizontal swipes and taps count only in touch mode, while swipe up
 * works in every mode. Results are flags cleared in LateUpdate, so each gesture is visible for one
 * frame.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private Vector2 touchStartPos;
    private Vector3 touchEndPos;
    private Touch currentTouch;  
    private bool swippedUp;
    private bool tappedLeft, tappedRight;
    private bool swippedRight;
    private bool swippedLeft;
    private bool handlingGesture;

    private float minSwipeDist = 20f;
    private float minRatio = 2.5f;
    private string gestureError = string.Empty;
    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0 && !handlingGesture)
        {
            try
            {
                OnGesture();
            }
            catch (System.Exception ex)
            {
                // An exception during classification is kept in gestureError rather than thrown
                // out of Update.
                gestureError = ex.Message;
            }

        }
    }

    void LateUpdate()
    {
        ResetGestures();
    }

    void OnGesture()
    {
        currentTouch = Input.GetTouch(0);
        handlingGesture = true;

        if (currentTouch.phase == TouchPhase.Began)
        {
            touchStartPos = currentTouch.position;
        }

        if (currentTouch.phase != TouchPhase.Ended)
        {
            // The end point is tracked on every phase except Ended, so it is the last position
            // seen before the lift.
            touchEndPos = currentTouch.position;
        }

        if (currentTouch.phase == TouchPhase.Ended)
        {
            float differenceY = touchEndPos.y - touchStartPos.y;
            float differenceX = Mathf.Abs(touchEndPos.x - touchStartPos.x);
            float distance = Vector2.Distance(touchStartPos, touchEndPos);

            if (distance > minSwipeDist)
            {
                // Steepness test: start (100,100) and end (130,400) give 300 / 30 = 10 > 2.5, a
                // swipe up; a downward move has a negative ratio and falls to the sideways branch.
                if (differenceY / differenceX > minRatio)
                {
                    swippedUp = true;
                }
                else if(EnabledTouch())
                {
                    if (touchEndPos.x > touchStartPos.x)
                    {
                        swippedRight = true;
                    }
                    else
                    {
                        swippedLeft = true;
                    }
                }
            }
            else if(EnabledTouch())
            {
                if (touchStartPos.x < Screen.width / 2)
                {
                    tappedLeft = true;
                }
                else
                {
                    tappedRight = true;
                }
            }
        }

        handlingGesture = false;
    }

    protected void ResetGestures()
    {
        tappedRight = false;
        tappedLeft = false;
        swippedLeft = false;
        swippedRight = false;
        swippedUp = false;
    }

    public bool SwippedUp()
    {
        return swippedUp;
    }

    public bool SwippedLeft()
    {
        return swippedLeft;
    }

    public bool SwippedRight()
    {
        return swippedRight;
    }

    public bool TappedLeft()
    {
        return tappedLeft;
    }

    public bool TappedRight()
    {
        return tappedRight;
    }

    public bool EnabledTouch()
    {
        return GameSettings.InputType == InputType.Touch;
    }
}
