/*
 * Drops an object until its height reaches 0.05 while easing its x rotation toward 90 degrees with
 * a quarter-second smoothing time.
 */
using UnityEngine;

public class drop_down_pillow : MonoBehaviour
{
    void Start()
    {
        _pos = transform.position;
        speed_y = 0.0f;

        r = new Vector3(0, 0, 0);
    }

    float speed_y;

    Vector3 _pos;
    Vector3 r;

    float rspd;

    void Update()
    {
        if (_pos.y > 0.05f) {
            _pos.y += speed_y * Time.deltaTime;
        }

        speed_y -= 0.98f * Time.deltaTime;
        
        transform.localPosition = _pos;
        // Rotation is applied before r.x is updated, so each frame shows the previous frame's
        // angle.
        transform.rotation = Quaternion.Euler(r.x, r.y, r.z);

        r.x = Mathf.SmoothDamp(r.x, 90, ref rspd, 0.25f, 500.0f);
    }
}
