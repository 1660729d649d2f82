using UnityEngine;

public class runner : MonoBehaviour
{
	//------------------------------------------------------------------------
	// DECLARATIONS
	//------------------------------------------------------------------------
	private float tod_hour=1.0f;
	private float tod_day=0.0f;
	public Transform panel_dot=null;

	public Texture2D tod_texture;
	public Color ambient_color=new Color(1,1,1,1);
	
	private fruit_pattern []fr_patterns;
	
	public AudioClip sound_coin=null;
	public AudioClip sound_bonus=null;
	public AudioClip sound_swoosh=null;
	public AudioClip sound_jump=null;
	public AudioClip sound_roll=null;
	public AudioClip sound_impact=null;
	public AudioClip sound_click=null;
	public AudioClip sound_select=null;
	
	public Transform blocks_prefab;
	
	public Transform prefab_map;
	public Transform [] blocks_list; public Transform prefab_parameters;
	
	private pattern_record []initial_patterns;
	private int initial_patterns_counter;
	private int initial_patterns_offset;
	
	private pattern_record []pattern_ring;
	private int pattern_ring_pos;
	private int pattern_plr_ring_pos;
	
	private bool pressed;
	
	//World elements
	private Transform sky;
	
	//Tutorial buffers
	public Transform []tutorials;
	public Transform code_txt=null;
	public Transform prize_txt=null;
	private float prize_time=0;
	
	
	public Transform []code_cyphers;
	

	//Prefabs
	public Transform prefab_sky;
	public Transform []prefab_runners;
	public Transform []prefab_fruits;
	public Transform []prefab_letters;
	public Transform prefab_super;
	public Transform prefab_magnet;
	public Transform prefab_double_coin;
	public Transform prefab_triple_coin;
	public Transform prefab_quad_coin;
	public Transform prefab_double_score;
	public Transform prefab_triple_score;
	public Transform prefab_quad_score;
	public Transform prefab_double_jump;
	public Transform prefab_intro;
	
	//Gameplay variables
	public int letters_mask=0;
	
	private int []current_code;
	private int []rand_counters;
	
	
	//General buffers
	public int touching_pattern;
	
	private bool revive;
	
	private float speed_factor;
	
	private float saveme_timer;
	private float saveme_wait;
	
	private float z_base=90.0f;
	
	private float letter_counter;
	private float magnet_counter;
	private float double_coin_counter;
	private float triple_coin_counter;
	private float quad_coin_counter;
	private float super_counter;
	
	private int current_extra;
	private int []timers_extra;
	private int wait_extra;
	
	public float meters;
	private float hiscore_enter=1;
	public int power = 3;
	
	private int test_pattern_count;

	private float power_on;
	
	//Components
	private input input_class;
	
	private Transform layer;
	private Transform scores;
	private Transform hiscore;
	private Transform intro_canvas;
	
	private Transform intro_buttons;
	private Transform intro_codes;
	private Transform intro_shop;
	private Transform intro_questions;

	private Transform pause;
	private Transform hud;
	private Transform selection;	

	//Tutorial stuff
	private Transform tut_finger;
	private Transform tut_key;
	private float finger_timer;
	private int tut_step;
	
	private bool ad_caching=false;
	private bool ad_cached=false;
	private int ad_counter=0;

	private Transform sel_hero;
	private Transform sel_exit_hero;
	private Transform []sel_chars;
	private float []sel_spd;
	private float _off;
	private float off;
	private float offg;
	private float random_off;
	private float offc;
	private float tutorial_idle;
	
	//RANDOMNESS (next block, pattern, extras, letters, loot, etc.)
	private int env_counter=4;
	private int env_type;
	private int gnd_counter=4;
	private int fruit_type;
	private int gnd_type;
	
	private float easy_meters;
	
	private float intro_escaping=-1;
	private float wait_restart;
	
	//LEVEL MAP
	private int fruits_ringbuffer_size=8;
	private int counter;
	private int c_counter;
	private int h_counter;
	private int t_counter;
	private Transform []tmp_blocks;
	private Transform []blocks;
	private Transform []grounds;
	
	//VISUAL ELEMENTS
	private Transform intro;
	private Transform intro_minorca;
	private float mspd;
	private Transform main_camera;
	private Transform intro_camera;
	private Transform intro_camera_out;
	
	private Vector3 intro_camera_rot;
	
	private Vector3 ic_spd;
	private Vector3 ica_spd;
	
	private int n_blocks;
	private int n_tmp_blocks;
	private int n_grounds;
	
	private Vector2 curve_world;
	private Vector2 curve_spd;

	private float curve_factor=0.0f;
	private float curve_factor_spd;
	
	private game_data _gamedata;
	
	//Components
	private Canvas canvas;
	public AudioClip music;
	
	//Gameplay variables
	private parameters_run parms;
	private float die_wait;
	
	private Transform plr, plr_shadow;
	
	private fruit_row []fruit_buffer;
	
	private int coins_multiplier = 1;
	private int score_multiplier = 1;
	
	private int []tmp_fr_jumpers;
	private float []tmp_fr_jump_heights;
	
	private Transform text;
	private Transform restart_text;
	private Transform restart;
	
	private float pause_time;
	
	private int state;
	
	private int tiles_map_block_len;
	private int tiles_map_block;
	private int tiles_map_row;
	private napsmap tiles_map;
	
	//Prizes
	private float doublejump_time;
	private float magnet_time;
	private float flying_time;
	private float multiscore_time;
	private float multicoins_time;

	private float inactive_time = 0.25f;
	
	public int get_tut_step() {return(tut_step);}
	public Transform get_player() {return(plr);}
	
	public int get_power() {return(power);}
	
	public float get_power_on() {return(power_on);}
	
	public float get_magnet_time() {return(magnet_time);}
	public float get_doublejump_time() {return(doublejump_time);}
	public float get_flying_time() {return(flying_time);}
	
	public float get_speed_factor() {return(speed_factor+1);}
	
	public void destroy_obstacle(Transform ob)
	{
		if(plr.gameObject.GetComponent<player_run>().prefab_destroy!=null)
		{
			Instantiate(plr.gameObject.GetComponent<player_run>().prefab_destroy,ob.transform.position,Quaternion.Euler(0.0f,0.0f,0.0f));
		}
	}
	
	public float get_pause_time() {return(pause_time+wait_restart);}
	
	public float get_offset() {return(_off);}
	
	public int get_state() {return(state);}
	
	public Transform [] get_blocks() {return(blocks);}

	public bool consume_power()
	{
		bool consumed=false;
		if((power>0 && state==0) || state==20) 	{consumed=true;if(state!=20) {power=--_gamedata.power; _gamedata.save_player_stuff();}power_on=5.0f;}
		return(consumed);
	}
	
	public float get_saveme_timer() {return(saveme_timer);}

	//Main game
	void Start()
	{
#if UNITY_EDITOR
		UnityEditor.MonoImporter.SetExecutionOrder("app_initer",-102);
		UnityEditor.MonoImporter.SetExecutionOrder("game_data",-101);
#endif
		tod_hour=Random.value*1.0f;
		tod_day=Random.value*1.0f;
		
		//Initialize buffers
		timers_extra=new int[16];
		current_code=new int[6];
		
		//Retrieve elements
		_gamedata=game_data.Instance();
		
		_gamedata.set_music(music,true);
		if(_gamedata.ok_chartboost())			BroadcastMessage("load_chartboost_interstitial");
			
		
		pattern_ring=new pattern_record[8];
		for(int i=0;i<pattern_ring.Length;i++) pattern_ring[i]=new pattern_record();
		sel_chars=new Transform[4];
		sel_spd=new float[4];
		fruit_buffer=new fruit_row[fruits_ringbuffer_size*2];
		for(int i=0;i<fruits_ringbuffer_size*2;i++) fruit_buffer[i]=new fruit_row();
		tmp_fr_jumpers=new int[6];
		tmp_fr_jump_heights=new float[6];
		
		revive=false;
		
		input_class=GetComponent<input>();

		main_camera=GameObject.Find("Main Camera").transform;
		easy_meters=0.0f;
		
		//CACHE ELEMENTS
		layer=transform.Find("game_layer");

		//CANVASES
		scores=GameObject.Find("SCORES").transform;
		hiscore=GameObject.Find("HISCORE").transform;
		pause=GameObject.Find("PAUSE").transform;
		hud=GameObject.Find("HUD").transform;
		selection=GameObject.Find("SELECT").transform;		
		sky=Instantiate(prefab_sky, new Vector3(0,0,0), new Quaternion(0,0,0,1));
		sky.transform.parent=layer.transform;
		sky.transform.localPosition=prefab_sky.localPosition;
		sky.transform.rotation=prefab_sky.rotation;
		sky.transform.localScale=prefab_sky.localScale;
		
		//Selection canvas stuff
		sel_chars[0]=selection.Find("char_1");
		sel_chars[1]=selection.Find("char_2");
		sel_chars[2]=selection.Find("char_3");
		sel_chars[3]=selection.Find("char_4");
		for(int c=0;c<4;c++)
			sel_chars[c].GetComponent<Animator>().Play("Selection pose",-1,0.0f);
		sel_hero=selection.Find("hero");

		//INTRO CANVAS
		intro_canvas=GameObject.Find("INTRO").transform;
		
		bool _code=false;
		_code=true;
		if(_code)
		{
			intro_buttons=intro_canvas.transform.Find("buttons_code");
			intro_canvas.transform.Find("buttons").gameObject.SetActive(false);
		}
		else
		{
			intro_canvas.transform.Find("buttons_code").gameObject.SetActive(false);
			intro_buttons=intro_canvas.transform.Find("buttons");
		}
		
		if(_gamedata.questions_done!=0) intro_buttons.transform.Find("btn_questions").gameObject.SetActive(false);
		
		intro_codes=intro_canvas.transform.Find("codes");
		intro_shop=intro_canvas.transform.Find("shop");
		intro_questions=intro_canvas.transform.Find("questionario");

		//LEVEL MAP
		tmp_blocks=new Transform[512];
		blocks=new Transform[1024];
		grounds=new Transform[64];
		
		plr=layer.Find("player");
		plr_shadow=layer.Find("shadow");
		
		//Retrieve level parameters
		parms=prefab_parameters.gameObject.GetComponent<parameters_run>();
		
		initial_patterns_counter=0;
		if(parms.tutorial_pattern || _gamedata.tutorial_done==0)
		{
			initial_patterns=new pattern_record[1];
			initial_patterns[0]=new pattern_record();
			initial_patterns_counter=1; initial_patterns[0].ptn=0;
			initial_patterns[0].gnd_set=0; initial_patterns[0].env_set=0;
			initial_patterns_offset=0;
			tut_step=0;
		}
		
		
		//Cache tutorial panels and turn them off
		for(int c=0;c<tutorials.Length;c++) tutorials[c].gameObject.SetActive(false);
		
		//Cache restart panel
		restart=hud.transform.Find("restart");
		restart_text=restart.Find("text");
		restart.gameObject.SetActive(false);
		

		//Load level map
		tiles_map=null;
		if(prefab_map)
		{
			tiles_map=prefab_map.gameObject.GetComponent<napsmap>();
			if(tiles_map.map_file.Length>0)
			{
				tiles_map.load_map_file(tiles_map.map_file,false);
			}
		}
		precalculate_patterns();
		
		start_selection();
	}
	
