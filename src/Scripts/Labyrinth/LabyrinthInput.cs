/*
 * Turns arrow keys and one mouse or touch button into PlayerInput gestures, written to
 * currentInput for other code to read. A quick stroke beyond the tap radius is a swipe. A hold
 * longer than swipeTime reports the side it points to as a drag, each time that side changes. Two
 * taps within doubleClickTime are a double click. Keys are read first, so a mouse gesture in the
 * same frame overwrites them.
 */
using UnityEngine;

public class LabyrinthInput : MonoBehaviour
{
    public enum PlayerInput
    {
        Null,
        SwipeUp,
        SwipeDown,
        SwipeLeft,
        SwipeRight,
        DragUp,
        DragDown,
        DragLeft,
        DragRight,
        DragCentre,
        DoubleClick
    }

    /// <summary>
    /// Update only ever sets this, and nothing here sets it back to Null.
    /// </summary>
    public PlayerInput currentInput = PlayerInput.Null;
    public float swipeTime = 0.3f;
    public float doubleClickTime = 0.5f;

    Vector2 pressPosition;
    float pressTime;
    /// <summary>
    /// A value of -1 means no first tap is waiting for a second one.
    /// </summary>
    float clickTime = -1f;
    PlayerInput drag;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
            currentInput = PlayerInput.SwipeUp;
        if (Input.GetKeyDown(KeyCode.DownArrow))
            currentInput = PlayerInput.SwipeDown;
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            currentInput = PlayerInput.SwipeLeft;
        if (Input.GetKeyDown(KeyCode.RightArrow))
            currentInput = PlayerInput.SwipeRight;

        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
            pressTime = Time.time;
            // Starting at DragCentre means a hold that stays inside the tap radius reports
            // nothing. DragCentre is reported only after the pointer has left the centre and come
            // back.
            drag = PlayerInput.DragCentre;
        }
        Vector2 stroke = (Vector2)Input.mousePosition - pressPosition;
        bool isTap = stroke.magnitude < SettingsManager.minTapRadius;

        // held longer than a swipe: a drag shows the door it points to
        if (Input.GetMouseButton(0) && Time.time - pressTime > swipeTime)
        {
            PlayerInput pointed = isTap ? PlayerInput.DragCentre : side(stroke, PlayerInput.DragUp);
            if (pointed != drag)
            {
                drag = pointed;
                currentInput = drag;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Taps are timed from release to release. A tap released at 1.0 s and another at 1.3 s
            // are 0.3 s apart, under 0.5, so they give DoubleClick. Resetting clickTime makes a
            // third tap start a new pair.
            if (isTap && Time.time - clickTime < doubleClickTime)
            {
                currentInput = PlayerInput.DoubleClick;
                clickTime = -1f;
            }
            else if (isTap)
            {
                clickTime = Time.time;
            }
            else if (Time.time - pressTime <= swipeTime)
            {
                // A stroke released after swipeTime was already reported as a drag, so it gives no
                // swipe.
                currentInput = side(stroke, PlayerInput.SwipeUp);
            }
        }
    }

    // up, down, left and right follow each other in PlayerInput
    PlayerInput side(Vector2 stroke, PlayerInput up)
    {
        // The larger axis wins, and a tie goes sideways. Stroke (3, -5) is vertical and downward,
        // giving up + 1, which is SwipeDown or DragDown.
        if (Mathf.Abs(stroke.y) > Mathf.Abs(stroke.x))
        {
            return stroke.y > 0 ? up : up + 1;
        }
        return stroke.x < 0 ? up + 2 : up + 3;
    }
}
