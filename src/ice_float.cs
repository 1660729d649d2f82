/*
 * Runs one floating ice platform that drifts sideways between the visible screen edges, bobs and
 * wobbles, cracks in stages while the player stands on it, and can carry a timed fruit to collect.
 * Update does nothing unless the game state is 0 and there is no inactive time; it works the crack
 * countdown, the fruit animation and timer, and the drift, writing the new position into _pos.
 * LateUpdate then applies _pos together with a wobble rotation. touch, collect_fruit and
 * enable_fruit are called from outside to start cracking or to add or take the fruit, and they
 * expect children named "fruit", "fruit_shadow" and "fruit_timer".
 */
using UnityEngine;

public class ice_float : MonoBehaviour {
    /// <summary>
    /// Set from outside; when true before Start, initialize attaches the fruit through
    /// enable_fruit.
    /// </summary>
    public bool fruit;
    public bool fruit_collected;
    /// <summary>
    /// Set at collection to the whole seconds left on the fruit; Update gives one extra fruit per
    /// 0.125 second tick while it is positive.
    /// </summary>
    private int fruit_counter;
    private float collect_timer;

    /// <summary>
    /// Replaced every Update by the world x of the screen corner at the ice's depth.
    /// </summary>
    private float lim_x = 1.75f;
    private float lim_x_max = 9.5f;
    private float speed = 1f;
    private float angle;
    private float lmx;

    /// <summary>
    /// Counted down and clamped to the range 0 to 1 in each Update.
    /// </summary>
    public float enter_time = 1f;
    private bool visible = true;
    private float rot;


    /// <summary>
    /// Set from outside; the crack countdown and the death check run only while this is true.
    /// </summary>
    public bool player_over;
    private float hide_y;
    private float hide_y_spd;
    /// <summary>
    /// Seconds until the visible flag next toggles.
    /// </summary>
    private float timer;
    private bool initialized;
    private Vector3 _pos;
    private Vector3 _fspd;

    private game_billo game;

    private Transform f_shadow;
    private Transform f_timer;
    private Transform f_fruit;
    private Vector3 start_fruit_pos;

    // Use this for initialization
	void Start()
    {
        rot = 0;
        start_pos = this.transform.localPosition;
        // The starting speed is a random 0.35 to 0.6, so every ice first drifts toward positive x.
        speed = 0.35f + Random.value * 0.25f;
        _pos = this.transform.localPosition;
        visible = true;
        // The first visibility toggle comes after 8 to 18 seconds.
        timer = 8 + Random.value * 10f;
        hide_y = 0;
        initialize();

        game = GameObject.Find("game").GetComponent<game_billo>();
        foreach (AnimationState anim in this.transform.GetComponent<Animation>())
        {
            // Halves the playback speed of every clip on this object, including the crack clips.
            anim.speed = 0.5f;
        }
    }


    private Vector3 start_pos;
    private float fruit_time = 0;
    public float touch_timer = 0;
    private int touch_phase;
    private bool cracking;

    /// <summary>
    /// Plays "first" and restarts the crack countdown at 5 units with phase 0; the countdown only
    /// runs while player_over is true.
    /// </summary>
    public void touch()
    {
        this.transform.GetComponent<Animation>().Play("first");
        touch_timer = 5;
        touch_phase = 0;
        cracking = false;

        game.gameObject.GetComponent<AudioSource>().PlayOneShot(game.snd_icebreak);
    }

    private void initialize()
    {
        // Only the first call does anything, so a fruit enabled earlier is not set up twice.
        if (initialized)
            return;

        cracking = false;
        touch_timer = 5;
        touch_phase = 0;

        f_shadow = this.transform.Find("fruit_shadow");
        f_timer = this.transform.Find("fruit_timer");
        f_shadow.gameObject.SetActive(false);
        f_timer.gameObject.SetActive(false);

        if (fruit)
        {
            enable_fruit();
        }
        initialized = true;
    }

    public void collect_fruit()
    {
        if (fruit)
        {
            if (fruit_time > 0)
            {
                f_shadow.gameObject.SetActive(false);
                f_timer.gameObject.SetActive(false);

                // Whole seconds left become bonus fruit: 7.8 seconds gives 7 more on top of the
                // one added below.
                fruit_counter = Mathf.FloorToInt(fruit_time);
                fruit_time = 0;

                fruit_collected = true;
                start_fruit_pos = f_fruit.transform.localPosition;

                collect_timer = 0.25f;
                game.add_fruit();
                // Forces the fruit visible again, since in its last 3 seconds Update may have
                // blinked it off.
                f_fruit.GetComponent<Renderer>().enabled = true;

                // Parented to the camera so SmoothDamp in Update moves it toward a fixed point on
                // screen.
                f_fruit.transform.parent = Camera.main.transform;

            }
        }
    }

    public void enable_fruit()
    {
        // Looks the children up again so this also works when called before initialize.
        f_shadow = this.transform.Find("fruit_shadow");
        f_timer = this.transform.Find("fruit_timer");

        fruit = true;
        f_shadow.gameObject.SetActive(true);
        f_timer.gameObject.SetActive(true);
        // The fruit lasts 15 seconds before Update destroys it.
        fruit_time = 15;
        f_fruit = transform.Find("fruit");
    }

