/*
 * Textured quad button that shows one cell of a 4-by-8 texture atlas, can pin itself to a screen
 * position, and detects a tap inside its own bounds. Update recomputes the atlas cell every frame,
 * tracks the input component's click state to catch a press (or, with avoid_drag, a release that
 * barely moved), and passes the hit test to check_button, which sends button_click or
 * button_click_wrong with an int array to the receiver. After a hit the button ignores input until
 * reset clears selected; autoreset does that at once.
 */
using UnityEngine;


public class floating_button : MonoBehaviour
{
	public bool locked = false;
	public bool working = false;
	public bool hud = false;
	public bool wrong = false;
	public bool flip = false;
	public bool down = false;
	public bool avoid_drag = false;
	public bool align_to_screen = true;
	public bool free_pos = false;
	public bool autoreset = true;

	public int function_id = 0;
	public int texture_id = 0;
	public int data = 0;
	public bool self_destroy = false;

	public Transform receiver;

	private bool selected = false;

	Vector3 scale;
	Vector3 pos;
	bool pressed;

	input input_class;

	float inactive_time;

	Vector3 _start_click_pos;
	Vector3 _end_click_pos;

	public void reset()
	{
		selected = false;
		// Starting as pressed means a touch already held when the button resets is not read as a
		// new press.
		pressed = true;

		inactive_time = 0.025f;

		// Cells run four per row, counted from the top: texture_id 5 gives u=1, v=1, so offset
		// (0.25, 0.75); flip adds a quarter width and negates the x scale to mirror the same cell.
		float u = texture_id % 4;
		float v = Mathf.FloorToInt(texture_id / 4.0f);
		float x = u * 0.25f;
		float y = 0.125f * v + 0.125f;
		x += (flip == true) ? 0.25f : 0;

		// UV STUFFS
		GetComponent<Renderer>().material.mainTextureScale = new Vector2((flip == true) ? -0.25f : 0.25f, 0.125f);
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, 1.0f - y);

	}


	// Use this for initialization
	void Start ()
	{
		pressed = true;
		input_class = GetComponent<input>();
		scale = transform.localScale;
		pos = transform.localPosition;

		reset();
	}

	float frame_internal;

	// Update is called once per frame
	void Update ()
	{
		if (locked == true)
		{
			GetComponent<Renderer>().material.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
		}
		else
		{
			GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}

		float u = texture_id % 4;
		float v = Mathf.FloorToInt(texture_id / 4.0f);
		float x = u * 0.25f;
		float y = 0.125f * v + 0.125f;
		x += (flip == true) ? 0.25f : 0;

		// UV STUFFS
		GetComponent<Renderer>().material.mainTextureScale = new Vector2((flip == true) ? -0.25f : 0.25f, 0.125f);
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, 1.0f - y);

		if (working == false) { return; }

		if (align_to_screen == true)
		{
			// The stored local position is read as -1..1 screen coordinates: x=1, y=-1 maps to
			// pixel (Screen.width, 0), and its z stays as the depth passed to ScreenToWorldPoint.
			Vector3 pos_c = pos;
			pos_c.x *= 0.5f;
			pos_c.x += 0.5f;
			pos_c.y *= 0.5f;
			pos_c.y += 0.5f;
			pos_c.x *= Screen.width;
			pos_c.y *= Screen.height;
			pos_c = Camera.main.ScreenToWorldPoint(pos_c);
			transform.position = pos_c;
		}


		if (locked == true) { return; }
		if (selected == true) { return; }

		if (input_class.get_click(0) == true)
		{
			// pressed holds last frame's click state, so this branch runs only on the first frame
			// of a touch.
			if (pressed == false)
			{
				_start_click_pos = input_class.get_click_pos();
			}
			else
			{
				_end_click_pos = input_class.get_click_pos();
			}

			if ((avoid_drag == false) && (inactive_time <= 0) && (pressed == false))
			{
				check_button();
			}
			pressed = true;
		}
		else
		{
			// On the release frame the drag is measured as a fraction of screen size; under 0.04
			// it still counts as a tap.
			if ((avoid_drag == true) && (pressed == true))
			{
				Vector3 dpos = _start_click_pos - _end_click_pos;
				dpos.x /= Screen.width;
				dpos.y /= Screen.height;
				dpos.z = 0;

				if ((dpos.magnitude < 0.04f) && (inactive_time <= 0))
				{
					if (pressed == true)
					{
						check_button();
					}
				}

			}
			pressed = false;
			// The cooldown only runs down while nothing is held.
			inactive_time -= Time.deltaTime;
		}

		if (hud == true)
		{
			frame_internal += Time.deltaTime;
			// Wobble phases are offset by texture_id so HUD buttons don't move in step; scale
			// varies by up to a tenth of the size captured in Start.
			transform.localRotation = Quaternion.Euler(0, 0, Mathf.Cos(frame_internal + (texture_id + 1)) * Mathf.Sin(((frame_internal / 10.0f)) * (texture_id + 1)) * 5);
			transform.localScale = new Vector3(scale.x + Mathf.Cos(frame_internal + (texture_id + 5)) * Mathf.Sin(((frame_internal / 13.0f) * (texture_id + 1)) ) * scale.x / 10.0f, 
			                                   scale.y + Mathf.Sin(((frame_internal / 15.0f) + (texture_id + 1))) * Mathf.Cos(frame_internal * (texture_id + 1) / 15.0f) * scale.y / 10.0f, 
			                                   scale.z);
		}



	}

	void check_button()
	{
		Vector2 touchPos;
		Vector3 local_pos;

		touchPos = input_class.get_click_pos();

		// DISCOVER POSITION OF OBJECT ON SCREEN
		Vector3 world_pos = transform.position;
		// WHERE THE OBJECT IS IN 2D
		Vector3 screen_pos = Camera.main.WorldToScreenPoint(world_pos);
		// MAKE SCREEN TOUCH IN THE SAME WORLD SPACE AS OBJECT
		world_pos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, screen_pos.z));
		// SHOW LOCAL POSITION OF PIVOT WORLD POS ON GIZMO
		local_pos = transform.InverseTransformPoint(world_pos);

		// The touch is projected to the button's own depth and into its local space, so the hit
		// area is the unit quad, within 0.5 on x and y, whatever its scale or rotation.
		if ((Mathf.Abs(local_pos.x) < 0.5f) && (Mathf.Abs(local_pos.y) < 0.5f))
		{
			selected = true;
			// game_billo.button_click switches on index 0.
			int[] arr = new int[]{function_id, data, 0, 0};
			if (receiver != null)
			{
				if (wrong == false)
				{
					receiver.gameObject.SendMessage("button_click", arr);
				}
				else
				{
					receiver.gameObject.SendMessage("button_click_wrong", arr);
				}
			}
			if (autoreset == true)
			{
				reset ();
			}
			if (self_destroy == true)
			{
				Destroy(gameObject);
			}

			// A 0.25 s cooldown blocks an immediate second hit.
			inactive_time = 0.25f;
		}
	}
}