	private void start_selection()
	{
		state=12;
		
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		intro_canvas.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		selection.gameObject.SetActive(true);
		
		//Delete current character
		Transform t;
		t=sel_hero.Find("man");
		if(t)
		{
			Object.Destroy(t.gameObject);
		}
		
		//Spawn current character
		Transform man;
		man=Instantiate(prefab_runners[_gamedata.current_runner],
			new Vector3(0,0,0),Quaternion.Euler(0,180,0));
		man.transform.parent=sel_hero;
		man.transform.localPosition=new Vector3(0,0.0f,0);
		man.transform.rotation=Quaternion.Euler(-20,0,0);
		man.name="man";
		man.GetComponent<Animator>().Play("Selection pose",-1,0.0f);
	}

	//Callbacks
	private void start_intro_escape()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_select);
		power=_gamedata.power;
		
		prize_txt.gameObject.SetActive(false);
		
		Animator anim;
		anim=intro_minorca.GetComponent<Animator>();
		anim.Play("escape",-1,0.0f);

		intro_escaping=0;
		
		state=11;
			
		intro_canvas.gameObject.SetActive(false);
	}
	
	private void interstitial_cached()
	{
		ad_cached=true;
	}
	
	private void interstitial_ended()
	{
		ad_cached=false;
		ad_caching=false;
	}
	
	//Start intro screen
	private void start_intro()
	{
		if (_gamedata.ok_chartboost())
		{
			if(!ad_cached && !ad_caching)
			{
				BroadcastMessage("load_chartboost_interstitial");
				ad_caching=true;
			}
			else
			{
				BroadcastMessage("show_chartboost_interstitial");
			}
		}
		
		prize_txt.gameObject.SetActive(false);
		
		intro_codes.gameObject.SetActive(false);
		intro_shop.gameObject.SetActive(false);
		intro_questions.gameObject.SetActive(false);
		intro_buttons.gameObject.SetActive(true);
		intro_canvas.gameObject.SetActive(true);
		hud.gameObject.SetActive(false);
		
		intro_escaping=-1;
		
		main_camera.gameObject.SetActive(false);
		
		intro=Instantiate(prefab_intro,new Vector3(0,0,-15.0f),Quaternion.Euler(0,0,0));
		intro_minorca=intro.Find("minorca");
		intro_camera=intro.Find("introcam");
		intro_camera_out=intro.Find("introcam_out");
		
		intro_camera.gameObject.SetActive(true);
		intro_camera_rot=intro_camera.transform.rotation.eulerAngles;
		
		plr.Find("man").GetComponent<Animator>().Play("Run",-1,0.0f);
	}

	private void precalculate_patterns()
	{
		rand_counters=new int[parms.num_patterns];
		for(int p=0;p<parms.num_patterns;p++) rand_counters[p]=0;
		fr_patterns=new fruit_pattern[tiles_map.tilemapHeight/4];
		for(int p=0;p<tiles_map.tilemapHeight/4;p++)
		{
			fr_patterns[p]=new fruit_pattern();
			//Calcular patron p, columna h
			ushort[] tiles=tiles_map.get_tiles();
			ushort[] decos=tiles_map.get_tiles();
			int offset=tiles_map.tilemapWidth*tiles_map.tilemapHeight;
			
			for(int h=0;h<60;h++)
			{
				int ssec, spos, r, t;
				for(int w=0;w<3;w++)
				{
					r=tiles [ ((w+p*4)*tiles_map.tilemapWidth) + h +offset ];
	
					ssec=r%16;
					spos=r/16;
					t=spos+ssec*4;
					
					if(ssec!=12) continue;
					if(decos[ ((w+p*4)*tiles_map.tilemapWidth) + h ]!=0) 	fr_patterns[p].fruits[h*2].tiles|=(short)(1<<(w*2));
					switch(spos)
					{
					case 0:
						fr_patterns[p].fruits[h*2].coins|=(short)(1<<(w*2));
					break;
					case 1:
						fr_patterns[p].fruits[h*2].jumps|=(short)(1<<(w*2));
					break;
					case 2:
						fr_patterns[p].fruits[h*2].extra|=(short)(1<<(w*2));
					break;
					case 3:
						fr_patterns[p].fruits[h*2].extra_high|=(short)(1<<(w*2));
					break;
					case 4:
						fr_patterns[p].fruits[h*2].coins_m|=(short)(1<<(w*2));
					break;
					case 5:
						fr_patterns[p].fruits[h*2].coins_l|=(short)(1<<(w*2));
					break;
					}
				}
			}
			
			//Hacer muro
			for(int h=0;h<59;h++)
				for(int w=0;w<3;w++)
				{
					int stnac=(fr_patterns[p].fruits[h*2].coins&(1<<(w*2)));
					int stna_tile=(fr_patterns[p].fruits[h*2].tiles&(1<<(w*2)));
					int snac=(fr_patterns[p].fruits[(h+1)*2].coins&(1<<((w+5)%3*2)));
					int stic=(fr_patterns[p].fruits[(h+1)*2].coins&(1<<((w)*2)));
					int std=(fr_patterns[p].fruits[(h+1)*2].coins&(1<<((w+1)%3*2)));
					int snac_tile=(fr_patterns[p].fruits[(h+1)*2].tiles&(1<<((w+5)%3*2)));
					int stic_tile=(fr_patterns[p].fruits[(h+1)*2].tiles&(1<<((w)*2)));
					int std_tile=(fr_patterns[p].fruits[(h+1)*2].tiles&(1<<((w+1)%3*2)));
					
					if(stnac!=0)
					{
						if(w<=1 && std!=0)	//Muro izquierda
							if((stna_tile==0 && std_tile==0) || (stna_tile!=0 && std_tile!=0))
								fr_patterns[p].fruits[h*2+1].coins|=(short)(1<<(w*2+1));
						if(w>=1 && snac!=0) //muro derecha
							if((stna_tile==0 && snac_tile==0) || (stna_tile!=0 && snac_tile!=0))
								fr_patterns[p].fruits[h*2+1].coins|=(short)(1<<(w*2-1));
						if(stic!=0) //muro centro
							if((stna_tile==0 && stic_tile==0) || (stna_tile!=0 && stic_tile!=0))
								fr_patterns[p].fruits[h*2+1].coins|=(short)(1<<(w*2));
					}
				}

			//HACER VARIANTES DE LAS FRUTAS (SOMBRAS)
			for(int h=0;h<59;h++)
				for(int w=0;w<3;w++)
				{
					int stnac=(fr_patterns[p].fruits[h*2].coins_l&(1<<(w*2)));
					int snac=(fr_patterns[p].fruits[(h+1)*2].coins_l&(1<<(w*2)));
					
					if(stnac!=0 && snac!=0)
						fr_patterns[p].fruits[h*2+1].coins_l|=(short)(1<<(w*2));
				}
			for(int h=0;h<59;h++)
				for(int w=0;w<3;w++)
				{
					int stnac=(fr_patterns[p].fruits[h*2].coins_m&(1<<(w*2)));
					int snac=(fr_patterns[p].fruits[(h+1)*2].coins_m&(1<<(w*2)));
					
					if(stnac!=0 && snac!=0)
						fr_patterns[p].fruits[h*2+1].coins_m|=(short)(1<<(w*2));
				}
		}
		
		//Eliminamos bloques temporales
		for(int f=0;f<tmp_blocks.Length;f++)
		{
			if(tmp_blocks[f]==null) continue;
			Object.Destroy(tmp_blocks[f].gameObject);
			tmp_blocks[f]=null;
		}
	}
	
	//Move forward
	public void move_forward(float dt)
	{
		if(pause_time>0.0f) return;
		
		tutorial_idle-=dt;
		
		_off+=dt;
		
		for(int p=0;p<pattern_ring.Length;p++)
		{
			if(pattern_ring[p].active) if(plr.transform.position.z>=pattern_ring[p].zlim)
			{
				_gamedata.over_pattern=pattern_ring[p].ptn;
				_gamedata.over_pattern_len=pattern_ring[p].zlen;
				pattern_ring[p].active=false;
				pattern_ring[p].ptn=-1;
				_gamedata.tutorial_done=1;
				_gamedata.save_player_stuff();
			}
		}
		
		while(off<=z_base+Mathf.FloorToInt(_off))
		{
			read_map_row(0,off);
			off+=2.0f;
		}

		blocks_garbage_manager();
	}
	
	//Garbage manager
	private void blocks_garbage_manager()
	{
		float remove_margin=-16.0f;
		
		if(intro)
		{
			if(intro.transform.position.z<remove_margin+_off)
			{
				Destroy(intro.gameObject);
			}
		}
		
		for(int i=0;i<blocks.Length;i++)
		{
			if(blocks[i]==null) continue;
			run_object r=blocks[i].gameObject.GetComponent<run_object>();
			if(r!=null)
				if(r.collect_time>0.0f) continue;
			if(blocks[i].transform.position.z<remove_margin+_off)
			{
				Object.Destroy(blocks[i].gameObject);
				blocks[i]=null;
			}
		}
		for(int i=0;i<grounds.Length;i++)
		{
			if(grounds[i]==null) continue;
			if(grounds[i].transform.localPosition.z<remove_margin+_off)
			{
				Object.Destroy(grounds[i].gameObject);
				grounds[i]=null;
			}
		}
	}
	
	//State managers
	
	private void state_idle()
	{
		if(_gamedata.fade_white>0)
		{
			_gamedata.fade_white-=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white<=0.0f) _gamedata.fade_white=0.0f;
		}
		
		intro_camera.transform.rotation=Quaternion.Euler(
			intro_camera_rot.x+Mathf.Sin(Time.realtimeSinceStartup/5)*5.0f,
			intro_camera_rot.y+Mathf.Sin(Time.realtimeSinceStartup/3)*2.5f,
			intro_camera_rot.z);
		
		Transform t;
		t=intro_canvas.transform.Find("Panel_fruits");
		t=t.transform.Find("text");
		t.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.fruits.ToString();
		
		t=intro_canvas.transform.Find("Panel_score");
		t=t.transform.Find("text");
		t.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.hiscore.ToString();
	
		t=intro_canvas.transform.Find("Panel_lives");
		t=t.transform.Find("text");
		t.gameObject.GetComponent<UnityEngine.UI.Text>().text="x"+_gamedata.lives.ToString();

		t=intro_canvas.transform.Find("Panel_power");
		t=t.transform.Find("text");
		t.gameObject.GetComponent<UnityEngine.UI.Text>().text="x"+_gamedata.power.ToString();
		
		t=intro_shop.transform.Find("Panel_fruits");
		t=t.transform.Find("text");
		t.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.fruits.ToString();

		t=intro_shop.transform.Find("buy_lives");
		t=t.transform.Find("text");
		t.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.live_cost.ToString();

		t=intro_shop.transform.Find("buy_power");
		t=t.transform.Find("text");
		t.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.power_cost.ToString();
		
		for(int c=0;c<6;c++)
		{
			t=code_cyphers[c].transform.Find("text");
			t.gameObject.GetComponent<UnityEngine.UI.Text>().text=current_code[c].ToString();
		}
		t=code_txt.transform.Find("text");
		t.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.get_string("str_codes");
		
		if(_gamedata.fade_white<=0.0f)
		{
			if(Input.GetKeyDown(KeyCode.Escape)) {
				state=22; //Hem de sortir al room
			}
			if(Input.GetKeyDown(KeyCode.Space))
			{
				start_intro_escape();
			}
		}
		
		if(prize_time>0)
		{
			prize_time-=Time.deltaTime;
			if(prize_time<=0) prize_txt.gameObject.SetActive(false);
		}
	}
	
	//Transicion Inicio
	private void state_intro()
	{
		intro_minorca.transform.localRotation=Quaternion.Euler(0,180,0);
		Vector3 p=intro_minorca.transform.localPosition;
		p.z+=Time.deltaTime*(0.25f+intro_escaping*10);
		p.x=Mathf.SmoothDamp(p.x,0.0f,ref mspd,1.5f,500.0f);
		
		// volem donar un efecte d'acostament a la cam
		if(intro_escaping>=0.25f) {
			float timeT = 0.5f; // segundos para llegar al destino
			
			Vector3 p2=intro_camera.transform.position; //position
			Vector3 p3=intro_camera.transform.rotation.eulerAngles; //rotation
			
			p2.x=Mathf.SmoothDamp(p2.x,intro_camera_out.transform.position.x,ref ic_spd.x,timeT,500.0f);
			p2.y=Mathf.SmoothDamp(p2.y,intro_camera_out.transform.position.y,ref ic_spd.y,timeT,500.0f);
			p2.z=Mathf.SmoothDamp(p2.z,intro_camera_out.transform.position.z,ref ic_spd.z,timeT,500.0f);
			
			intro_camera.transform.position = p2;
			
			p3.x=Mathf.SmoothDampAngle(p3.x,intro_camera_out.transform.rotation.eulerAngles.x,ref ica_spd.x,timeT,500.0f);
			p3.y=Mathf.SmoothDampAngle(p3.y,intro_camera_out.transform.rotation.eulerAngles.y,ref ica_spd.y,timeT,500.0f);
			p3.z=Mathf.SmoothDampAngle(p3.z,intro_camera_out.transform.rotation.eulerAngles.z,ref ica_spd.z,timeT,500.0f);
			
			intro_camera.transform.rotation = Quaternion.Euler(p3.x,p3.y,p3.z);
			
		}
		
		intro_minorca.transform.localPosition=p;
		
		intro_escaping+=Time.deltaTime;
		
		if(intro_escaping>=2.5f)
		{
			main_camera.transform.localPosition=(intro_camera.transform.position);
			main_camera.transform.rotation=(intro_camera.transform.rotation);
			main_camera.GetComponent<camera_run>().immediate=true;
			intro_camera.gameObject.SetActive(false);
			main_camera.gameObject.SetActive(true);
			
			state=0;
			hud.gameObject.SetActive(true);
			plr.GetComponent<player_run>().set_z_pos(0.0f);
			intro_minorca.gameObject.SetActive(false);
		}
	}
	
	public float get_multi_score_life()
	{
		if(multiscore_time>0.0f) return(multiscore_time/parms.multiscore_time);
		return(0.0f);
	}
	
	public float get_multi_coins_life()
	{
		if(multicoins_time>0.0f) return(multicoins_time/parms.multicoins_time);
		return(0.0f);
	}
	
	//Estado GameOver, huida del runner a la cabaña
	private void state_exit_runner()
	{
		if(_gamedata.fade_white<1)
		{
			_gamedata.fade_white+=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white>=1)
			{
				_gamedata.fade_white=1;
				Application.LoadLevel("room");
			}
			
		}
	}
	
	//Estado Gameplay, huida hacia la pantalla de menu
	private void state_exit_intro()
	{
		if(_gamedata.fade_white<1)
		{
			_gamedata.fade_white+=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white>=1)
			{
				_gamedata.fade_white=1;
				Destroy(intro.gameObject);
				clear_level();
				start_selection();
			}
			
		}
	}

	private void state_exit_selection()
	{
		if(_gamedata.fade_white<1)
		{
			_gamedata.fade_white+=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white>=1)
			{
				_gamedata.fade_white=1;
				selection.gameObject.SetActive(false);
				spawn();
				state = 10;
				start_intro();
			}
			
		}
	}
	
	private void state_exit_go_scores()
	{
		if(_gamedata.fade_white<1)
		{
			_gamedata.fade_white+=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white>=1)
			{
				_gamedata.fade_white=1;
				if(intro!=null) Destroy(intro.gameObject);
				clear_level();
				intro_canvas.gameObject.SetActive(false);
				enter_state_scores();
			}
			
		}
	}

	private void state_exit_selection_go_game()
	{
		if(_gamedata.fade_white<1)
		{
			_gamedata.fade_white+=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white>=1)
			{
				_gamedata.fade_white=1;
			}
			
		}
	}
	
	private void sel_runner(int p)
	{
		sel_chars[p].GetComponent<Animator>().Play("Selection me");

		//Delete current character
		Transform t;
		t=sel_hero.Find("man");
		if(t)
		{
			Object.Destroy(t.gameObject);

			Transform man;
			man=Instantiate(prefab_runners[p],
				new Vector3(0,0,0),Quaternion.Euler(0,180,0));
			man.transform.parent=sel_hero;
			man.transform.localPosition=new Vector3(0,0.0f,0);
			man.transform.rotation=Quaternion.Euler(-20,0,0);
			man.name="man";
			man.GetComponent<Animator>().Play("Selection enter");
		}
	}
	
	private void state_selection()
	{
		if(_gamedata.fade_white>0)
		{
			_gamedata.fade_white-=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white<=0.0f) _gamedata.fade_white=0.0f;
		}

		
	
	
		if(_gamedata.fade_white<=0.0f)
		{
			if(Input.GetKeyDown(KeyCode.Space))
			{
				state=13;
				GetComponent<AudioSource>().PlayOneShot(sound_select);
			}
			
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				_gamedata.current_runner--;
				if(_gamedata.current_runner<0) _gamedata.current_runner+=4;
				sel_runner(_gamedata.current_runner);
			}
			
			if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				_gamedata.current_runner++;
				_gamedata.current_runner%=4;
				sel_runner(_gamedata.current_runner);
			}
		}
		
		//Update shift
		for(int c=0;c<4;c++)
		{
			Vector3 p=sel_chars[c].transform.localPosition;
			float target_z=-199.0f;
			if(c==_gamedata.current_runner) target_z=-199.5f;
			p.z=Mathf.SmoothDamp(p.z,target_z,ref sel_spd[c],0.125f,500.0f);
			sel_chars[c].transform.localPosition=p;
		}
	}
	
	//Estado: Ejecución
	private void state_play()
	{
		if(_gamedata.fade_white>0)
		{
			_gamedata.fade_white-=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white<=0.0f) _gamedata.fade_white=0.0f;
		}
		
		//For PC test
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			pause_enter();
		}
		
		if(pause_time>0.0f) pause_time-=Time.deltaTime;
		
		restart.gameObject.SetActive(false);
		
		Vector3 p;
		
		p=sky.transform.localPosition;
		p.z=parms.far_range-4.0f+_off;
		sky.transform.localPosition=p;
		
		int score_mm=1;
		if(multiscore_time>0.0f)
		{
			score_mm=score_multiplier;
		}
		meters+=Time.deltaTime*(parms.game_speed_min*get_speed_factor())*parms.ground_speed*score_mm;
		easy_meters+=Time.deltaTime*(parms.game_speed_min*get_speed_factor())*parms.ground_speed;
		
		blocks_list blocks_table=blocks_prefab.GetComponent<blocks_list>();

		if(power_on>0.0f)
		{
			power_on-=Time.deltaTime;
			if(power_on<=0.0f)
			{
				plr.gameObject.GetComponent<player_run>().deactivate_power();
			}
		}
		
		if(speed_factor<1.0f) speed_factor+=Time.deltaTime*(1.0f/
			(parms.game_speed_transition_time));
		
		if(multicoins_time>0.0f)
		{
			multicoins_time-=Time.deltaTime;
			if(multicoins_time<=0.0f)
			{
				hud.GetComponent<hud_run>().stop_coin_multiplier();
			}
		}
		
		if(multiscore_time>0.0f)
		{
			multiscore_time-=Time.deltaTime;
			if(multiscore_time<=0.0f)
			{
				hud.GetComponent<hud_run>().stop_score_multiplier();
			}
		}
		
		if(flying_time>0.0f)
		{
			flying_time-=Time.deltaTime;
			if(flying_time<=0.0f) BroadcastMessage("end_super");
		}
		
		if(magnet_time>0.0f)
		{
			magnet_time-=Time.deltaTime;
			if(magnet_time<=0.0f) BroadcastMessage("end_magnet");
		}
		
		if(doublejump_time>0.0f)
		{
			doublejump_time-=Time.deltaTime;
			if(doublejump_time<=0.0f) BroadcastMessage("end_doublejump");
		}
	}
	
	private void place_env(float zb)
	{
		blocks_list blocks_table=blocks_prefab.GetComponent<blocks_list>();
		int choice;
		choice=env_type;
		
		{
			Vector3 p=blocks_table.environment[choice*2].transform.localPosition;
			p.z+=zb;
			Transform piece=Instantiate(blocks_table.environment[choice*2],
				p,Quaternion.Euler(0,0,0));
			blocks[n_blocks++%blocks.Length]=piece;
			piece.transform.parent=layer.transform;
		}
		
		{
			Vector3 p=blocks_table.environment[choice*2+1].transform.localPosition;
			p.z+=zb+15;
			Transform piece=Instantiate(blocks_table.environment[choice*2+1],
				p,Quaternion.Euler(0,0,0));
			blocks[n_blocks++%blocks.Length]=piece;
			piece.transform.parent=layer.transform;
		}	
	}
	
	private void place_ground(float zb)
	{
		blocks_list blocks_table=blocks_prefab.GetComponent<blocks_list>();
		
		int choice2=gnd_type;
		
		{
			Vector3 p=blocks_table.ground[choice2].transform.localPosition;
			p.z+=zb;
			Transform piece=Instantiate(blocks_table.ground[choice2],
				p, Quaternion.Euler(0,0,0));
			grounds[n_grounds++%grounds.Length]=piece;
			piece.transform.parent=layer.transform;
		}
		
		{
			Vector3 p=blocks_table.ground[choice2].transform.localPosition;
			p.z+=zb+15;
			Transform piece=Instantiate(blocks_table.ground[choice2],
				p,Quaternion.Euler(0,0,0));
			grounds[n_grounds++%grounds.Length]=piece;
			piece.transform.parent=layer.transform;
		}	
	}
	
	private int get_ground_type()
	{
		if(tiles_map==null) return(-1);
		ushort[] tiles=tiles_map.get_tiles();
		
		int offset=tiles_map.tilemapWidth*tiles_map.tilemapHeight;
		
		for(int h=0;h<1;h++)for(int w=0;w<3;w++)
		{
			int r=tiles[h*offset+((w+tiles_map_block*4)*tiles_map.tilemapWidth)];
			int ssec=r%16;
			int spos=r/16;
			
			if(ssec==15) return(spos);
		}
		return(-1);
	}
	
	private int get_env_type()
	{
		if(tiles_map==null) return(-1);
		ushort[] tiles=tiles_map.get_tiles();
		
		int offset=tiles_map.tilemapWidth*tiles_map.tilemapHeight;
		
		for(int h=0;h<2;h++)for(int w=0;w<3;w++)
		{
			int r=tiles[h*offset+((w+tiles_map_block*4)*tiles_map.tilemapWidth)];
			int ssec=r%16;
			int spos=r/16;
			
			if(ssec==13) return(spos);
			if(ssec==14) return(spos+4);
		}
		return(-1);
	}
	
	//TERRAIN COLUMN
	private void read_map_row(int offset,float zb)

	{
		if(tiles_map==null) return;
		
		ushort[] tiles=tiles_map.get_tiles();
		ushort[] decos=tiles_map.get_tiles();

		if(tiles_map_row==0)
		{
			int greyzone=0;
			for(int f=0;f<tiles_map.tilemapWidth;f++)
			{
				for(int h=0;h<3;h++)
				{
					int r=tiles [(h+tiles_map_block*4)*tiles_map.tilemapWidth+f];
					if(r==255) {f=1000;break;}
					
					int ssec=r%16;
					int spos=r/16;
					int t=spos+ssec*4;
					if(t==0) continue;
					Transform q=get_tile_prefab(ssec,spos);
					if(q!=null)
					{

						Vector3 p=new Vector3(0,0,0);
						p.z+=zb+offset+f*2+0.5f;
						p.x=-1+h;
						run_object prefab_object=q.gameObject.GetComponent<run_object>();
						if(prefab_object.movement>0)
						{
							Transform block=Instantiate(q,p,
								q.transform.rotation);
							run_object block_object=block.gameObject.GetComponent<run_object>();
							block_object.pattern=tiles_map_block;
							block_object.slot=h;
							block_object.initialize(zb);
							blocks[n_blocks++%blocks.Length]=block;
							block.transform.parent=layer.transform;
						}
					}
				}
				
				if(f!=1000) greyzone+=2;
			}
			
			
			Debug.Log("tiles_map_block "+tiles_map_block);
			//Determinamos terreno y decorado
			
			blocks_list blocks_table=blocks_prefab.GetComponent<blocks_list>();
			
			//Entorno Nuevo
			env_type=get_env_type();
			
			if(env_type==-1)
			{
				Debug.Log("random environment");
				env_type=(int)(Random.value*255.0f)%(blocks_table.environment.Length/2);
			}
			else
			{
				Debug.Log("env "+env_type);
			}
			
			
			gnd_type=get_ground_type();
			
			if(gnd_type==-1)
			{
				Debug.Log("random ground");
				gnd_type=(int)(Random.value*255.0f)%blocks_table.ground.Length;
			}
			else
			{
				Debug.Log("ground "+gnd_type);
			}
			
			
			float gz=greyzone;
			float gd=zb;
			while(gz>0.0f)
			{
				place_ground(gd);
				place_env(gd);
				gz-=30.0f; gd+=30.0f;
			}
			
			pattern_ring[pattern_ring_pos].ptn=tiles_map_block;
			pattern_ring[pattern_ring_pos].zlim=zb+greyzone;
			pattern_ring[pattern_ring_pos].zlen=greyzone;
			pattern_ring[pattern_ring_pos].active=true;
			pattern_ring[pattern_ring_pos].env_set=env_type;
			pattern_ring[pattern_ring_pos].gnd_set=gnd_type;
			pattern_ring_pos++;
			pattern_ring_pos%=pattern_ring.Length;
			
			for(int k=0;k<tiles_map.tilemapWidth;k++)
			{
				//Determinamos plataforma
				
				int p=fruit_type;
				Transform fruit_prefab_m=null;
				
				fruit_prefab_m=prefab_fruits[p];
				
				for(int f=0;f<2;f++)
				{
					short coins_m=fr_patterns[tiles_map_block].fruits[k*2+f].coins_m;
					
					for(int h=0;h<6;h++)
					{
						Vector3 p2=new Vector3(0,0,0);
						p2.z+=zb+offset+f+0.05f+k*2;
						p2.x=-1+h*0.5f;
						
						Transform extra_floor=null;
						
						if((coins_m&(1<<h))!=0)
						{
							{
								Vector3 p22=p2;
								p22.y+=3;
								Ray ray = new Ray(p22, new Vector3(0,-1,0));
								RaycastHit[] hits = Physics.RaycastAll(ray, 50.0f);
								float hi=-10;
								
								for(int rk=0;rk<hits.Length;rk++)
								{
									RaycastHit x=hits[rk];
									if(x.point.y>=hi) {
										hi=x.point.y;
										extra_floor=x.transform;
									}
								}
								
								p2.y=hi; // piso
							}
							//fruits elevables aqui
							Transform r;
							r=Instantiate(fruit_prefab_m,p2,
								Quaternion.Euler(0,0,0));
							blocks[n_blocks++%blocks.Length]=r;
							r.transform.parent=layer.transform;	
							
							if(extra_floor!=null)
							{
								run_object floor_object;
								floor_object=extra_floor.GetComponent<run_object>();
								if(floor_object!=null)
									if(floor_object.movement>0)
									{
										r.parent=extra_floor.transform;
									}
							}
						}
					}
				}
			}
		}
		
		//Lineas del mapa de tiles
		bool ext=false;
		
		for(int h=0;h<3;h++)
		{
			int r=tiles [(h+tiles_map_block*4)*tiles_map.tilemapWidth+tiles_map_row];
			int rn=tiles [(h+tiles_map_block*4)*tiles_map.tilemapWidth+tiles_map_row+1];
			
			if(rn==255) ext=true;
			
			int ssec=r%16;
			int spos=r/16;
			int t=spos+ssec*4;
			if(t==0) continue;
			Transform q=get_tile_prefab(ssec,spos);
			if(q!=null)
			{
				Vector3 p=new Vector3(0,0,0);
				p.z+=zb+offset;
				p.x=-1+h;
				run_object prefab_object=q.gameObject.GetComponent<run_object>();
				if(prefab_object.movement<=0)
				{
					Transform block=Instantiate(q,p,
						q.transform.rotation);
					run_object block_object=block.gameObject.GetComponent<run_object>();
					block_object.pattern=tiles_map_block;
					block_object.slot=h;
					block_object.initialize(zb);
					blocks[n_blocks++%blocks.Length]=block;
					block.transform.parent=layer.transform;
				}
			}
		}
		
		int fp=fruit_type;
		
		Transform fruit_prefab=null;
		
		fruit_prefab=prefab_fruits[fp];
		
		for(int f=0;f<2;f++)
		{
			short coins=fr_patterns[tiles_map_block].fruits[tiles_map_row*2+f].coins;
			short coins_l=fr_patterns[tiles_map_block].fruits[tiles_map_row*2+f].coins_l;
			short jumps=fr_patterns[tiles_map_block].fruits[tiles_map_row*2+f].jumps;
			short extra=fr_patterns[tiles_map_block].fruits[tiles_map_row*2+f].extra;
			short extra_high=fr_patterns[tiles_map_block].fruits[tiles_map_row*2+f].extra_high;
			
			for(int h=0;h<6;h++)
			{
				Vector3 p;
				p.z=zb+offset+f+0.5f;
				p.x=-1+h*0.5f;
				p.y=0;
				
				Transform extra_floor=null;
				
				if((coins&(1<<h))!=0 || (jumps&(1<<h))!=0 || (extra&(1<<h))!=0)
				{
					{
						Vector3 p2=p;
						p2.y+=3;
						Ray ray = new Ray(p2, new Vector3(0,-1,0));
						RaycastHit[] hits = Physics.RaycastAll(ray, 50.0f);
						float hi=-10;
						
						for(int rk=0;rk<hits.Length;rk++)
						{
							RaycastHit x=hits[rk];
							if(x.point.y>=hi) {
								hi=x.point.y;
								extra_floor=x.transform;
							}
						}
						if(extra_floor!=null)
						{
							run_object floor_object;
							floor_object=extra_floor.GetComponent<run_object>();
							if(floor_object!=null)
								if(floor_object.movement>0)
								{
									hi=0;
								}
						}
						
						p.y=hi; // piso
					}
				}
				
				if((extra_high&(1<<h))!=0)
				{
					p.y=parms.high_bonus;
				}

				if((coins&(1<<h))!=0 || (coins_l&(1<<h))!=0)
				{
					Transform r;
					r=Instantiate(fruit_prefab,p,
						Quaternion.Euler(0,0,0));
					blocks[n_blocks++%blocks.Length]=r;
					r.transform.parent=layer.transform;
				}
				
				if((extra&(1<<h))!=0 || (extra_high&(1<<h))!=0)
				{
					///Conocer superpoder
					Transform extra_prefab;
					
					extra_prefab=cpu_extras();
					if(extra_prefab!=null)
					{
						Transform s;
						s=Instantiate(extra_prefab,p,
							Quaternion.Euler(0,0,0));
						blocks[n_blocks++%blocks.Length]=s;
						s.gameObject.GetComponent<run_object>().initialize(zb);
						s.transform.parent=layer.transform;
					}
				}
				
				if((jumps&(1<<h))!=0)
				{
					if(tmp_fr_jumpers[(h/2)*2]!=0)
					{
						tmp_fr_jumpers[(h/2)*2+1]=Mathf.FloorToInt(zb);
						tmp_fr_jump_heights[(h/2)*2+1]=p.y;
					}
					else
					{
						tmp_fr_jumpers[(h/2)*2]=Mathf.FloorToInt(zb);
						tmp_fr_jump_heights[(h/2)*2]=p.y;
					}
				}
			}
		}
		
		//EElevate
		for(int f=0;f<2;f++)
		{
			int sky_pattern;
			
			//Determinamos patron
			sky_pattern=tiles_map.tilemapHeight/4-1;

			short coins=fr_patterns[sky_pattern].fruits[tiles_map_row*2+f].coins;
			short extra=fr_patterns[sky_pattern].fruits[tiles_map_row*2+f].extra;
			
			for(int h=0;h<6;h++)
			{
				Vector3 p;
				p.z=zb+offset+f+0.5f;
				p.x=-1+h*0.5f;
				p.y=parms.fly_height;
				
				if((coins&(1<<h))!=0)
				{
					{
						Transform r;
						r=Instantiate(fruit_prefab,p,
							Quaternion.Euler(0,0,0));
						blocks[n_blocks++%blocks.Length]=r;
						r.gameObject.GetComponent<run_object>().on_sky=true;
						r.gameObject.GetComponent<run_object>().initialize(zb);
						r.transform.parent=layer.transform;	
					}
				}
				
				if((extra&(1<<h))!=0)
				{
					///Conocer superpoder
					Transform extra_prefab;
					
					{
						Transform s;
						extra_prefab=cpu_extras();
						if(extra_prefab!=null)
						{
							s=Instantiate(extra_prefab,p,
								Quaternion.Euler(0,0,0));
							blocks[n_blocks++%blocks.Length]=s;
							s.gameObject.GetComponent<run_object>().on_sky=true;
							s.gameObject.GetComponent<run_object>().initialize(zb);
							s.transform.parent=layer.transform;	
						}
					}
				}
			}
		}
		
		
		//Jumpers
		for(int h=0;h<3;h++)
		{
			if(tmp_fr_jumpers[h*2]!=0 && tmp_fr_jumpers[h*2+1]!=0)
			{
				int sl=tmp_fr_jumpers[h*2+1]-tmp_fr_jumpers[h*2];
				int z;
				float height;
				int z_start=tmp_fr_jumpers[h*2];
				int z_end=tmp_fr_jumpers[h*2+1];
				float height_start=tmp_fr_jump_heights[h*2];
				float height_end=tmp_fr_jump_heights[h*2+1];
				height=height_start;
				if(height_end>height_start) height=height_end;
				
				float y;
				for(z=z_start;z<z_end+1;z+=1)
				{
					y = height+Mathf.Sin(3.14f/((z_end)-(z_start)) * (z-z_start))*parms.jump_fruits_height;
					
					Transform r;
					Vector3 p;
					p.z=z+0.5f;
					p.x=-1+h;
					
					p.y=y;
					
					r=Instantiate(fruit_prefab,p,
						Quaternion.Euler(0,0,0));
					blocks[n_blocks++%blocks.Length]=r;
					r.gameObject.GetComponent<run_object>().initialize(zb);
					r.transform.parent=layer.transform;
				}
				
				tmp_fr_jumpers[h*2]=tmp_fr_jumpers[h*2+1]=0;
				
			}
		}
		
		
		tiles_map_row+=1;
		
		if(ext || tiles_map_row>=tiles_map.tilemapWidth)
		{
			tiles_map_row=0;
			tmp_fr_jumpers[0]=tmp_fr_jumpers[2]=tmp_fr_jumpers[4]=0;
			tmp_fr_jumpers[1]=tmp_fr_jumpers[3]=tmp_fr_jumpers[5]=0;
			
			if(test_pattern_count>0)
			{
				test_pattern_count--;
			}
			else
			{
				choose_pattern();
			}

			{
				fruit_type=(int)(Random.value*6);
			}	
		}
	}

	private Transform get_tile_prefab(int r, int h)
	{
		Transform q=null;
		
		blocks_list blocks_table=blocks_prefab.GetComponent<blocks_list>();
		
		switch(r)
		{
			case 0:
				q=blocks_table.blocks_dash_short[h];
			break;
				
			case 1:
				q=blocks_table.blocks_half[h];
			break;
	
			case 2:
				q=blocks_table.blocks_dash_tall[h];
			break;
			
			case 3:
				q=blocks_table.blocks_tall[h];
			break;
				
			case 4:
				q=blocks_table.blocks_ramp[h];
			break;
				
			case 5:
				q=blocks_table.blocks_tunnel[h];
			break;
				
			case 6:
				q=blocks_table.blocks_falling[h];
			break;
			
			case 7:
				q=blocks_table.blocks_vehicle[h];
			break;
			
			case 8:
				q=blocks_table.blocks_car_a[h];
			break;
	
			case 9:
				q=blocks_table.blocks_car_b[h];
			break;
			
			case 10:
				q=blocks_table.blocks_up[h];
			break;
				
			case 11:
				q=blocks_table.blocks_tutorial[h];
			break;
		}
		
		return(q);
	}
	

	//Get random extra
	private Transform cpu_extras()
	{
		Transform q=null;
		if(wait_extra>0)
		{
			wait_extra-=1;
			
			if(wait_extra<=0)
			{
				int choice;
				
				int letter=0;
				
				switch(current_extra)
				{
				case 0:
					letter=(int)(Random.value*9);
					for(int g=0;g<9;g++)
					{
						if((letters_mask&(1<<letter))!=0) letter++;
						else break;
						letter%=9;
					}
					
					q=prefab_letters[letter];
					break;
				case 1:
					q=prefab_magnet;
					break;
				case 2:
					q=prefab_super;
					break;
				case 3:
					choice=(Mathf.FloorToInt(Random.value*3.0f));
					switch(choice)
					{
					case 0:
						q=prefab_double_coin;
						break;
					case 1:
						q=prefab_triple_coin;
						break;
					case 2:
						q=prefab_quad_coin;
						break;
					}
					break;
				case 4:
					choice=(Mathf.FloorToInt(Random.value*3.0f));
					switch(choice)
					{
					case 0:
						q=prefab_double_score;
						break;
					case 1:
						q=prefab_triple_score;
						break;
					case 2:
						q=prefab_quad_score;
						break;
					}
					break;
				case 5:
					q=prefab_double_jump;
					break;
				}
				current_extra+=1+(int)(Random.value*3);
				current_extra%=6;
				if(Random.value<0.5f) current_extra=0;
				wait_extra=1+(int)(Random.value*3);
			}
		}
		return(q);
	}
	
	private void state_die()
	{	
		if(saveme_timer>0.0f)
		{
			saveme_timer-=Time.deltaTime;
			if(Input.GetKeyDown(KeyCode.Space) && !revive && saveme_timer>0.0f)
			{
				//Saveme
				saveme_timer=0.0f;
				revive=true;
				_gamedata.lives--;
				Debug.Log("lives "+_gamedata.lives);
				die_wait=parms.game_die_wait;
				_gamedata.save_player_stuff();
			}
		}
		
		if(die_wait<parms.game_die_wait) die_wait+=Time.deltaTime;
		else if(saveme_timer<=0 && _gamedata.fade_white<1)
		{
			_gamedata.fade_white+=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white>=1)
			{
				_gamedata.fade_white=1;
				layer.gameObject.SetActive(false);
				hud.gameObject.SetActive(false);
				clear_level();
				if(revive) spawn();
				else if(_gamedata.insert_score("Me",(int)(meters),_gamedata.current_runner,true))	//hiscore)
				{
					_gamedata.hiscore=(int)(meters);		//hiscore
					_gamedata.save_scores();
					state = 7;
					pressed=true;
					hiscore.gameObject.SetActive(true);
					Transform hi;
					hi=hiscore.transform.Find("canvas");
					Transform h;
					h=hi.transform.Find("score");
					h.GetComponent<UnityEngine.UI.Text>().text=_gamedata.hiscore.ToString();
					h=hi.transform.Find("prize_txt");
					h.gameObject.SetActive(false);
				}
				else enter_state_scores();
			}
		}
	}
	
	//Estado Salir
	private void state_quit()
	{
		if(_gamedata.fade_white<1.0f)
		{
			_gamedata.fade_white+=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white>=1.0f)
			{
				_gamedata.fade_white=1.0f;
				Application.LoadLevel("room");
			}
		}
	}
	
	//Estado Hiscore
	private void state_hiscore()
	{
		main_camera.gameObject.SetActive(false);
		if(_gamedata.fade_white>0)
		{
			_gamedata.fade_white-=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white<=0.0f) _gamedata.fade_white=0.0f;
		}
		else if(hiscore_enter>0) hiscore_enter-=Time.deltaTime*2;
		
		if(_gamedata.fade_white<=0.0f)
		{
			if(Input.GetKeyDown(KeyCode.Space) || (!pressed && input_class.get_click(0)))
			{
				enter_state_scores();
			}
		}
		if(!input_class.get_click(0)) pressed=false;
	}
	
	private void enter_state_scores()
	{
		prize_txt.gameObject.SetActive(false);
		
		state=2;
		pressed=true;
		
		Transform t;
		t=scores.transform.Find("canvas");
		Transform p;
		p=t.transform.Find("score");
		p=p.transform.Find("txt");
		p.GetComponent<UnityEngine.UI.Text>().text=((int)(meters)).ToString();
		p=t.transform.Find("best");
		p=p.transform.Find("txt");
		p.GetComponent<UnityEngine.UI.Text>().text=_gamedata.hiscore.ToString();
		p=t.transform.Find("fruits");
		p=p.transform.Find("txt");
		p.GetComponent<UnityEngine.UI.Text>().text=_gamedata.fruits.ToString();
		
		scores.gameObject.SetActive(true);
		hiscore.gameObject.SetActive(false);
		
		t=scores.transform.Find("canvas");
		p=t.transform.Find("score_table");
		p.gameObject.GetComponent<score_table>().prepare_table();
	}
	
	//Estado Fruitas
	private void state_scores()
	{
		main_camera.gameObject.SetActive(false);
		if(_gamedata.fade_white>0)
		{
			_gamedata.fade_white-=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white<=0.0f) _gamedata.fade_white=0.0f;
		}
		
		if(_gamedata.fade_white<=0.0f)
		{
			if(Input.GetKeyDown(KeyCode.Space) || (!pressed && input_class.get_click(0)))
			{
				state=3;
			}
		}
		
		if(!input_class.get_click(0)) pressed=false;
	}
	
	//PAUSE
	private void state_pause()
	{
		//and to exit by keyboard
		if(Input.GetKeyDown(KeyCode.Space))
		{
			pause_exit();
		}
	}
	
	public void start_tutorial(int tut)
	{
		if(tutorial_idle>0) return;
		tutorials[tut-1].gameObject.SetActive(true);
		if(tut>=3)
		{
			Vector3 p=tutorials[tut-1].transform.localPosition;
			p.x-=plr.transform.localPosition.x;
			tutorials[tut-1].transform.localPosition=p;
		}
		tut_finger=tutorials[tut-1].transform.Find("tut_finger");
		tut_key=tutorials[tut-1].transform.Find("tut_pc_key");
		if(tut_finger)
		{
			tut_finger.GetComponent<Renderer>().material.color=new Color(1,1,1,0);
		}
		tut_step=tut;
		state=20;
		finger_timer=0.0f;
	}
	
	private void state_tutorial()
	{
		if(tut_key!=null)
		{
			Vector3 kp=tut_key.transform.localPosition;
			Vector3 pp=tut_key.transform.parent.transform.localPosition;
			pp.x=0.0f;
			kp.x=0.0f;
			if(tut_step==4)
			{
				tut_key.transform.localPosition=kp;
				tut_key.transform.parent.transform.localPosition=pp;
			}
			
			int fk=(int)(finger_timer*60.0f);
			if((fk&0x20)==0) {
				tut_key.GetComponent<Renderer>().enabled=false;
			}
			else {
				tut_key.GetComponent<Renderer>().enabled=true;
			}
			
			if(tut_key.childCount>0)
			{
				Renderer rk=tut_key.GetChild(0).GetComponent<Renderer>();
				if(rk)
				{
					if(tut_key.GetChild(0).name=="txt")
					{
						tut_key.GetChild(0).gameObject.GetComponent<TextMesh>().text=_gamedata.get_string("str_space");
						if((fk&0x20)==0) rk.enabled=false;
						else rk.enabled=true;
					}
					else if((fk&0x20)!=0) rk.enabled=false;
					else rk.enabled=true;
				}
			}
		}
		if(tut_finger)
		{
			Vector3 p=tut_finger.transform.localPosition;
			float f4;
			f4=finger_timer%6.28f;
			float f=Mathf.Sin(f4)*0.5f;
			
			switch(tut_step)
			{
			case 1:
				p.y=-Mathf.Abs(Mathf.Sin(finger_timer%1.57f)*0.5f);
				tut_finger.GetComponent<Renderer>().material.color=new Color(1,1,1,
					1-Mathf.Abs(Mathf.Sin(finger_timer%1.57f)));
				break;
			case 2:
				p.y=-Mathf.Abs(Mathf.Cos(finger_timer%1.57f)*0.5f);
				tut_finger.GetComponent<Renderer>().material.color=new Color(1,1,1,
					Mathf.Abs(Mathf.Cos(finger_timer%1.57f)));
				break;
			case 3:
				p.x=f;
				tut_finger.GetComponent<Renderer>().material.color=new Color(1,1,1,
					1-Mathf.Abs(f*2));
				break;
			case 4:
				p.x=0.0f;
				int fq=(int)(finger_timer*60.0f);
				if((fq&0x10)==0 || (fq&0x40)!=0) {
					tut_finger.GetComponent<Renderer>().enabled=false;
				}
				else {
					tut_finger.GetComponent<Renderer>().enabled=true;
				}
				tut_finger.GetComponent<Renderer>().material.color=new Color(1,1,1,1);
				break;
			}
			
			tut_finger.transform.localPosition=p;
		}
		
		finger_timer+=Time.deltaTime*1.5f;
	}
	
	private void state_restart()
	{
		if(wait_restart>0.0f)
		{
			wait_restart-=Time.deltaTime;
			
			restart.gameObject.SetActive(true);
			string countdown="";
			countdown+=(int)(wait_restart+0.99f);
			restart_text.gameObject.GetComponent<UnityEngine.UI.Text>().text=countdown;
			
			if(wait_restart<=0.0f)
			{
				state=0;
				restart.gameObject.SetActive(false);
			}
		}
	}
	

	//Mostrar PANTTALLA INICIAL
	private void state_start()
	{
		if(_gamedata.fade_white<1)
		{
			_gamedata.fade_white+=Time.deltaTime*parms.game_fade_speed;
			if(_gamedata.fade_white>=1)
			{
				_gamedata.fade_white=1;
				spawn();
				start_intro();
				state=10;
			}
		}
	}
	
	private void LateUpdate()
	{
		plr_shadow.gameObject.SetActive(true);
		if(state!=0 && state!=11 && plr.GetComponent<player_run>().dynamic_dead) plr_shadow.gameObject.SetActive(false);
		plr_shadow.localPosition=new Vector3(plr.localPosition.x,
			plr.GetComponent<player_run>().get_shadow_y()+0.05f,plr.localPosition.z-0.1f);
		
		if(inactive_time>0.0f) inactive_time-=Time.deltaTime;
	}

	public void plr_action(int action)
	{
		if(state==20)
		{
			bool step_done=false;
			
			switch(tut_step)
			{
			case 1:
				if(action==3) step_done=true;
				break;
			case 2:
				if(action==2) step_done=true;
				break;
			case 3:
				if(action==0 || action==1) step_done=true;
				break;
			case 4:
				if(action==4) step_done=true;
				break;
			}
			
			if(step_done) {
				for(int c=0;c<tutorials.Length;c++) tutorials[c].gameObject.SetActive(false);
				state=0;
				tutorial_idle=2.0f;
				tut_step=0;
			}
		}
	}

	//UPDATE
	void Update()
	{
		tod_hour+=0.1f*Time.deltaTime*0.03f;
		tod_day=(0/8);
		tod_hour%=1.0f;
		
		RectTransform r=panel_dot.gameObject.GetComponent<RectTransform>();
		r.rotation=Quaternion.Euler(new Vector3(0.0f,0.0f,tod_hour*360.0f));
		
		if(state==7 || state==12 || state==13)
		{
			ambient_color=new Color(1,1,1,1);
		}
		else
		{
			Color c=tod_texture.GetPixel(Mathf.FloorToInt(tod_hour*255),127);
			c.r+=0.5f;c.b+=0.5f;c.g+=0.5f;
			ambient_color=c;
		}
		Shader.SetGlobalFloat("tod_hour",tod_hour);
		Shader.SetGlobalFloat("tod_day",tod_day);
		Shader.SetGlobalColor("amb_color",ambient_color);
		
		//Update buttons
		switch(state)
		{
		case 0:	state_play(); break;
		case 1: state_die(); break;
		case 2: state_scores(); break;
		case 3:	state_start(); break;
		case 4:	state_quit(); break;
		case 5:	state_pause(); break;
		case 6: state_restart(); break;
		case 7: state_hiscore(); break;
		
		case 10: state_idle(); break;
		case 11: state_intro(); break;
		case 12: state_selection(); break;
		case 13: state_exit_selection(); break;
		case 14: state_exit_intro(); break;
		case 15: state_exit_selection_go_game(); break;
		case 20: state_tutorial(); break;
		
		case 21: state_exit_go_scores(); break;
		case 22: state_exit_runner(); break;
		}
		
		if(parms.curve)
		{
			Vector2 curve_target;
			float wave_x;
			wave_x=Mathf.Sin((_off+random_off)/(1/parms.curve_freq_x*100))*Mathf.Cos((_off+random_off)/(1/parms.curve_freq_xb*100));
			wave_x*=0.5f; wave_x+=0.5f;
							
			float wave_y;
			wave_y=Mathf.Cos((_off+random_off)/(1/parms.curve_freq_y*100))*Mathf.Sin((_off+random_off)/(1/parms.curve_freq_yb*100));
							
			wave_y*=0.5f; wave_y+=0.5f;
			
			curve_target.x=parms.curve_min_x/10000.0f+wave_x*((parms.curve_max_x-parms.curve_min_x)/10000.0f);
			curve_target.y=parms.curve_min_y/10000.0f+wave_y*((parms.curve_max_y-parms.curve_min_y)/10000.0f);
			
			if(flying_time<=0)
			{
				curve_world.x=curve_target.x;
				if(state==0) curve_world.y=Mathf.SmoothDamp(curve_world.y,curve_target.y,
					ref curve_spd.y,5.0f,500.0f);
			}
			else
			{
				curve_target.y=0.015f;
				curve_world.x=curve_target.x;
				if(state==0) curve_world.y=Mathf.SmoothDamp(curve_world.y,curve_target.y,
					ref curve_spd.y,5.0f,500.0f);
			}
			
			Shader.SetGlobalFloat("curve_x",curve_world.x*curve_factor);
			Shader.SetGlobalFloat("curve_y",curve_world.y*curve_factor);
			
			if(state==0) curve_factor=Mathf.SmoothDamp(curve_factor,1,ref curve_factor_spd,5,500);
		}
		else
		{
			Shader.SetGlobalFloat("curve_x",0);
			Shader.SetGlobalFloat("curve_y",0);
		}
		
		Shader.SetGlobalColor("fog_color",parms.fog_color);
	}
	
	private void clear_level()
	{
		for(int i=0;i<blocks.Length;i++)
		{
			if(blocks[i]==null) continue;
			Object.Destroy(blocks[i].gameObject);
			blocks[i]=null;
		}
		for(int i=0;i<grounds.Length;i++)
		{
			if(grounds[i]==null) continue;
			Object.Destroy(grounds[i].gameObject);
			grounds[i]=null;
		}
	}
	
	private void spawn()
	{
		for(int j=0;j<timers_extra.Length;j++)
			timers_extra[j]=0;
		
		current_extra=(int)(Random.value*6);
		wait_extra=1;
		
		for(int c=0;c<tutorials.Length;c++) tutorials[c].gameObject.SetActive(false);
		
		//Super powers
		power_on=0.0f;
		
		for(int p=0;p<parms.num_patterns;p++) rand_counters[p]=0;
		
		int runner_index=_gamedata.current_runner;

		//Spawn new runner
		Transform t;
		t=plr.Find("man");
		if(t) {
			Object.Destroy(t.gameObject);
		}
		t=Instantiate(prefab_runners[runner_index],
			new Vector3(0,0,0),Quaternion.Euler(0,180,0));
		t.transform.parent=plr;
		t.transform.localPosition=new Vector3(0,0,0);
		t.transform.rotation=Quaternion.Euler(0,180,0);
		t.name="man";
		
		t=hiscore.Find("hero").Find("man");
		if(t) {
			Object.Destroy(t.gameObject);
		}
		t=Instantiate(prefab_runners[runner_index],
			new Vector3(0,0,0),Quaternion.Euler(0,0,0));
		t.transform.parent=hiscore.Find("hero");
		t.transform.localPosition=new Vector3(0,0,0);
		t.transform.rotation=Quaternion.Euler(0,0,0);
		t.name="man";
		
		hud.GetComponent<hud_run>().stop_coin_multiplier();
		hud.GetComponent<hud_run>().stop_score_multiplier();
		
		multicoins_time=multiscore_time=0.0f;
		
		coins_multiplier=score_multiplier=1;
		
		//Pattern info
		for(int i=0;i<pattern_ring.Length;i++)
		{
			pattern_ring[i].active=false;
			pattern_ring[i].zlim=0;
			pattern_ring[i].zlen=0;
			pattern_ring[i].ptn=-1;
			pattern_ring[i].gnd_set=0;
			pattern_ring[i].env_set=0;
		}
		pattern_ring_pos=0;
		
		initial_patterns_offset=0;
		
		if(!revive)
		{
			//easy meters count for see easy patterns than increase game speed
			easy_meters=0;
			//Meters
			meters=offg=off=_off=0.0f;
			random_off=Random.value*1000;
		}
		
		if(!revive)
		{
			initial_patterns_counter=0;
			if(_gamedata.tutorial_done==0)
			{
				initial_patterns=new pattern_record[1];
				initial_patterns[0]=new pattern_record();
				initial_patterns[0].ptn=0;
				initial_patterns[0].zlen=0;
				initial_patterns[0].gnd_set=0; initial_patterns[0].env_set=0;
				initial_patterns_offset=0;
				initial_patterns_counter=1;
				tut_step=0;
			}

			counter=0;
			c_counter=h_counter=t_counter=0;
		}
		
		choose_pattern();
		
		_gamedata.over_pattern=tiles_map_block;
		_gamedata.over_pattern_len=tiles_map_block_len;
		
		//Adjust curve
		curve_factor=0.0f;
		//Reset speed
		if(!revive) speed_factor=0.0f;
		
		//Reconstruir mapa
		z_base=parms.far_range+15.0f;
		main_camera.GetComponent<Camera>().farClipPlane=parms.far_range;
		main_camera.gameObject.SetActive(true);

		clear_level();

		tiles_map_row=0;
		tmp_fr_jumpers[0]=tmp_fr_jumpers[2]=tmp_fr_jumpers[4]=0;
		tmp_fr_jumpers[1]=tmp_fr_jumpers[3]=tmp_fr_jumpers[5]=0;
		fruit_type=(int)(Random.value*6);
		
		_off=0.0f; off=0; offg=0;

		flying_time=magnet_time=doublejump_time=0.0f;
		
		if(!revive)
			plr.gameObject.GetComponent<player_run>().plr_z=-20;
		else
			plr.gameObject.GetComponent<player_run>().plr_z=0;
		plr.gameObject.GetComponent<player_run>().spawn();
		
		_gamedata.fade_white=1;
		layer.gameObject.SetActive(true);
		hud.gameObject.SetActive(true);
		scores.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		intro_canvas.gameObject.SetActive(false);
		die_wait=0;
		state = 0;
		power=_gamedata.power; //Actualizar bonus

		_off = 0;
		tiles_map_row=0;

		move_forward(0);
	}
	
	//DIE
	public void die()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_impact);

		int count=0;
		for(int c=0;c<pattern_ring.Length;c++)
		{
			if(pattern_ring[c].active) count+=1;
		}
		
		if(count>0) {
			initial_patterns=new pattern_record[count];
			for(int c=0;c<count;c++) initial_patterns[c]=new pattern_record();
			count=0;
			for(int c=0;c<pattern_ring.Length;c++)
			{
				if(pattern_ring[c].active)
				{
					initial_patterns[count].ptn=pattern_ring[c].ptn;
					initial_patterns[count].zlen=pattern_ring[c].zlen;
					initial_patterns[count].gnd_set=pattern_ring[c].gnd_set;
					initial_patterns[count].env_set=pattern_ring[c].env_set;
					count+=1;
				}
			}
		}
		
		initial_patterns_counter=count;
		
		state = 1;
		if(_gamedata.lives>0) saveme_timer=3.0f;
		_gamedata.save_player_stuff();
		revive=false;
	}
	
	//CLICK
	
	public void button_click(int[] fn)
	{
		if(inactive_time>0.0f) return;
		if(_gamedata.fade_white>0.0f) return;
		inactive_time=0.125f;
		
		GetComponent<AudioSource>().PlayOneShot(sound_click);
		
		int runner_index=fn[0]-301;
		int code_digit=fn[0]-1000;
		
		switch(fn[0])
		{
		case 255:
			//play
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			pause.gameObject.SetActive(false);
			_gamedata.fade_white=1;
			layer.gameObject.SetActive(false);
			hud.gameObject.SetActive(false);
			clear_level();
			spawn();
			state = 10;
			start_intro();
			break;
		case 2000:
			//buy lives
			if(_gamedata.fruits>=_gamedata.live_cost)
			{
				_gamedata.fruits-=_gamedata.live_cost;
				_gamedata.lives++;
				_gamedata.save_player_stuff();
			}
			break;
		case 2001:
			//buy power
			if(_gamedata.fruits>=_gamedata.power_cost)
			{
				_gamedata.fruits-=_gamedata.power_cost;
				_gamedata.power+=1;
				_gamedata.save_player_stuff();
			}
			break;
		case 403:
			//shop
			intro_codes.gameObject.SetActive(false);
			intro_buttons.gameObject.SetActive(false);
			intro_shop.gameObject.SetActive(true);
			intro_questions.gameObject.SetActive(false);
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
		case 401:
			//codes
			prize_txt.gameObject.SetActive(false);
			intro_codes.gameObject.SetActive(true);
			intro_buttons.gameObject.SetActive(false);
			intro_shop.gameObject.SetActive(false);
			intro_questions.gameObject.SetActive(false);
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
		case 1100:
			//check code
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			
			int code;
			code=0;
			for(int c=0;c<current_code.Length;c++) {
				code+=current_code[c]*(int)(Mathf.Pow(10,c));
			}
			
			Debug.Log("checking code "+code);
			switch(_gamedata.check_code(code))
			{
			case 2:		//Power
				{
					Transform prize_text;
					prize_text=prize_txt.transform.Find("text");
					prize_text.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.get_string("str_power_add");
				}
				_gamedata.power+=1;
				_gamedata.save_player_stuff();
				break;
			case 3:		//Extra
				{
					Transform prize_text;
					prize_text=prize_txt.transform.Find("text");			
					prize_text.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.get_string("str_extra_code");
				}
				_gamedata.fruits+=1000;
					Transform t;
					t=intro_canvas.transform.Find("Panel_fruits");
					t=t.transform.Find("text");
					t.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.fruits.ToString();
				_gamedata.save_player_stuff();
				break;
			case 1:		//Used code
				{
					Transform prize_text;
					prize_text=prize_txt.transform.Find("text");			
					prize_text.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.get_string("str_code_used");
				}
				break;
			case 0:		//Wrong code
				{
					Transform prize_text;
					prize_text=prize_txt.transform.Find("text");			
					prize_text.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.get_string("str_code_wrong");
				}
				break;
			}
			prize_txt.gameObject.SetActive(true);
			prize_time=2.0f;
			for(int c=0;c<current_code.Length;c++) current_code[c]=0;
			intro_codes.gameObject.SetActive(false);
			intro_shop.gameObject.SetActive(false);
			intro_questions.gameObject.SetActive(false);
			intro_buttons.gameObject.SetActive(true);
			break;
		case 1200:
		//reset code
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			for(int c=0;c<current_code.Length;c++) current_code[c]=0;
			intro_codes.gameObject.SetActive(false);
			intro_shop.gameObject.SetActive(false);
			intro_buttons.gameObject.SetActive(true);
			intro_questions.gameObject.SetActive(false);
			break;
		case 1000:
		case 1001:
		case 1002:
		case 1003:
		case 1004:
		case 1005:
		case 1006:
		case 1007:
		case 1008:
		case 1009:
			//Cambiar código
			current_code[code_digit]+=1;
			current_code[code_digit]%=10;
			break;
		case 260:
			//intro
			if(_gamedata.fade_white<=0)
			{
				state=3;
				pressed=true;
			}
			break;
		case 250:
			//scores
			if(_gamedata.fade_white<=0)
			{
				state=21;
			}
			break;
		case 310:
			//select runner
			if(_gamedata.fade_white<=0)
			{
				state=13;
				GetComponent<AudioSource>().PlayOneShot(sound_select);
			}
			break;
		case 320:
			//Play game
			if(_gamedata.fade_white<=0)
			{
				state=15;
			}
			break;
		case 301:
		case 302:
		case 303:
		case 304:
			//sel runner
			if(state==12 && _gamedata.fade_white<=0)
			{
				_gamedata.current_runner=runner_index;
				sel_runner(runner_index);
			}
			break;
		case 405:
			//ir a la visualizacion cabaña
			pressed = true;
			state=22;
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
		case 500:
			//Questions
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			intro_codes.gameObject.SetActive(false);
			intro_shop.gameObject.SetActive(false);
			intro_buttons.gameObject.SetActive(false);
			intro_questions.gameObject.SetActive(true);
			intro_questions.gameObject.GetComponent<questionario>().enter();
			break;
		case 404:
			//Exit intro pasillo
			if(state==10 && _gamedata.fade_white<=0) state=14;
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
		case 200:
			//Start runner escape anim
			if(state==10 && _gamedata.fade_white<=0)
			{
				start_intro_escape();
			}
			break;
		case 501:
			//runner push
			if(!revive && saveme_timer>0.0f)
			{
				//Saveme
				saveme_timer=0.0f;
				revive=true;
				_gamedata.lives--;
				Debug.Log("lives "+_gamedata.lives);
				die_wait=parms.game_die_wait;
				_gamedata.save_player_stuff();
			}
			break;
		case 1:
			//pause
			if(state==0)
			{
				pause_enter();
			}
			break;
		case 2:
			//restart
			state=3;
			break;
		case 3:
			//exit
			state=4;
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
		case 4:
			//in pause, exit
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			pause_exit();
			break;
		}
	}
	
	private void pause_enter()
	{
		Transform canvas;
		canvas=pause.transform.Find("canvas");
		Transform p2;
		p2=canvas.transform.Find("txt");
		p2.GetComponent<UnityEngine.UI.Text>().text=_gamedata.get_string("str_paused");
		hud.gameObject.SetActive(false);
		pause.gameObject.SetActive(true);
		state=5;
	}
	
	private void pause_exit()
	{
		hud.gameObject.SetActive(true);
		pause.gameObject.SetActive(false);
		state=6;
		plr.gameObject.GetComponent<player_run>().restart();
		wait_restart=3.0f;
	}
	
	//Fruit
	public void collect_fruit()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_coin);
		int amount=1;
		if(multicoins_time>0.0f)
		{
			amount=coins_multiplier;
		}
		_gamedata.fruits+=amount;
	}
	
	//Obtener el bitmask de letras
	public int get_letters_mask()
	{
		return(letters_mask);
	}

	//Letter
	public void collect_letter(int letter)
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		
		letters_mask|=(1<<letter);
		
		hud.GetComponent<hud_run>().show_letters();
		
		int count=0;
		
		for(int i=0;i<9;i++)
			if((letters_mask&(1<<i))!=0)
				count+=1;
		
		if(count>=9)
		{
			hud.GetComponent<hud_run>().show_prize(_gamedata.get_string("str_bonus_life"));
			_gamedata.lives++;
			_gamedata.save_player_stuff();
		}
	}

	
	//Super Power
	public void collect_super()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		flying_time=parms.flying_time;
	}
	
	//Double jump
	public void collect_doublejump()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		doublejump_time=parms.doublejump_time;
	}
	
	//Magnet
	public void collect_magnet()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		magnet_time=parms.magnet_time;
	}
	
	public void collect_bonus_coin_double()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		hud.GetComponent<hud_run>().start_coin_multiplier(2);
		multicoins_time=parms.multicoins_time;
		coins_multiplier=2;
	}
	
	public void collect_bonus_coin_triple()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		hud.GetComponent<hud_run>().start_coin_multiplier(3);
		multicoins_time=parms.multicoins_time;
		coins_multiplier=3;
	}
	
	public void collect_bonus_coin_quad()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		hud.GetComponent<hud_run>().start_coin_multiplier(4);
		multicoins_time=parms.multicoins_time;
		coins_multiplier=4;
	}
	
	public void collect_bonus_score_double()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		hud.GetComponent<hud_run>().start_score_multiplier(2);
		multiscore_time=parms.multiscore_time;
		score_multiplier=2;
	}
	
	public void collect_bonus_score_triple()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		hud.GetComponent<hud_run>().start_score_multiplier(3);
		multiscore_time=parms.multiscore_time;
		score_multiplier=3;
	}
	
	public void collect_bonus_score_quad()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_bonus);
		hud.GetComponent<hud_run>().start_score_multiplier(4);
		multiscore_time=parms.multiscore_time;
		score_multiplier=4;
	}
	
	//Get camera
	public Transform get_camera()
	{
		return(main_camera);
	}
	
	public void tremble_cam()
	{
		main_camera.gameObject.GetComponent<camera_run>().handy_time=1.0f;
	}
	
	private void choose_pattern()
	{
		blocks_list blocks_table=blocks_prefab.GetComponent<blocks_list>();
		
		if(initial_patterns_offset<initial_patterns_counter)
		{
			tiles_map_block=initial_patterns[initial_patterns_offset].ptn;
			tiles_map_block_len=initial_patterns[initial_patterns_offset].zlen;
			env_type=initial_patterns[initial_patterns_offset].env_set;
			gnd_type=initial_patterns[initial_patterns_offset].gnd_set;
			initial_patterns_offset+=1;
			return;
		}
		else
		{
			int pattern;
			pattern=(int)(Random.value*(parms.num_patterns-1))+1;
			
			if(easy_meters<blocks_table.easy_meters)
			{
				pattern=(int)(Random.value*blocks_table.easy_patterns.Length);
				int n=0;
				while(true)
				{
					if(rand_counters[pattern]<=0) {
						rand_counters[pattern]=8;
						break;
					}
					pattern=(pattern+1)%blocks_table.easy_patterns.Length;
					if(n>=(blocks_table.easy_patterns.Length)) break;
					n+=1;
				}
				pattern=blocks_table.easy_patterns[pattern]-1;
			}
			else
			{
				int n=0;
				while(true) {
					if(rand_counters[pattern]<=0)
					{
						rand_counters[pattern]=8;
						break;
					}
					
					pattern=1+((pattern)%(parms.num_patterns-1));
					if(n>=(parms.num_patterns)) break;
					n+=1;
				}
			}
			tiles_map_block=pattern;
		}
			
		if(parms.test_pattern_count>0)
		{
			tiles_map_block=parms.test_pattern-1;
			test_pattern_count=parms.test_pattern_count;
		}
			
		//Entorno Nuevo
		env_type=get_env_type();
		if(env_type==-1)
		{
			env_type=(int)(Random.value*255.0f)%(blocks_table.environment.Length/2);
		}
			
			
		gnd_type=get_ground_type();
		if(gnd_type==-1)
		{
			gnd_type=(int)(Random.value*255.0f)%blocks_table.ground.Length;
		}
		
		//Update counters
		for(int p=0;p<parms.num_patterns;p++)
			if(rand_counters[p]>0) rand_counters[p]-=1;
		
	}
	
	public void exit_questions(string answers)
	{
		_gamedata.analytics_event("answers",answers);
		GetComponent<AudioSource>().PlayOneShot(sound_select);
			
		Transform prize_text;
		prize_text=prize_txt.transform.Find("text");
		prize_text.gameObject.GetComponent<UnityEngine.UI.Text>().text=_gamedata.get_string("str_power_add");
		_gamedata.power+=1;
		_gamedata.questions_done=1;
		_gamedata.save_player_stuff();
		prize_txt.gameObject.SetActive(true);
		prize_time=2.0f;
		for(int c=0;c<current_code.Length;c++) current_code[c]=0;
		intro_codes.gameObject.SetActive(false);
		intro_shop.gameObject.SetActive(false);
		intro_questions.gameObject.SetActive(false);
		intro_buttons.gameObject.SetActive(true);
		
		intro_buttons.transform.Find("btn_questions").gameObject.SetActive(false);
	}
}
