using UnityEngine;

public class drop_down : MonoBehaviour
{
    void Start()
    {
        _pos = transform.position;

        speed_y = 0.0f;
    }

    float speed_y;

    Vector3 _pos;
    Vector3 r;

    void Update()
    {
        // Movement stops once y reaches 0.1, though speed_y keeps falling.
        if (_pos.y > 0.1f) {
            _pos.y += speed_y * Time.deltaTime;
        }

        speed_y -= 0.98f * Time.deltaTime;

        transform.localPosition = _pos;
    }
}
