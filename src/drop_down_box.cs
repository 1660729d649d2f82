/*
 * Drops an object with constant downward acceleration until its height reaches 0.05, then, once,
 * spawns prefab_open at the origin, plays the open animation and sends box_opened to room.
 */
using UnityEngine;

public class drop_down_box : MonoBehaviour
{
    public Transform room;
    public Transform prefab_open;

    bool opened;

    void Start()
    {
        _pos = transform.position;
        speed_y = 0.0f;

        opened = false;
    }

    float speed_y;

    Vector3 _pos;

    void Update()
    {
        // At or below 0.05 the position stops changing; an object starting there opens on its
        // first frame.
        if (_pos.y > 0.05f) {
            _pos.y += speed_y * Time.deltaTime;
        } else {
            if (!opened) {
                Instantiate(prefab_open, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1));
                gameObject.GetComponent<UnityEngine.Animation>().Play("open");
                opened = true;

                room.gameObject.SendMessage("box_opened");
            }
        }

        speed_y -= 0.98f * Time.deltaTime;
        
        transform.localPosition = _pos;
    }
}
