/*
 * Rotates the camera from touch drags and, on higher levels, pushes the camera and its Target
 * further along Z. Awake moves the camera once, based on the saved level. After that, LateUpdate
 * turns the camera each frame while the GameController singleton allows rotation, and the
 * singleton's TouchInvert flag flips the drag direction. Each turn adds the drag to the current X
 * and Y angles, clamps them with ClampAngle and eases toward the result by Damp.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{

    [SerializeField]
    RangedFloat HorizontalBorder;

    [SerializeField]
    RangedFloat VerticalBorder;

    [SerializeField]
    bool ChangePosition = false;

    /// <summary>
    /// Fraction passed to Quaternion.Lerp each frame; 0.1 moves the camera a tenth of the remaining
    /// way toward the clamped rotation per frame.
    /// </summary>
    [SerializeField]
    float Damp = 0.1f;

    public Vector3[] Positions;

    public GameObject Target;
    private Vector3 _startPos;
    private Vector3 _endPos;

    public int ChangePosFactor = 10;
    void Awake() {
        ChangePos();
    }
    void LateUpdate()
    {
        if (Patterns.Singleton<GameController>.Instance.CanRotate == false)
            return;
        TouchRotate();
    }

    /// <summary>
    /// Runs only when Positions is non-empty and ChangePosition is set. For saved levels above 11
    /// the offset grows by ChangePosFactor per level: level 14 with factor 10 gives 30.
    /// Positions[0].z is overwritten with the current z plus 30, the camera jumps to all of
    /// Positions[0], and Target is placed 10 units beyond it along z.
    /// </summary>
    void ChangePos() {
        if (Positions.Length == 0 || ChangePosition == false)
            return;

        int level = PlayerPrefs.GetInt(Prefs.LoadLevel.ToString());

        if (level > 11) {
            var factor = ChangePosFactor * (level - 11);

            Positions[0].z = transform.position.z + factor;
            transform.position = Positions[0];

            var grabPos = Target.transform.position;
            grabPos.z = Positions[0].z + 10;
            Target.transform.position = grabPos;

        }
    }

    void MouseRotate() {
        if (Input.GetMouseButtonDown(0))
        {
            _startPos = _endPos = Input.mousePosition;
        }

        if (Input.GetMouseButton(0))
        {
            _startPos = Input.mousePosition;

            var diff = _startPos - _endPos;
            if (diff.normalized != Vector3.zero)
            {
                var deltaRot = transform.rotation;
                float rotX = deltaRot.eulerAngles.x;
                float rotY = deltaRot.eulerAngles.y;

                if (Patterns.Singleton<GameController>.Instance.TouchInvert == false)
                {
                    rotX -= diff.y;
                    rotY += diff.x;
                }
                else
                {
                    rotX += diff.y;
                    rotY -= diff.x;
                }


                rotX = ClampAngle(rotX, HorizontalBorder.Min, HorizontalBorder.Max);
                rotY = ClampAngle(rotY, VerticalBorder.Min, VerticalBorder.Max);

                var newRot = Quaternion.Euler(rotX, rotY, 0);
                deltaRot = Quaternion.Lerp(deltaRot, newRot, Damp);
                transform.rotation = deltaRot;
            }

            _endPos = Input.mousePosition;
        }
    }

    void TouchRotate()
    {
        if (Input.touchCount == 0)
            return;

        _startPos = _endPos = Input.GetTouch(0).position;

        {
            var deltaRot = transform.rotation;
            float rotX = deltaRot.eulerAngles.x;
            float rotY = deltaRot.eulerAngles.y;

            if (Patterns.Singleton<GameController>.Instance.TouchInvert == false)
            {
                // The first touch's movement since the last frame, in pixels, is added directly as
                // degrees: dragging up lowers the X angle and dragging right raises Y, reversed
                // when inverted.
                rotX -= Input.GetTouch(0).deltaPosition.y;
                rotY += Input.GetTouch(0).deltaPosition.x;
            }
            else
            {
                rotX += Input.GetTouch(0).deltaPosition.y;
                rotY -= Input.GetTouch(0).deltaPosition.x;
            }


            rotX = ClampAngle(rotX, HorizontalBorder.Min, HorizontalBorder.Max);
            rotY = ClampAngle(rotY, VerticalBorder.Min, VerticalBorder.Max);

            var newRot = Quaternion.Euler(rotX, rotY, 0);
            deltaRot = Quaternion.Lerp(deltaRot, newRot, Damp);
            transform.rotation = deltaRot;
        }
    }

    /// <summary>
    /// All three values are first wrapped into 0..360. The angle is kept against min when it lies
    /// less than 180 degrees above min going round the circle, otherwise it becomes min; the max
    /// pass mirrors this below max. With min -30 (330) and max 60, 350 stays, 300 becomes 330 and
    /// 90 becomes 60.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        angle = Mathf.Repeat(angle, 360);
        min = Mathf.Repeat(min, 360);
        max = Mathf.Repeat(max, 360);
        bool inverse = false;
        var tmin = min;
        var tangle = angle;
        if (min > 180)
        {
            inverse = !inverse;
            tmin -= 180;
        }
        if (angle > 180)
        {
            inverse = !inverse;
            tangle -= 180;
        }
        var result = !inverse ? tangle > tmin : tangle < tmin;
        if (!result)
            angle = min;

        inverse = false;
        tangle = angle;
        var tmax = max;
        if (angle > 180)
        {
            inverse = !inverse;
            tangle -= 180;
        }
        if (max > 180)
        {
            inverse = !inverse;
            tmax -= 180;
        }
       
        result = !inverse ? tangle < tmax : tangle > tmax;
        
        if (!result)
            angle = max;
        return angle;
    }

}
