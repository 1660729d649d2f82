/*
 * Runs an AR scene with two animated characters. An intro holds a front image for 2 s, fades it
 * out over about a second, and then activates both characters. The tracking callbacks found and
 * lost pick an animation and a voice clip (Italian or English by system language) and fade the
 * hint text in or out. Taps queue a replay after 0.25 s, and timers also change animations on
 * their own. Flags and timers such as fade_in, time_front, wait_change and book_play are shared by
 * Update, the callbacks and button_click, and Start must run first because they rely on _gamedata
 * and input_class, which it sets.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

public class bracelet : MonoBehaviour {
	
	
	public Camera				camera;

	public Image				instructions;

	public Image				autofoc;
	
	public Transform			back_button;
	public Transform			rec_button;
	public Text					rec_text;
	
	public Image				rec_dot;
	
	public Text					aftext;
	public RawImage				front;
	public Text					text;
	public AudioClip			sound_select;
	
	public GameObject			target;	
	public GameObject			target_emozioni;	
	
	public Transform			ptc_cloud;
	
	public AudioSource			audio_source;
	public Transform			zzz;
	public Transform			crunch;
	public AudioClip			sound_crunch;
	public AudioClip			sound_snore;
	
	public Transform			emozione;
	
	
	
	bool						fade_in;
	float						factor_idle;
	float						target_idle;
	
	float						dmp_fct;
	
	bool						pressed;
	float						time_wait_click;
	
	float						alpha;
	float						aspd;
	
	game_data					_gamedata;
	
	public AudioClip			music;
	
	input 						input_class;
	
	bool						exit;
	
	/// <summary>
	/// -1 means the clock hour is used in play_anim_emozioni; any other value replaces the hour,
	/// while the day still comes from the clock.
	/// </summary>
	public int					overwrite_hour = -1;
	
	GameObject					arcamera;
	
	HeadLookController			hc;
	HeadLookController			hc_emozioni;
	
	float						factor_time = 0.5f;
	
	float						book_play;
	
	bool						recording;
	bool						recording_supported;
	
	// lista delle animazioni
	static string[]	anims = new string[6] { 
		"AR_saluto" ,
		"AR_amici" ,
		"AR_squadra" ,
		"AR_portami" ,
		"AR_amico" ,
		"AR_magia" ,
		  
	};
	
	// lista delle animazioni emozioni
	static string[]	anims_emozioni = new string[10] { 
		"EM_cometichiami" ,
		"EM_giochiamo" ,
		"EM_pisolino" ,
		"EM_polarmagia" ,
		"EM_resticonme" ,
		"EM_spuntino" ,
		"EM_supercontento" ,
		"EM_tipetto" ,
		"EM_tivogliobene" ,
		"EM_vuoiballare" ,
		  
	};
	
	/// <summary>
	/// Indexed by current_anim, so each of these arrays must hold at least anims.Length (6) clips.
	/// </summary>
	public AudioClip[]		voices;
	public AudioClip[]		voices_eng;
	
	/// <summary>
	/// Indexed by current_emo_anim, which ranges from 0 to 9, so each of these arrays needs 10
	/// clips.
	/// </summary>
	public AudioClip[]		voices_emozioni;
	public AudioClip[]		voices_emozioni_english;
	
	public bool				emozioni;
	int						current_anim;
	
	/// <summary>
	/// Seconds of lost tracking, counted after the intro ends, before the autofocus hint objects
	/// are switched on.
	/// </summary>
	float					time_auto = 10f;
	
	/// <summary>
	/// time_front drives the fade of the front image and starts counting only after time_wait_front
	/// reaches 0.
	/// </summary>
	float					time_front = 1.1f;
	float					time_wait_front = 2f;
	
	int						current_emo_anim;
	
	/// <summary>
	/// Countdown to an automatic switch of the normal animation; each play re-rolls it to 10–20 s.
	/// </summary>
	float					change_time = 15f;
	float					wait_change = 1f;
	
	/// <summary>
	/// Counts emotion plays since the last found; after 3 plays, the emotion character plays from
	/// the normal list instead.
	/// </summary>
	int						first_emotions;
	
	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();

		_gamedata.set_music( music, true );
		
		input_class		= gameObject.GetComponent<input>();

		// Both characters stay hidden until the intro countdown in Update reactivates them, and
		// the hints start transparent and inactive.
		target.gameObject.SetActive( false );
		target_emozioni.gameObject.SetActive( false );
		
		aftext.color	= new Color( 1f, 1f, 1f, 0f );
		aftext.gameObject.SetActive( false );

		autofoc.color	= new Color( 1f, 1f, 1f, 0f );
		autofoc.gameObject.SetActive( false );

		target.gameObject.GetComponent<Animator>().SetFloat( "ar_idle", 0f );
		target.gameObject.GetComponent<Animator>().SetFloat( "washing", 0f );
		target.gameObject.GetComponent<Animator>().SetFloat( "extra1", 0f );
		target.gameObject.GetComponent<Animator>().SetFloat( "extra2", 0f );
		target.gameObject.GetComponent<Animator>().Play( "AR_idle" );
		hc				= target.gameObject.GetComponent<HeadLookController>();

		target_emozioni.gameObject.GetComponent<Animator>().SetFloat( "ar_idle", 0f );
		target_emozioni.gameObject.GetComponent<Animator>().SetFloat( "washing", 0f );
		target_emozioni.gameObject.GetComponent<Animator>().SetFloat( "extra1", 0f );
		target_emozioni.gameObject.GetComponent<Animator>().SetFloat( "extra2", 0f );
		target_emozioni.gameObject.GetComponent<Animator>().Play( "AR_idle" );
		hc_emozioni		= target_emozioni.gameObject.GetComponent<HeadLookController>();
		
		Animator				animator_emozioni = target_emozioni.gameObject.GetComponent<Animator>();
		
		// Gives the sleep and eat state behaviours of the emotion animator this object as actor;
		// play_anim_emozioni repeats this before each emotion play.
		start_sleep[]			sleep_states = animator_emozioni.GetBehaviours<start_sleep>();
		foreach( start_sleep s in sleep_states )
		{
			s.actor = gameObject;
		}
		
		start_eat[]				eat_states = animator_emozioni.GetBehaviours<start_eat>();
		foreach( start_eat s in eat_states )
		{
			s.actor = gameObject;
		}
		
		back_button.gameObject.SetActive( false );
		
		recording			= false;
		recording_supported	= false;

	}

	
	public void	found( int _id )
	{

		// Reset before playing, so the first three plays after each new detection use the emotion
		// list.
		first_emotions		= 0;
		
		// Clearing fade_in makes Update fade the hints out and lets taps, replays and automatic
		// changes run again.
		fade_in		= false;
		
		switch( _id )
		{
		// Id 0 spawns a particle cloud scaled to 200 at the normal character and plays the next
		// normal animation, and id 1 plays the emotion animation; any other id only clears the two
		// fields above.
		case 0:
			Transform ptc		=	Instantiate( ptc_cloud, new Vector3(0f, 0f, 0f), new Quaternion( 0f, 0f, 0f, 0f ) );
			ptc.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().startSize	= 200f;
			ptc.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().startSize	= 200f;
			ptc.transform.localScale = new Vector3( 200f, 200f, 200f );
			ptc.transform.position = target.transform.position;
			
			play_anim();
			
			emozioni = false;
			break;
			
		case 1:
			play_anim_emozioni();
			emozioni = true;
			break;
		}
		
	}

	// animazione normale
	void		play_anim()
	{
		SystemLanguage lang 				= Application.systemLanguage;
		// Blocks tap replays for 0.125 s; Update counts this down only while the input is
		// released.
		wait_change							= 0.125f;
		gameObject.GetComponent<AudioSource>().Stop();
		
		// Steps forward by 1 + floor(Random.value * 2), normally 1 or 2, and wraps over the 6
		// names: from 5, a step of 2 gives 7 % 6 = 1, so the same animation never repeats back to
		// back.
		current_anim						+= 1 + Mathf.FloorToInt( Random.value * 2f );
		current_anim						%= anims.Length;
		
		target.gameObject.GetComponent<Animator>().Play( anims[ current_anim ] );
		
		// The voice clip shares the animation index; any language other than Italian gets the
		// English clip.
		audio_source.PlayOneShot( lang == SystemLanguage.Italian ? voices[ current_anim ] : voices_eng[ current_anim ] );
				
		// Schedules the next automatic change in 10–20 s and the next idle-blend re-roll in 2–6 s.
		change_time				= 10f + Random.value * 10f;
		factor_time				= 2f + Random.value * 4f;
	}
	
	// animazione emozioni
	void		play_anim_emozioni()
	{
		
		Animator				animator_emozioni = target_emozioni.gameObject.GetComponent<Animator>();
		
		start_sleep[]			sleep_states = animator_emozioni.GetBehaviours<start_sleep>();
		foreach( start_sleep s in sleep_states )
		{
			s.actor = gameObject;
		}
		
		start_eat[]				eat_states = animator_emozioni.GetBehaviours<start_eat>();
		foreach( start_eat s in eat_states )
		{
			s.actor = gameObject;
		}
		
		// Stops leftover sleep and eat particles; em_sleep and em_eat turn emission back on.
		zzz.gameObject.GetComponent<ParticleSystem>().enableEmission = false;
		crunch.gameObject.GetComponent<ParticleSystem>().enableEmission = false;
				
		wait_change							= 0.125f;
		gameObject.GetComponent<AudioSource>().Stop();

		System.DateTime 	currentDate		= System.DateTime.Now;
		
		int hour			= currentDate.Hour;
		int day				= currentDate.Day;

		if ( overwrite_hour != -1 )
		{
			hour			= overwrite_hour;
		}

		// Picks by hour plus day from the 8 indices, which leave out 2 and 5: hour 10 on day 15
		// gives 25 % 8 = 1, so vals[1] = 1. Indices 2 and 5 are reached only through the time
		// windows below.
		int[]	vals		= new int[] { 0, 1, 3, 4, 6, 7, 8, 9 };

		current_emo_anim	= vals[ ( hour + day ) % 8 ];

		// From 20:00 to 07:59 index 2 wins, and from 12:00 to 14:59 index 5 wins; otherwise the
		// hour-plus-day pick stands.
		if ( hour >= 20 || hour <= 7 ) 
		{
			current_emo_anim = 2;
		}
		
		if ( hour >= 12 && hour <= 14 ) 
		{
			current_emo_anim = 5;
		}
		
		SystemLanguage lang 		= Application.systemLanguage;

		Debug.Log( " anim -> " + anims_emozioni[ current_emo_anim ] ) ;
		
		// Plays 1 to 3 after a detection show and voice the emotion; later replays fall back to
		// the normal list on the emotion character.
		if ( first_emotions < 3 )
		{
		
			first_emotions++;

			emozione.gameObject.GetComponent<emozione>().turnon( current_emo_anim );
			
			target_emozioni.gameObject.GetComponent<Animator>().Play( anims_emozioni[ current_emo_anim ] );

			if ( lang == SystemLanguage.Italian ) 
			{
				audio_source.PlayOneShot( voices_emozioni[ current_emo_anim ] );
			}
			else 
			{
				audio_source.PlayOneShot( voices_emozioni_english[ current_emo_anim ] );
			}
		}
		else
		{
			current_anim						+= 1 + Mathf.FloorToInt( Random.value * 2f );
			current_anim						%= anims.Length;
		
			target_emozioni.gameObject.GetComponent<Animator>().Play( anims[ current_anim ] );
		
			audio_source.PlayOneShot( lang == SystemLanguage.Italian ? voices[ current_anim ] : voices_eng[ current_anim ] );
		}
				
		change_time				= 10f + Random.value * 10f;
		factor_time				= 2f + Random.value * 4f;
	}
	
	public void lost( int _id )
	{
		// Continuous autofocus is set only on the first loss after a detection, while fade_in is
		// still false.
		if ( !fade_in )
		{
			Vuforia.CameraDevice.Instance.SetFocusMode( Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO );
		}		
		
		fade_in		=	true;

		// Once the intro and the time_auto wait are over, the hints appear at full opacity at
		// once; on earlier losses, Update shows them instead.
		if ( time_front <= 0f && time_auto <= 0f )
		{
			if ( aftext != null )
			{
				aftext.gameObject.SetActive( true );
				aftext.color	= new Color( 1f, 1f, 1f, 1f );
			}

			if ( autofoc != null )
			{
				autofoc.gameObject.SetActive( true );
				autofoc.color	= new Color( 1f, 1f, 1f, 1f );
			}
		}
		
		if ( emozione != null )
		{
			emozione.gameObject.GetComponent<emozione>().turnoff();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Lets the emotion path run from the keyboard, without a tracked target.
		if ( Input.GetKeyUp( KeyCode.F1 ) )
		{
			found( 1 );
		}
		
		if ( Input.GetKeyUp( KeyCode.F2 ) )
		{
			lost( 1 );
		}
	
		if ( time_wait_click > 0f )
		{
			time_wait_click -= Time.deltaTime;
		}
		
		// A queued replay counts down only after the click wait, the intro and the change lockout,
		// and only while the target is tracked; at zero, the current mode plays its next
		// animation.
		if ( time_wait_click <= 0f 
			&& time_front <= 0f && !fade_in && wait_change <= 0f && book_play > 0f )
		{
			book_play -= Time.deltaTime;
			if ( book_play <= 0f )
			{
				if ( emozioni ) { play_anim_emozioni(); } else { play_anim(); }
			}
		}
		
		// pressed makes each press act once, until the input is released.
		if ( input_class.get_click( 0 ) )
		{
			if ( time_wait_click <= 0f && !pressed )
			{
				pressed = true;
				// A tap during the 2 s hold skips the rest of it: time_front jumps to 1, so the
				// front image starts fading at once.
				if ( time_front > 1f ) {
					time_wait_front = 0f;
					time_front = 1f;
					transform.GetChild(0).GetComponent<AudioSource>().PlayOneShot( sound_select );
				}
				
				// Queues a replay 0.25 s later, only when nothing blocks it and no replay is
				// already pending.
				if ( time_front <= 0f && !fade_in && wait_change <= 0f && book_play <= 0f )
				{
					transform.GetChild(0).GetComponent<AudioSource>().PlayOneShot( sound_select );
					book_play = 0.25f;
				}
			}
		}
		else
		{
			if ( wait_change > 0f )
			{
				wait_change -= Time.deltaTime;
			}
			
			pressed = false;
		}
		
		if ( !exit )
		{
			// Counts the shared white fade down and clamps it at exactly 0.
			if ( _gamedata.fade_white > 0f ) {
				_gamedata.fade_white -= Time.deltaTime;
				if ( _gamedata.fade_white <= 0f ) {
					_gamedata.fade_white	= 0f;
				}
			}
		}
		
		if ( time_front <= 0f )
		{
			// Escape leads to the room scene only after the intro and the white fade have ended.
			if ( _gamedata.fade_white <= 0f && Input.GetKeyDown( KeyCode.Escape ) )
			{
				GetComponent<AudioSource>().PlayOneShot( sound_select );
				Application.LoadLevel( "room" );
				return;
			}

			if ( _gamedata.fade_white <= 0f )
			{
				if ( fade_in )
				{
					// alpha eases toward 1 while the target is lost and toward 0 once it is found,
					// with 0.25 s smoothing.
					alpha = Mathf.SmoothDamp( alpha, 1f, ref aspd, 0.25f, 500f );	
					
					// time_auto runs only while the target is lost, so the hints switch on after
					// 10 s of loss.
					if ( time_auto > 0f )
					{
						time_auto -= Time.deltaTime;
						
						if ( time_auto <= 0f )
						{
							aftext.gameObject.SetActive( true );
							autofoc.gameObject.SetActive( true );
						} 
					}
				}
				else
				{
					alpha = Mathf.SmoothDamp( alpha, 0f, ref aspd, 0.25f, 500f );	
				}
				
				autofoc.color		= new Color( 1f, 1f, 1f, alpha );
				// The instructions reach only a quarter of the hint opacity.
				instructions.color	= new Color( 1f, 1f, 1f, alpha/4f );
				text.color			= new Color( 1f, 1f, 1f, alpha );
				aftext.color		= new Color( 1f, 1f, 1f, alpha );
				// Voice volume falls as the hints fade in, so speech goes quiet when the target is
				// lost.
				audio_source.volume	= 1f - alpha;
	
			}
		}else
		{
			// Intro: a 2 s hold, then time_front runs down; at zero, both characters turn on and
			// the 10 s time_auto wait restarts.
			if ( time_wait_front > 0f )
			{
				time_wait_front -= Time.deltaTime;
			}
			else
			{
				time_front -= Time.deltaTime;
				if ( time_front <= 0f )
				{
					target.gameObject.SetActive( true );
					target_emozioni.gameObject.SetActive( true );

					time_auto = 10f;
				}
			}
			
			// The front image stays opaque until time_front drops to 1; after that, its alpha
			// equals time_front, so the fade lasts 1 s.
			if ( time_front <= 1f )
			{
				front.color	= new Color( 1f, 1f, 1f, time_front );
			}
			else
			{
				front.color	= new Color( 1f, 1f, 1f, 1f );
			}
		}
		
		if ( recording )
		{
			// Bit 3 of the frame count flips every 8 frames, so the button and dot blink on a
			// 16-frame cycle.
			int frame = Time.frameCount;
			Color rec_color = rec_button.gameObject.GetComponent<Image>().color;
			rec_color.a = ( ( frame & 8 ) == 0 ? 0f : 0.1f );
			rec_button.gameObject.GetComponent<Image>().color = rec_color;
			rec_dot.color = new Color( 1f, 0f, 0f, ( ( frame & 8 ) == 0 ? 0f : 0.2f ) );
			rec_text.color = new Color( 0f, 0f, 0f, 0f );
		}
		else
		{
			Color rec_color = rec_button.gameObject.GetComponent<Image>().color;
			rec_color.a = 1f;
			rec_button.gameObject.GetComponent<Image>().color = rec_color;
			rec_dot.color = new Color( 1f, 0f, 0f, 1f );
			rec_text.color = new Color( 0f, 0f, 0f, 1f );
		}
		
		// Points the normal character's head look at the camera's local position every frame.
		hc.target		= camera.transform.localPosition;

		// animazione idle
		
		if ( factor_time > 0f )
		{
			// When this timer runs out, a new idle blend target in [0, 0.5] is picked, and the
			// next re-roll is set 4–8 s later.
			factor_time		-= Time.deltaTime;
			if ( factor_time <= 0f )
			{
				factor_time = 4f + Random.value * 4f;
				target_idle = Random.value * 4f * 0.125f;
			}
		}
		
		// cambio animazione automatica
		
		if ( !fade_in && change_time > 0f )
		{
			// Automatic changes run only while the target is tracked and only for the normal
			// animation; in emotion mode the timer just runs out.
			change_time -= Time.deltaTime;
			if ( change_time <= 0f )
			{
				if ( !emozioni )
				{
					play_anim();
				}
			}
		}
		
	}

	public void LateUpdate()
	{
		if ( target.gameObject.activeSelf )
		{
			Animator anim = target.gameObject.GetComponent<Animator>();

			// Eases factor_idle toward target_idle with 0.5 s smoothing.
			factor_idle		= Mathf.SmoothDamp( factor_idle, target_idle, ref dmp_fct, 0.5f, 500f );
			
			anim.SetFloat( "ar_idle", factor_idle );
		}
		
		if ( target_emozioni.gameObject.activeSelf )
		{
			Animator anim = target_emozioni.gameObject.GetComponent<Animator>();

			// With both characters on, the value was already damped above for this frame.
			if ( !target.gameObject.activeSelf ) factor_idle	= Mathf.SmoothDamp( factor_idle, target_idle, ref dmp_fct, 0.5f, 500f );
			
			anim.SetFloat( "ar_idle", factor_idle );
		}
		
	}	
	
	public void		button_click( int[] fn )
	{
		// Button presses are ignored during the intro and during the white fade.
		if ( time_front > 0f )
		{
			return;
		}

		if ( _gamedata.fade_white > 0f ) {
			return;
		}

		// fn[0] is the function_id sent by canvas_button_b.
		switch( fn[ 0 ] )
		{
			// 1255 triggers one autofocus pass, 250 plays the click sound and blocks screen taps
			// for 0.25 s, and 255 returns to the room scene.
			case 1255:
				transform.GetComponent<AudioSource>().PlayOneShot( sound_select );
				Vuforia.CameraDevice.Instance.SetFocusMode( Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO );
				break;
				
			case 250:
				// Setting time_wait_click and pressed keeps this same tap from also queuing a
				// replay in Update.
				time_wait_click	= 0.25f;
				pressed			= true;
				transform.GetComponent<AudioSource>().PlayOneShot( sound_select );
				break;
				
			case 255:
				transform.GetComponent<AudioSource>().PlayOneShot( sound_select );
				Application.LoadLevel( "room" );
				break;
		}
	}
	
	public void	em_sleep()
	{
		// Restarts the sleep particles along with a snore; play_anim_emozioni turns emission off
		// again at the next emotion play.
		zzz.gameObject.GetComponent<ParticleSystem>().enableEmission = true;
		zzz.gameObject.GetComponent<ParticleSystem>().Play();
		
		transform.GetComponent<AudioSource>().PlayOneShot( sound_snore );
	}

	public void	em_eat()
	{
		// Restarts the crunch particles along with the crunch sound; the next emotion play turns
		// emission off again.
		crunch.gameObject.GetComponent<ParticleSystem>().enableEmission = true;
		crunch.gameObject.GetComponent<ParticleSystem>().Play();
		
		transform.GetComponent<AudioSource>().PlayOneShot( sound_crunch );
	}

}
