/*
 * Each frame, copies the runner's distance and power and the shared game data's fruit count into
 * HUD text, and drives several timed panels: a prize message, coin and score multiplier panels
 * with shrinking life bars, the save-me countdown, and a row of collected letters. Start looks up
 * the child transforms by name, so the public start_, stop_ and show_letters methods rely on Start
 * having run first. Those methods only set a timer or zoom value and show a panel; Update counts
 * each value down by Time.deltaTime and hides or rescales the panel. Blinking uses bit 16 of a
 * tick count at 60 per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class hud_run : MonoBehaviour
{
	private		runner			_game;
	private		Transform		saveme;
	private		Transform		letters;
	private		Text			meters;
	private		Text			fruits;
	private		Text			power;
	private		Text			bonus;
	/// <summary>
	/// Seconds left to show the letters row after show_letters; set to 2 and counted down in
	/// Update.
	/// </summary>
	private		float			show_letters_time;
    private		Transform		panel_coin_mult;
    private		Transform		panel_score_mult;
    private		Transform		panel_coin_life;
    private		Transform		panel_score_life;
    /// <summary>
    /// Seconds left of the pop-in scale animation; start_ methods set 1, stop_ methods set 0 to
    /// halt it.
    /// </summary>
    private		float			panel_coin_mult_zoom;
    private		float			panel_score_mult_zoom;


    private		game_data		_gamedata;

	/// <summary>
	/// Assigned from outside this class and must have a child named "text"; its visibility is timed
	/// by prize_time.
	/// </summary>
	public		Transform		prize_txt;
	private		float			prize_time;

	void Start ()
	{
		_game = GameObject.Find("game").GetComponent<runner>();

        _gamedata = game_data.Instance();

		meters = transform.Find("meters").GetComponent<Text>();
		fruits = transform.Find("fruits").GetComponent<Text>();
		power = transform.Find("power").GetComponent<Text>();
		saveme = transform.Find("saveme");
		letters = transform.Find("letters");
		bonus = letters.Find("bonus").GetComponent<Text>();
		// The letters row stays hidden until show_letters is called.
		letters.gameObject.SetActive(false);

		panel_coin_mult = transform.Find("Panel_coin_mult");
		panel_coin_life = panel_coin_mult.Find("life");
		panel_coin_mult.gameObject.SetActive(false);

		panel_score_mult = transform.Find("Panel_score_mult");
		panel_score_life = panel_score_mult.Find("life");
		panel_score_mult.gameObject.SetActive(false);

		prize_txt.gameObject.SetActive(false);
	}

	public void show_prize(string txt)
	{
		prize_txt.Find("text").gameObject.GetComponent<Text>().text = txt;
		// Update counts this down and hides the prize text once it reaches zero, so each call
		// restarts a 2.5 second display.
		prize_time = 2.5f;
		prize_txt.gameObject.SetActive(true);
	}

	public void start_coin_multiplier(int multiplier)
	{
		panel_coin_mult_zoom = 1f;
		panel_coin_mult.gameObject.SetActive(true);
		panel_coin_mult.Find("text").GetComponent<Text>().text = "x" + multiplier;
	}

	public void stop_coin_multiplier()
	{
		panel_coin_mult_zoom = 0f;
		panel_coin_mult.gameObject.SetActive(false);
	}

	public void start_score_multiplier(int multiplier)
	{
		panel_score_mult_zoom = 1f;
		panel_score_mult.gameObject.SetActive(true);
		panel_score_mult.Find("text").GetComponent<Text>().text = "x" + multiplier;
	}

	public void stop_score_multiplier()
	{
		panel_score_mult_zoom = 0f;
		panel_score_mult.gameObject.SetActive(false);
	}

	void Update ()
	{
		// The int cast drops the fraction, so 12.9 meters shows as "12".
		meters.text = ((int)_game.meters).ToString();
		fruits.text = _gamedata.fruits.ToString();
		power.text = "x" + _game.get_power().ToString();

		if (prize_time > 0)
		{
			prize_time -= Time.deltaTime;
			if (prize_time <= 0)
				prize_txt.gameObject.SetActive(false);
		}

		// Bit b of letters_mask shows the character at index b, otherwise an underscore; a mask of
		// 5 sets bits 0 and 2 and gives "P_I______".
		string letters_word		= "PRIRELIOS";
		string shown_letters	= string.Empty;
		for (int b = 0; b < 9; b++)
		{
			if ((_game.letters_mask & (1 << b)) != 0)
			{
				shown_letters += letters_word[b];
			}
			else
			{
				shown_letters += "_";
			}
		}
		bonus.text = shown_letters;

        RectTransform p;
        float val;
        // Real time in sixtieths of a second, so it ignores time scale; bit 16 flips every 16
        // ticks, which toggles the blinking panels about every 0.27 seconds.
        int ticks = (int)(Time.realtimeSinceStartup * 60);


        val = _game.get_multi_score_life();
        p = panel_score_life.GetComponent<RectTransform>();
        p.localScale = new Vector3(val, 1, 1);
        // The bar's width scales with val and its x offset is 30 * val, so val 0.5 gives half
        // width at x 15.
        p.anchoredPosition3D = new Vector3(30 - 30 * (1 - val), 0, 0);

        // Blinks only while remaining life is above 0 and at most 0.25; outside that range
        // visibility is left as the start_ and stop_ methods set it.
        if (val > 0 && val <= 0.25f)
        {
			if ((ticks & 16) == 0)
			{
            	panel_score_mult.gameObject.SetActive(false);
			}
			else
			{
            	panel_score_mult.gameObject.SetActive(true);
			}
        }

        val = _game.get_multi_coins_life();
        p = panel_coin_life.GetComponent<RectTransform>();
        p.localScale = new Vector3(val, 1, 1);
        p.anchoredPosition3D = new Vector3(30 - 30 * (1 - val), 0, 0);

        if (val > 0 && val <= 0.25f)
        {
			if ((ticks & 16) == 0)
			{
            	panel_coin_mult.gameObject.SetActive(false);
			}
			else
			{
            	panel_coin_mult.gameObject.SetActive(true);
			}
        }


        if (panel_coin_mult_zoom > 0)
        {
            panel_coin_mult_zoom -= Time.deltaTime;
            // Clamping to zero makes the last frame compute a scale of exactly 1.
            if (panel_coin_mult_zoom <= 0) panel_coin_mult_zoom = 0;

            // zoom 1 gives about 2.0, 0.5 about 1.71 and 0 gives 1, so the panel shrinks from
            // double size to normal over one second.
            float v = Mathf.Sin(1.57f * panel_coin_mult_zoom) + 1f;
            panel_coin_mult.transform.localScale = new Vector3(v, v, 1);
        }
        if (panel_score_mult_zoom > 0)
        {
            panel_score_mult_zoom -= Time.deltaTime;
            if (panel_score_mult_zoom <= 0) panel_score_mult_zoom = 0;

            float v = Mathf.Sin(1.57f * panel_score_mult_zoom) + 1f;
            panel_score_mult.transform.localScale = new Vector3(v, v, 1);
        }

		if (_game.get_saveme_timer() > 0)
		{
			saveme.gameObject.SetActive(true);
			// Bar width is timer / 3, so a 3 second timer is full width and 1.5 seconds is half.
			saveme.Find("Panel_tm").transform.localScale = new Vector3(_game.get_saveme_timer() / 3f, 1, 1);
			saveme.Find("Panel_lives").Find("text").gameObject.GetComponent<Text>().text = "x" + _gamedata.lives.ToString();

		}
		else
		{
			saveme.gameObject.SetActive(false);
		}

		// The row blinks only when all nine letter bits are set; with fewer it just stays shown
		// until the timer ends.
		if (show_letters_time > 0)
		{
			bool all_letters = false;
			int mask	= _game.get_letters_mask();
			int count	= 0;
			for (int b = 0; b < 9; b++)
			{
				if ((mask & (1 << b)) != 0)
				{
					count++;
				}
			}
			if (count >= 9) all_letters = true;
			if (all_letters)
			{
				// Blink phase comes from the remaining show time rather than real time, so it
				// restarts with each show_letters call.
				int lt = (int)(show_letters_time * 60);
				if ((lt & 16) == 0)
				{
					letters.gameObject.SetActive(false);
				}
				else
				{
					letters.gameObject.SetActive(true);
				}
			}
			show_letters_time -= Time.deltaTime;
			if (show_letters_time <= 0)
			{
				letters.gameObject.SetActive(false);
				if (all_letters)
				{
					// After a full set has been shown, the mask is cleared so the row starts empty
					// again.
					_game.letters_mask = 0;
				}
			}
		}
	}

	public void show_letters()
	{
		show_letters_time = 2f;
		letters.gameObject.SetActive(true);
	}
}
