/*
 * Drives a wilting countdown. malus starts particles and stretches the animation over wilt_time,
 * revive plays it backward and clears the countdown, and reset rewinds it. Update freezes the
 * animation while game_cocca's state is nonzero and calls die when the countdown expires in state
 * 0.
 */
using UnityEngine;

public class vaso : MonoBehaviour {
	ParticleSystem ptc;
	public float malus_time = 0;
	float malus_power = 0;
	
	Animation anim;
	
	game_cocca game;

	bool was_paused = false;
	float save_speed = 0;
	
	// Use this for initialization
	void Start () {
		ptc = transform.Find("ptc").GetComponent<ParticleSystem>();
		ptc.enableEmission = false;
		
		anim = GetComponent<Animation>();
		
		GameObject game_obj = GameObject.Find("game");
		game = game_obj.GetComponent<game_cocca>();
	}
	
	public void reset()
	{
		malus_time = 0;
		malus_power = 0;
		// Speed 0 holds every clip at its first frame.
		foreach (AnimationState state in anim)
		{
			state.time = 0;
			state.speed = 0;
		}
		
		ptc.enableEmission = false;
	}
	
	public void malus(float wilt_time)
	{
		malus_time = wilt_time;
		malus_power = 1;
		ptc.enableEmission = true;
		anim.Play();
		foreach (AnimationState state in anim)
		{
			// Animation always takes wilt_time seconds to cover 2 seconds of clip, matching the
			// countdown.
			state.speed = 2.0f / wilt_time;
			// A negative time is clamped to 0 so the clip starts forward from its first frame.
			if (state.time < 0)
			{
				state.time = 0;
			}
		}
	}
	
	public void revive()
	{
		transform.localScale = new Vector3(1, 1, 1);
		
		malus_time = 0;
		malus_power = 0;
		ptc.enableEmission = false;
		
		foreach (AnimationState state in anim)
		{
			// Rewinds from at most 2 seconds at normal speed backward. For example, wilt_time 4
			// gives a malus speed of 0.5.
			if (state.time > 2)
			{
				state.time = 2;
			}
			state.speed = -1;
		}
	}

	// Update is called once per frame
	void Update () {
		// Speed is saved only on the first paused frame, as one value shared by all clips, so
		// later paused frames don't overwrite it with 0.
		if (game.get_state() != 0)
		{
			foreach (AnimationState state in anim)
			{
				if (!was_paused)
				{
					save_speed = state.speed;
				}
				state.speed = 0;
			}
			
			was_paused = true;
			return;
		}
		
		if (was_paused)
		{
			foreach (AnimationState state in anim)
			{
				state.speed = save_speed;
			}
			was_paused = false;
		}
		
		// Once malus_time reaches zero or below, this branch stops, so die is called once per
		// countdown.
		if (game.get_state() == 0 && malus_time > 0)
		{
			malus_time -= Time.deltaTime;
			if (malus_time <= 0)
			{
				game.die();
			}
		}
	}
}
