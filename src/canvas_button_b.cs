/*
 * Turns a UI rect into a tap button: a press fires only when it starts and ends inside the rect
 * and a short dead time has passed. Firing sends button_click, or button_click_wrong when wrong is
 * set, to receiver with an int[4] holding function_id and data, then briefly squashes the button.
 * pressed, start_inside and inactive_time carry state across frames. Start and reset both set
 * pressed, so an input that is already down must be released before it can count.
 */
using UnityEngine;
using UnityEngine.UI;

public class canvas_button_b : MonoBehaviour
{
	RectTransform rectTransform;


	
	public Camera				camera;

	public Canvas				canvas;
	
	
	public bool					btn_feedback = true;
	
	public bool					locked;
	public bool					signal_button_over;
	public bool					working;
	public bool					wrong;
	public bool					autoreset = true;
	public bool					self_destroy;
	public bool					inside_only;
	
	public int					function_id;
	public int					data;
	
	public int					priority;
	
	public Transform			receiver;
	public Transform[]			receivers;
	
	bool						selected;
	
	bool						pressed;
	input						input_class;
	
	public float				inactivity_time = 0.25f;
	float						inactive_time;
	
	float						frame_internal;
	
	bool						start_inside;
	
	game_data					_gamedata;
	
	Vector3						scale;
	float						feedback;
	
	bool						clicked;
	
	// Use this for initialization
	void Start ()
	{
		pressed		= true;
		
		_gamedata	= game_data.Instance();
		
		input_class	= GetComponent<input>();
		
		reset();
		
		scale		= transform.localScale;
	}
	
	public void reset()
	{
		feedback		= 0;
		
		clicked			= false;
		
		selected		= false;
		
		pressed			= true;
		
		// A short dead time before the first click can fire.
		inactive_time	= 0.025f;
		
		rectTransform	= GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( btn_feedback )
		{
			// feedback falls from 1 to 0 at 8 per second, about 0.125 s; at feedback 0.5 the scale
			// dips to 0.8, then returns to 1.
			float	squash = 1 - ( Mathf.Sin( feedback * 3.14f ) * 0.2f);
			transform.localScale = new Vector3( scale.x * squash, scale.y * squash, scale.z );
			
			if ( feedback > 0 )
			{
				feedback -= Time.deltaTime * 8f;
				if ( feedback <= 0 ) { feedback = 0; }
			}
		}
		
		if ( !working ) { return; }
		if ( locked ) { return; }
		// selected is set by a click and cleared only by reset, so without autoreset the button
		// fires once.
		if ( selected ) { return; }
			
		// Sends button_over to every receiver on each frame the pointer lies inside the rect.
		if ( signal_button_over && input_class != null )
		{
			bool over = false;
			
			Vector2 mousePos = input_class.get_click_pos();

			RectTransform rect = gameObject.GetComponent<RectTransform>();
			
			if ( RectTransformUtility.RectangleContainsScreenPoint( rect, mousePos, camera ) )
			{
				over = true;
			}
			
			if ( over )
			{
				if ( receivers != null )
				{
					foreach( Transform item in receivers )
					{
						item.gameObject.SendMessage("button_over");
					}
				}
				
				if ( receiver != null )
				{	
					receiver.gameObject.SendMessage("button_over");
				}
			}
		}
		
		if ( input_class == null )
		{
			Debug.Log( name + " no input " );
			return;
		}
		
		if ( input_class.get_click( 0 ) )
		{
			// On the first frame of a press, records whether the press began inside the rect.
			if ( pressed == false )
			{
				start_inside = false;
				Vector2 mousePos = input_class.get_click_pos();

				RectTransform rect = gameObject.GetComponent<RectTransform>();
				
				if ( RectTransformUtility.RectangleContainsScreenPoint( rect, mousePos, camera ) )
				{
					start_inside = true;
				}
			}
				
			pressed		= true;
		}
		else
		{
			// The dead time counts down only while the input is released.
			inactive_time -= Time.deltaTime;
			
			if ( pressed )
			{
				
				Vector2 mousePos = input_class.get_click_pos();

				RectTransform rect = gameObject.GetComponent<RectTransform>();
				
				// Fires only when the press both started and ended inside the rect, once the dead
				// time after the last click is over.
				if ( RectTransformUtility.RectangleContainsScreenPoint( rect, mousePos, camera ) && start_inside && inactive_time <= 0 )
				{
					call_function();
				}
			}
			
			pressed		= false;
		}
	}

	
	void call_function()
	{
		// Slots 2 and 3 stay 0.
		int[]	sender = new int[ 4 ];
		
		selected		= true;
		
		sender[0]	= function_id;
		sender[1]	= data;

		if ( receiver != null )
		{
			if ( wrong )
			{
				receiver.gameObject.SendMessage( "button_click_wrong", sender );
			}
			else
			{
				receiver.gameObject.SendMessage( "button_click", sender );
			}
		}

		if ( autoreset )
		{
			reset();
		}
		
		if ( self_destroy )
		{
			// Destroy takes effect at the end of the frame, so the lines below still run.
			Destroy( gameObject );
		}
		
		// Set after reset, so the dead time after a click is inactivity_time rather than reset's
		// 0.025 s.
		inactive_time	= inactivity_time;
		
		clicked			= true;
		
		feedback		= 1f;
	}
	
	void check_button()
	{
		// Fires as soon as the pointer is inside, with no press-start or dead-time check.
		Vector2 mousePos = input_class.get_click_pos();

		RectTransform rect = gameObject.GetComponent<RectTransform>();
		
		if ( RectTransformUtility.RectangleContainsScreenPoint( rect, mousePos, camera ) )
		{
			call_function();
		}
	}

}
