/*
 * Drags the object while input button 1 is held, snapping it to the tile grid of the napsmap
 * component on the same object. The first held frame records the offset between pointer and
 * object; later frames place the object so that offset is kept, rounded down to whole tiles, at z
 * 10.
 */
using UnityEngine;

public class dragger : MonoBehaviour
{
    input input_class;

    Vector3 drag_offset;
    Vector3 pos_start;
    Vector3 dest_pos;

    Transform page_map;

    bool dragging;

    void Start()
    {
        input_class = gameObject.GetComponent<input>();
        dest_pos = transform.localPosition;
    }

    void Update()
    {
        if (input_class.get_click(1) == true)
        {
            Vector2 p = input_class.get_click_pos();
            
            Vector3 v = Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
            if (dragging == false)
            {
                pos_start = transform.localPosition;

                drag_offset = new Vector2(v.x - pos_start.x, v.y - pos_start.y);

                dragging = true;
            }
            else
            {
                float tw = gameObject.GetComponent<napsmap>().tileWidth;
                float th = gameObject.GetComponent<napsmap>().tileHeight;

                // FloorToInt snaps down to the grid line below; with tw 2 and a
                // pointer-minus-offset x of 5.3 the result is 4, and -0.5 gives -2.
                dest_pos.x = (Mathf.FloorToInt((v.x - drag_offset.x) / (tw)) * tw);
                dest_pos.y = (Mathf.FloorToInt((v.y - drag_offset.y) / (th)) * th);
                dest_pos.z = 10;
            }
        }
        else
        {
            dragging = false;
        }

        // Written every frame, so before the first drag the object stays at its Start position.
        transform.localPosition = dest_pos;
    }
}
