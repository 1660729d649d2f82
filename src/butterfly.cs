/*
 * Flutters an object along a looping path. Each frame a target x inside the screen's horizontal
 * extent and a target y around 0.25 are computed from products of sines and cosines of real time,
 * and the transform is eased toward them with SmoothDamp. The tilt on x and z and the playback
 * speed of every animation state also swing with time.
 */
using UnityEngine;

public class butterfly : MonoBehaviour
{
    void Start()
    {
        _pos = transform.position;
        angular_speed = new Vector3(-1 + Random.value*2, -1 + Random.value*2, -1 + Random.value*2); 

        speed_y = 0.0f;
        speed_x = 0.0f;

        anim = gameObject.GetComponent<Animation>();
    }

    float x_walls;
    public float radius;
    Vector3 angular_speed;
    Vector3 r;
    float speed_y;
    float speed_x;

    Vector3 _pos;
    Vector3 spd;

    Animation anim;


    void Update()
    {
        // Half-width of the view in world units at this object's depth; the target x spans
        // ±x_walls.
        x_walls = Mathf.Abs((Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, _pos.z - Camera.main.transform.localPosition.z))).x);

        _pos.x = Mathf.Sin(Time.realtimeSinceStartup / 2.2f) * Mathf.Cos(Time.realtimeSinceStartup / 1.4f) * x_walls;
        // Target y stays within 0.125 of 0.25, because the sine-cosine product lies in [-1, 1].
        _pos.y = Mathf.Cos(Time.realtimeSinceStartup / 1.3f) * Mathf.Sin(Time.realtimeSinceStartup / 1.1f) * 0.125f + 0.25f;

        Vector3 cur_pos = transform.localPosition;
        // spd keeps SmoothDamp's velocity for each axis between frames; smoothing time is 0.125 s
        // and speed is capped at 500.
        cur_pos.x = Mathf.SmoothDamp(cur_pos.x, _pos.x, ref spd.x, 0.125f, 500.0f);
        cur_pos.y = Mathf.SmoothDamp(cur_pos.y, _pos.y, ref spd.y, 0.125f, 500.0f);

        r.x = Mathf.Sin(Time.realtimeSinceStartup / 4.2f) * Mathf.Cos(Time.realtimeSinceStartup / 2.1f) * 35.0f;
        r.z = Mathf.Cos(Time.realtimeSinceStartup / 2.2f) * Mathf.Sin(Time.realtimeSinceStartup / 1.1f) * 35.0f;

        foreach (AnimationState state in anim) {
            // Speed ranges from -1 to 2, so animations can briefly play backwards.
            state.speed = (0.5f + Mathf.Sin(Time.realtimeSinceStartup * 2.1f) * 1.5f);
        }

        transform.localPosition = cur_pos;
        transform.rotation = Quaternion.Euler(r.x, r.y, r.z);
    }
}
