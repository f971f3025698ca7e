/*
 * Tilts this transform toward the mouse. The cursor's offset from screen center is normalized to
 * -1..1, eased each frame, and scaled by range into degrees applied on top of the starting
 * rotation.
 */
using UnityEngine;

public partial class TiltWindow : MonoBehaviour
{

    Transform mTrans;
    public Vector2 range = new Vector2(5f, 3f);
    Vector2 mRot = Vector2.zero;
    Quaternion mStart;

    void Start()
    {
        mTrans = transform;
        mStart = mTrans.localRotation;
    }

    void Update()
    {
        Vector3 pos = Input.mousePosition;

        float halfWidth = Screen.width * 0.5f;
        float halfHeight = Screen.height * 0.5f;

        float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth, -1f, 1f);
        float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight, -1f, 1f);
        // A factor of deltaTime * 5 moves about 8% of the way to the target per frame at 60 fps.
        mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

        mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
    }
}
