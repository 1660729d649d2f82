/*
 * Moves an object in repeated hops: each time its height drops below 0.1 it gets a new random
 * upward and sideways speed, and a constant downward acceleration bends it back. Horizontal travel
 * is kept between mirrored limits taken from the screen's right edge, and the object tumbles with
 * a rotation driven by slow sine waves. Position is kept in the private copy _pos and written to
 * the transform every frame.
 */
using UnityEngine;

public class bouncing_ball : MonoBehaviour
{
    void Start()
    {
        _pos = transform.position;
        angular_speed = new Vector3(-1 + Random.value*2, -1 + Random.value*2, -1 + Random.value*2); 

        speed_y = 0.0f;
        speed_x = 0.0f;
    }

    float x_walls;
    public Vector2 y_walls;
    public float radius;
    Vector3 angular_speed;
    Vector3 r;
    float speed_y;
    float speed_x;

    Vector3 _pos;

    void Update()
    {
        // World x of the top-right screen corner at this object's depth, so the walls at ±x_walls
        // follow the camera and screen size.
        x_walls = Mathf.Abs((Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, _pos.z - Camera.main.transform.localPosition.z))).x);

        _pos.y += speed_y * Time.deltaTime;
        _pos.x += speed_x * Time.deltaTime;

        // Relaunch: upward speed 0.5 to 1.0, sideways speed -0.5 to 0.5.
        if (_pos.y < 0.1) {
            speed_y = (0.5f + Random.value * 0.5f);
            speed_x = (-1 + Random.value*2)*0.5f;
        } 

        // Past a wall the sideways speed is set to point back inward, with a size of up to 0.5.
        if (_pos.x > x_walls) {
            speed_x = (-Random.value*0.5f);
        } 
        
        if (_pos.x < -x_walls) {
            speed_x = (Random.value*0.5f);
        } 

        // Gravity of 0.98 per second squared pulls speed_y down each frame.
        speed_y -= 0.98f * Time.deltaTime;

        // Angles accumulate, so each axis spins one way and then the other as its sine changes
        // sign; angular_speed, -1 to 1 per axis, sets direction and rate.
        r.x += Mathf.Sin(Time.realtimeSinceStartup / 5.0f) * angular_speed.x * 4.0f;
        r.y += Mathf.Sin(Time.realtimeSinceStartup / 7.3f) * angular_speed.y * 4.0f;
        r.z += Mathf.Sin(Time.realtimeSinceStartup / 9.2f) * angular_speed.z * 4.0f;
        
        transform.localPosition = _pos;
        transform.rotation = Quaternion.Euler(r.x, r.y, r.z);
    }
}
