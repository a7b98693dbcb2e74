/*
 * Rotates this object in world space from a one-finger drag or a right-mouse drag: yaw about world
 * up when movementAxis is X, and pitch about world X when it is Y. While any touch is down the
 * mouse branches are skipped. For the mouse, lastPos is recorded only when the right button goes
 * down and is not updated while it is held, so each frame's turn grows with the distance from the
 * press point. Only the mouse path on the Y axis clamps pitch, to -60..80 degrees, through
 * ClampAngle.
 */
using UnityEngine;

public class CameraLookAround : MonoBehaviour
{
    public MovementAxis movementAxis;
    Vector3 lastPos;
    public float touchSpeed = 1.0f;
    public float mouseSpeed = 0.1f;

    // Use this for initialization
    void Start()
    {
        // Touches also raise mouse events, so the else-if chain in Update is what keeps one touch
        // from driving both paths.
        Input.simulateMouseWithTouches = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // deltaPosition is already the move since the last frame, so it is not scaled by
                // the frame time.
                Vector2 pos = Input.GetTouch(0).deltaPosition;
                pos = pos * touchSpeed;

                // Each check is separate, so any MovementAxis value other than X or Y leaves the
                // object unrotated.
                if (movementAxis == MovementAxis.X)
                    transform.Rotate(0, -pos.x, 0, Space.World);
                if (movementAxis == MovementAxis.Y)
                    transform.Rotate(pos.y, 0, 0, Space.World);
            }
        }
        else if (Input.GetMouseButtonDown(1))
            lastPos = Input.mousePosition;

        else if (Input.GetMouseButton(1))
            CameraLook(mouseSpeed);

        // Worked example: a press at x=500 with the mouse now at x=600 gives pos.x=-100; times 0.1
        // and a deltaTime of 0.02 that is -0.2, so this frame yaws by +0.2 degrees.
        void CameraLook(float speed)
        {
            Vector3 pos = lastPos - Input.mousePosition;
            pos = pos * speed * Time.deltaTime;

            if (movementAxis == MovementAxis.X)
                transform.Rotate(0, -pos.x, 0, Space.World);
            if (movementAxis == MovementAxis.Y)
            {
                transform.Rotate(pos.y, 0, 0, Space.World);
                // localEulerAngles reports x in 0..360, so a pitch of -10 comes back as 350 and
                // has to be remapped before clamping.
                Vector3 angle = transform.localEulerAngles;
                angle.x = (ClampAngle(angle.x, -60, 80));
                transform.localEulerAngles = angle;
            }
        }
    }

    /// <summary>
    /// With min&lt;0&lt;max an out-of-range angle is first shifted by -360: 350 becomes -10 and is
    /// kept. 200 becomes -160 and is still outside, so it snaps to the nearer limit: 100 degrees to
    /// -60 against 120 to 80 gives -60. With min&gt;0 the shift is +360 instead.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if ((min < 0) && (max > 0) && (angle > max || angle < min))
        {
            angle -= 360;
            if (angle > max || angle < min)
                return Mathf.Abs(Mathf.DeltaAngle(angle, min)) < Mathf.Abs(Mathf.DeltaAngle(angle, max)) ? min : max;
        }
        if ((min > 0) && (angle > max || angle < min))
        {
            angle += 360;
            if (angle > max || angle < min)
                return Mathf.Abs(Mathf.DeltaAngle(angle, min)) < Mathf.Abs(Mathf.DeltaAngle(angle, max)) ? min : max;
        }

        if (angle < min) return min;
        if (angle > max) return max;

        return angle;
    }
}
