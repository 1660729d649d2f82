/*
 * Turns a UI rectangle into a button by polling the input component. A fresh press inside its
 * screen rectangle fires call_function, which sends function_id and data to the receiver with
 * SendMessage. With inside_only set, the press must start inside and the call happens when there
 * is no click and the position is inside. After firing the button is selected and ignores input
 * until reset runs, through autoreset or from outside, and an inactivity time blocks immediate
 * retriggers.
 */
using UnityEngine;

public class canvas_button : MonoBehaviour, ICanvasRaycastFilter
{
	RectTransform rectTransform;

	public bool locked;
	public bool working;
	public bool wrong;
	public bool self_destroy;
    public bool inside_only;
    /// <summary>
    /// Seconds of ignored input after each trigger.
    /// </summary>
    public float inactivity_time = 0.25f;
	public int function_id;
	public int data;
	public Transform receiver;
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
		// pressed starts true, so a touch already held when the button appears or resets must be
		// released before it counts; inactive_time adds 0.025 s after release.
		pressed = true;
		start_inside = false;
		inactive_time = 0.025f;
		rectTransform = GetComponent<RectTransform>();
	}

	void Update()
	{	
		if (!working) return;
		if (locked) return;
		if (selected) return;

		// pressed remembers whether the click was held last frame, so only the first frame of a
		// press is evaluated.
		if (input_class.get_click()) {
			if (!pressed) {
                start_inside = false;
                Vector2 p = input_class.get_click_pos();
                Rect r = GetScreenRect ();
                // Bounds are strict, so a point exactly on an edge is outside.
                if (inactive_time <= 0) {
                    if (p.x > r.min.x)
                        if (p.x < r.max.x)
                            if (p.y > r.min.y)
                                if (p.y < r.max.y)  {
                                    start_inside = true;
                                }
                }
			}
			// Without inside_only the button fires on the first frame of the press.
			if (!inside_only && inactive_time <= 0 && !pressed) {
	            check_button(); 
			}

			pressed = true;
		} else {
			pressed = false;
			// The inactivity countdown only runs while nothing is pressed.
			inactive_time -= Time.deltaTime;

			// This runs on every frame without a click, not just the release frame; repeats are
			// stopped because call_function leaves selected true or, with autoreset, clears
			// start_inside.
			if (inside_only) {
                Vector2 p = input_class.get_click_pos();
                Rect r = GetScreenRect ();
                    if (p.x > r.min.x)
                        if (p.x < r.max.x)
                            if (p.y > r.min.y)
                                if (p.y < r.max.y) {
                                    if (start_inside) {
                                        call_function();
                                    }
                                }
			}
		}
	}

	 /// <summary>
	 /// Returning false keeps UI raycasts from hitting this graphic, so it does not block other
	 /// elements; clicks come from the input component instead.
	 /// </summary>
	 public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return false;
    }
		
    void call_function() {
        // Only the first two of the four slots are filled, so receivers get function_id, data, 0,
        // 0.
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

		// Set after reset, so it overrides reset's 0.025 s.
		inactive_time = inactivity_time;
    }

	void check_button() {
		Vector2 p = input_class.get_click_pos();
		Rect r = GetScreenRect ();
     	if (p.x > r.min.x)
			if (p.x < r.max.x)
				if (p.y > r.min.y)
					if (p.y < r.max.y) {
						call_function();
					}
	}
		
	/// <summary>
	/// Projects the four world corners to screen space with a null camera, as for a screen-space
	/// overlay canvas, and returns their bounding box.
	/// </summary>
	public Rect GetScreenRect()
	{
		Vector3[] corners = new Vector3[4];
		
		RectTransform rt = (RectTransform)transform;
		rt.GetWorldCorners( corners );

		float minX = float.PositiveInfinity;
		float maxX = float.NegativeInfinity;
		float minY = float.PositiveInfinity;
		float maxY = float.NegativeInfinity;
		
		for ( int i = 0 ; i < 4 ; ++i )
		{
			Vector3 p = RectTransformUtility.WorldToScreenPoint( null, corners[ i ] );
			if (p.x < minX) minX = p.x;
			if (p.x > maxX) maxX = p.x;
			if (p.y < minY) minY = p.y;
			if (p.y > maxY) maxY = p.y;
			corners[ i ] = p;
		}
		
		return new Rect( minX, minY, maxX - minX, maxY - minY );
	}
}
