/*
 * Makes a 3D object with a collider act as a button. On the first frame of a press, once the
 * inactivity time has passed, it casts a ray from the given camera through the press position and
 * fires if any hit within 500 units is this transform. Firing sends function_id and data to the
 * receiver with SendMessage and marks the button selected so it ignores further input, then
 * optionally resets it and destroys it.
 */
using UnityEngine;

public class collider_button : MonoBehaviour
{
	public bool locked;
	public bool working;
	public bool wrong;
	public bool self_destroy;
	public int function_id;
	public int data;
	public Transform receiver;
	public Camera camera;
    public bool autoreset = true;
	
	bool selected;
	bool pressed;

	input input_class;
	
	float inactive_time;
	float frame_internal;

    bool start_inside;
	
	void Start () {
		pressed = true;
		
		input_class = GetComponent<input>();
		reset();
	}
	
	public void reset()
	{
		selected = false;
		pressed = true;
		inactive_time = 0.025f;
	}
		
	
	void Update()
	{	
		if (!working) return;
		if (locked) return;
		if (selected) return;

		if (input_class.get_click()) {
			if (inactive_time <= 0 && !pressed) {
                Vector2 p = input_class.get_click_pos();
                // The ray starts at the near clip plane; RaycastAll returns every hit, so objects
                // in front do not hide this one.
                Ray ray = camera.ScreenPointToRay(new Vector3(p.x, p.y, camera.nearClipPlane));

                RaycastHit[] hits;
                hits = Physics.RaycastAll(ray, 500.0f);

                for (int i = 0; i < hits.Length; i++) {
                    RaycastHit hit = hits[i];

                    // Only a collider on this exact transform counts, not one on a child.
                    if (hit.collider.transform == transform) {
                        call_function();
                        break;
                    }
                }
			}
			pressed = true;
		} else {
			pressed = false;
			// The countdown only runs between presses, so the 0.025 s from reset, or 0.25 s after
			// a trigger, must pass without a press.
			inactive_time -= Time.deltaTime;
		}
		
	}

    void call_function() {
        // Receivers get four ints: function_id, data, then two zeros.
        int[] data_send = new int[4];
		
		selected = true;
		data_send[0] = function_id;
		data_send[1] = data;
		
		if (receiver != null) {
			if(wrong)
				receiver.gameObject.SendMessage("button_click_wrong", data_send);
			else
				receiver.gameObject.SendMessage("button_click", data_send);
		}

		if (autoreset) {
			reset();
		}
		
		if (self_destroy) {
			Destroy(gameObject);
		}
		
		inactive_time = 0.25f;
    }
}