    // Update is called once per frame
    void Update()
    {
        if (game.get_state() != 0 || game.get_inactive_time() > 0)
            return;

        if (game.get_state() == 0)
        {
            if (cracking && player_over)
            {
                AnimationState cr = transform.GetComponent<Animation>()["crack_3"];
                Transform ply = this.transform.Find("billo");
                if (ply != null)
                {
                    // Once crack_3 has played past 0.1 seconds, the player child is detached from
                    // the ice and killed.
                    if (cr.time > 0.1f)
                    {
                        ply.transform.parent = null;
                        ply.GetComponent<player_billo>().die();
                        return;
                    }

                }
            }
        }


        if (player_over && touch_timer > 0)
        {
            // Scaled by game speed, so the ice cracks sooner when the game runs faster.
            touch_timer -= Time.deltaTime * game.get_speed();
            if (touch_timer <= 0)
            {
                Debug.Log("touch phase " + touch_phase);
                game.gameObject.GetComponent<AudioSource>().PlayOneShot(game.snd_icebreak);
                // Expiries play crack_1, crack_2 and crack_3 in turn, 2.5 units apart after the
                // first; crack_3 sets cracking for the death check above, and later phases only
                // play the sound.
                switch (touch_phase)
                {
                    case 0:
                        this.transform.GetComponent<Animation>().Play("crack_1");
                        break;
                    case 1:
                        this.transform.GetComponent<Animation>().Play("crack_2");
                        break;
                    case 2:
                        this.transform.GetComponent<Animation>().Play("crack_3");
                        cracking = true;
                        break;
                }
                touch_timer = 2.5f;
                touch_phase++;
            }

        }


        // FRUIT STUFF!
        if (fruit)
        {
            if (fruit_collected)
            {
                Vector3 npos = f_fruit.transform.localPosition;
                // Eases the fruit toward (0.25, 0, 0.2) in camera space with about 0.03 seconds of
                // smoothing and a top speed of 500.
                npos.x = Mathf.SmoothDamp(npos.x, 0.25f, ref _fspd.x, 0.03125f, 500f);
                npos.y = Mathf.SmoothDamp(npos.y, 0.0f, ref _fspd.y, 0.03125f, 500f);
                npos.z = Mathf.SmoothDamp(npos.z, 0.2f, ref _fspd.z, 0.03125f, 500f);
                f_fruit.transform.localPosition = npos;

                collect_timer -= Time.deltaTime;
                if (collect_timer <= 0)
                {
                    // A counter of 2 gives two more fruits over two ticks and then destroys the
                    // fruit; a counter of 0 destroys it on the first tick with no extra fruit.
                    if (fruit_counter > 0) game.add_fruit();
                    fruit_counter--;
                    collect_timer = 0.125f;

                    f_fruit.transform.parent = this.transform;
                    f_fruit.transform.localPosition = start_fruit_pos;
                    // Each tick puts the fruit back at its spot on the ice and reparents it to the
                    // camera, so it flies in again.
                    f_fruit.transform.parent = Camera.main.transform;

                    if (fruit_counter <= 0)
                    {
                        Destroy(f_fruit.gameObject);
                        fruit = false;
                    }
                }
            }
            if (fruit_time > 0)
            {
                fruit_time -= Time.deltaTime;
                if (fruit_time <= 3f)
                {
                    int ct = (int)(Time.realtimeSinceStartup * 60);
                    // In the last 3 seconds the fruit blinks, its renderer flipping every 16
                    // sixtieths of a real second.
                    f_fruit.GetComponent<Renderer>().enabled = ((ct & 16) != 0) ? true : false;
                }

                if (fruit_time <= 0)
                {
                    Destroy(this.transform.Find("fruit").gameObject);
                    f_shadow.gameObject.SetActive(false);
                    f_timer.gameObject.SetActive(false);
                }

                f_timer.gameObject.GetComponent<TextMesh>().text = ((int)fruit_time).ToString();
            }
        }


		Vector3 corner;
		// The top-right screen corner is projected to the ice's depth, and the absolute x becomes
		// the drift bound used on both sides.
		Vector3 screen_lim = new Vector3(Screen.width, Screen.height, _pos.z - Camera.main.transform.localPosition.z);
		corner = Camera.main.ScreenToWorldPoint(screen_lim);
		lim_x = Mathf.Abs(corner.x);

		if (timer > 0)
		{
			timer -= Time.deltaTime;
			if (timer <= 0)
			{
				// After each toggle the ice stays hidden for 1 to 2 seconds or visible for 5 to
				// 10.
				visible ^= true;
				if (!visible)
				{
					timer = 1f + Random.value * 1f;
				}
				else
				{
					timer = 5f + Random.value * 5f;
				}
			}
		}

        if (enter_time > 0)
        {
            enter_time -= Time.deltaTime;
        }

        enter_time = Mathf.Clamp(enter_time, 0, 1f);

		angle += Time.deltaTime;
        if (game.get_state() != 1)
        {
            _pos.x += Time.deltaTime * speed * game.get_speed();
            lmx = lim_x;
            if (speed > 0 && _pos.x > lmx)
            {
                // On reaching a bound, the direction flips with a new random magnitude of 0.35 to
                // 0.6.
                speed = -(0.35f + Random.value * 0.25f);
            }
            else
            if (speed < 0 && _pos.x < -lmx)
            {
                speed = 0.35f + Random.value * 0.25f;
            }
        }

        // Bobs with amplitude 0.075 and a period of about 4.2 seconds.
        _pos.y = Mathf.Sin(angle * 1.5f) * 0.075f;
    }

    void LateUpdate()
    {
        // Each axis wobbles by up to 3 degrees at its own rate, and rot is added to the yaw.
        transform.rotation = Quaternion.Euler((3 * Mathf.Cos(angle * 2.5f)), (3 * Mathf.Cos(angle * 1.17f) + rot), 3 * Mathf.Sin(angle * 2.75f));
		transform.localPosition = new Vector3(_pos.x, _pos.y, _pos.z);
    }
}
