using UnityEngine;


public class falling_fruit : MonoBehaviour
{
	private float fade_in;
	private float dmp;
	private float collect_time;

	private bool alive;
	private bool bounced;
	private bool collecting;

	Transform fruit;

	Vector3 fpos_dmp;
	game_cocca game;



	public void reset()
	{
		fade_in = 0;
		dmp = 0;
		collect_time = 0;

		alive = false;
		bounced = false;
		collecting = false;

		if (fruit != null)
		{
			Destroy(fruit.gameObject);
			fruit = null;
		}

		GetComponent<Renderer>().material.color = new Color (0, 0, 0, 0);
	}

	public bool get_collectible()
	{
		if (collecting == true) { return false; }
		// A fruit can only be collected once the fade-in has finished (fade_in reaches 1) and while it
		// is not already flying off.
		if (fade_in >= 1.0f) { return true; }
		return false;
	}

	public bool get_busy()
	{
		return alive;
	}

	public void collect()
	{
		collecting = true;
		collect_time = 0.3f;
		// Reparenting makes the SmoothDamp targets below local to the camera.
		fruit.parent = game.camera;
		GetComponent<Renderer>().material.color = new Color (0, 0, 0, 0);
	}

	public void enter()
	{
		collecting = false;
		alive = true;
		bounced = false;
		// Without a child named "fruit", only the fade runs.
		fruit = transform.Find("fruit");

	}

	// Use this for initialization
	void Start ()
	{
		GetComponent<Renderer>().material.color = new Color (0, 0, 0, 0);
		game = GameObject.Find("game").GetComponent<game_cocca>();
		fade_in = 0;
	}

	// Update is called once per frame
	void Update ()
	{
		if (alive == false) { return; }

		// IN
		if (fade_in < 1)
		{
			fade_in += Time.deltaTime;
		}
		if (fade_in > 1)
		{
			fade_in = 1;
		}

		// COLLECT
		if (collecting == true)
		{
			if (collect_time > 0)
			{
				collect_time -= Time.deltaTime;
			}
			if (collect_time <= 0)
			{
				// Clearing fruit here means add_fruit runs once per collect.
				if (fruit != null)
				{
					alive = false;
					Destroy(fruit.gameObject);
					fruit = null;
					game.add_fruit();
				}
			}
			if (fruit != null)
			{
				Vector3 apos = fruit.transform.localPosition;
				apos.x = Mathf.SmoothDamp(apos.x, 0.250f, ref fpos_dmp.x, 0.0625f, 500.0f);
				apos.y = Mathf.SmoothDamp(apos.y, 0.0f, ref fpos_dmp.y, 0.0625f, 500.0f);
				apos.z = Mathf.SmoothDamp(apos.z, 1.000f, ref fpos_dmp.z, 0.0625f, 500.0f);
				fruit.transform.localPosition = apos;
			}

			return;
		}

		// MATERIAL
		GetComponent<Renderer>().material.color = new Color (0, 0, 0, fade_in);

		// FRUIT
		if (fruit != null)
		{
			Vector3 apos = fruit.transform.localPosition;

			// Height runs from 2.75 at fade_in=0 down to about -0.25 at fade_in=1. The abs(cos) term hits
			// zero at fade_in 1/6, 1/2 and 5/6, giving three bounces, and the cos(fade_in*1.57) envelope
			// shrinks each bounce toward zero.
			apos.y = (Mathf.Abs(Mathf.Cos(fade_in * 1.57f * 6) * 3) * Mathf.Cos(fade_in * 1.57f)) - 0.250f;

			fruit.transform.localPosition = apos;

			if (bounced == false)
			{
				// The gap between 0.3 and 0.4 means a bounce must rise clear before the next
				// impact sound, so each landing plays once.
				if (apos.y < 0.3f)
				{
					game.GetComponent<AudioSource>().PlayOneShot(game.sound_fruit_impact);
					bounced = true;
				}
			}
			else
			{
				if (apos.y > 0.4f)
				{
					bounced = false;
				}
			}

		}
	}
}
