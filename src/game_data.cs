/*
 * Holds the process-wide game state in a lazily created singleton. That state covers per-game high
 * scores, counters, a 20-entry score table, unlock codes, localized strings and the fade_white
 * level that game_cocca steps for its transitions. Instance builds the object once and seeds the
 * table, then either writes it out on first boot or replaces it with the stored values, and
 * finally loads the language pack. Stored values go to PlayerPrefs in two groups, save_scores and
 * save_player_stuff, and load reads both back. hiscore_item and locale_string are plain records
 * used by the table and by string lookup.
 */
using UnityEngine;
using System.Collections;
using System;

public class hiscore_item {
	public string name;
	public int score;
	public int face;
	public bool player;
	
	public hiscore_item() {
		name=string.Empty;
		score=0;
		face=0;
		player=false;
	}
	
	public void set(string _name, int sc, int fc, bool plr) {
		name=_name;
		score=sc;
		face=fc;
		player=plr;
	}
	
}

class locale_string {
	
	public string name;
	public string[] text; 
	
	public locale_string() {	}
	
	/// <summary>
	/// Keeps the five texts in an eight-slot array, and slots 5 to 7 stay null. get_string reads
	/// only slot 0, or slot 1 for Italian.
	/// </summary>
	public void _locale_string(string _name, string text0, string text1, string text2, string text3, string text4) {
		name = _name;
		text = new string [8];
		text[0] = text0;
		text[1] = text1;
		text[2] = text2;
		text[3]	= text3;
		text[4] = text4;
	}

	public string get_text(int lng) {
		return text[lng];
	}
}
public class game_data {

	static game_data _instance=null;

	locale_string[] strings;


	string[] names = new string[] {
		"Mario",
		"Antony",
		"Piero",
		"Anna",
		"Lucia",
		"Alex",
		"Fabio",
		"Tony",
		"Elisa",
		"Frank"
	};

	int[] codes = new int[] {
		721910,
		844253,
		192785,
		216307,
		284631,
		538219,
		934251,
		786945,
		665507,
		206071,
		131810,
		319127,
		352448,
		587291,
		136482
	};

	public int live_cost = 1500;
	public int power_cost = 25000;
	public int lives =  3;
	public int power =  1;

	/// <summary>
	/// Bit n records that codes[n] has been redeemed. It is stored under the "cmask" key.
	/// </summary>
	int code_used_mask=0;
	int first_boot=0;

	public bool everyplay_initiated;
	public bool everyplay_rec_supported;

	public int tutorial_done; 
	public int questions_done; 
	public int easy_done; 
	public int hiscore=0;
	public int last_score_entered=0;
	public int fruits=0;
	public int over_pattern=0;
	public int over_pattern_len=0;
	public int current_runner=0;
	public int last_score=0;
	public int current_code=0;
	
	DateTime ghtm;
	
	public int hiscore_cocca;
	public int hiscore_moro;
	public int hiscore_max;
	public int hiscore_billo;

	
	/// <summary>
	/// Starts at 1, fully white, so the first scene fades in. It is shared between scenes because
	/// the instance persists.
	/// </summary>
	public float fade_white=1.0f;

	public bool ok_chartboost() {
		return false;
	}

	public string analytics_category;

	public bool okcd;

	/// <summary>
	/// Returns true only when the system language is Italian.
	/// </summary>
	public bool get_ok() {
		SystemLanguage ar = Application.systemLanguage;
		DateTime t = DateTime.Now; 
		
		if(ar==SystemLanguage.Italian) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Places the entry at the first slot whose score it equals or beats, shifting lower entries
	/// down one place so the last one drops out. A score below every entry is not inserted. On an
	/// empty table all scores are 0, so the first insert lands at slot 0.
	/// </summary>
	public bool insert_score(string name, int score, int face, bool plr) {
		bool inserted = false;
		for(int n=0; n<hiscores.Length; n++) {
			if(score >= hiscores[n].score) {
				for(int m=hiscores.Length-1; m>n; m--) {
					hiscores[m].name 	= hiscores[m-1].name;
					hiscores[m].score 	= hiscores[m-1].score;
					hiscores[m].face	= hiscores[m-1].face;	
					hiscores[m].player	= hiscores[m-1].player;	
				}
				hiscores[n].set(name, score, face, plr);
				inserted = true;
				last_score_entered=n;
				break;
			}
		}
		return inserted;
	}

	/// <summary>
	/// The index is capped at 8, so the result is codes[6] to codes[14]. For example, _n=10 becomes
	/// 8 and returns codes[14], the last entry.
	/// </summary>
	public int get_extra_code(int _n) {
		if(_n>=8) {
			_n=8;
		}
		return codes[ 6 + _n];
	}

	/// <summary>
	/// Same lookup as check_code but it changes nothing: 0 means unknown, 1 means already used, 2
	/// means unused.
	/// </summary>
	public int check_code_used(int _code) {
		for(int n=0; n<codes.Length; n++) {
			if(_code==codes[n]) {
				Debug.Log("code found "+(n+1).ToString());
				if((code_used_mask & (1<<n))==0) {
					return 2;
				}else{
					Debug.Log("code already used "+(n+1).ToString());
					return 1;
				}
				
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Returns 0 for an unknown code and 1 for one already redeemed. Otherwise it marks the code's
	/// bit, saves at once, and returns 3 for codes from index 6 onward or 2 for the first six.
	/// </summary>
	public int check_code(int _code) {
		for(int n=0; n<codes.Length; n++) {
			if(_code==codes[n]) {
				Debug.Log("code found "+(n+1).ToString());
				if((code_used_mask & (1<<n))==0) {
					Debug.Log("code correct "+(n+1).ToString());
					code_used_mask |= 1<<n;
					save_player_stuff();
					if(n>=6) {
						return 3;
					}
					return 2;
				}else{
					Debug.Log("code already used "+(n+1).ToString());
					return 1;
				}
				
			}
		}
		return 0;
	}

	/// <summary>
	/// Searches linearly by key and returns "----" when no entry matches.
	/// </summary>
	public string get_string(string key) {
		for(int k=0; k<strings.Length; k++) {
			if(strings[k].name == key) {

				switch(Application.systemLanguage) {
				case SystemLanguage.Italian:
					return  strings[k].text[1];
				default:
					return  strings[k].text[0];
				}
			}
		}
		return "----";
	}
	
	public bool is_pc() {
		// Any platform other than Android and iPhone counts as a PC.
		if(Application.platform!=RuntimePlatform.Android && Application.platform!= RuntimePlatform.IPhonePlayer) {
			return true;
		}
		return false;
	}


	public hiscore_item[] get_hiscores() {
		return hiscores;
	}

	public	static game_data Instance() {
		if(_instance==null) {

			// The table must be allocated before load runs, because load fills the existing items
			// rather than creating new ones.
			_instance=new game_data();

			_instance.analytics_category="editor";
			_instance.analytics_category="Android";
			_instance.hiscores=new hiscore_item[20];
			for(int n=0; n<_instance.hiscores.Length; n++) {
				_instance.hiscores[n]=new hiscore_item();
			}
			_instance.ghtm=DateTime.Now;

			for(int n=0; n<_instance.hiscores.Length; n++) {
				// The name index is 0..9, to match the 10 entries in names (Random.value = 1.0
				// would give 10, so it wraps to 0).
				int name_index =(int)(UnityEngine.Random.value*10)%10;
				// Scores rise with n, so each insert goes to the top and the seeded table ends in
				// descending order from 2900 down to 50.
				int score=50+150*n;
				// The face value is 0, 1 or 2.
				_instance.insert_score(_instance.names[name_index], score, (int)(UnityEngine.Random.value*255%3), false);
			}


			DateTime dt2 = DateTime.Now;
			_instance.okcd = _instance.get_ok();

			_instance.first_boot=PlayerPrefs.GetInt("firstboot");
			// On first boot the freshly seeded table and default counters are written out. After
			// that, load overwrites them with the stored values.
			if(_instance.first_boot==0) {
				_instance.first_boot=1;
				PlayerPrefs.SetInt("firstboot", _instance.first_boot);
				_instance.save();
			}else{
				_instance.load();
			}

			_instance.load_language();


			Shader.SetGlobalColor("amb_color",new Color(1.00f, 1.0f, 1.0f, 1.0f));
			Shader.SetGlobalFloat("curve_x", 0.0f);
			Shader.SetGlobalFloat("curve_y", 0.00f);
		}

		return _instance;
	}

	public void load_language() {
		object file=Resources.Load("language_pack");

		if(file!=null) {
			
			string json_string = file.ToString();
			
			System.Collections.ArrayList deserializedData = (System.Collections.ArrayList)MiniJSON.jsonDecode(json_string);
			
			// Element 0 of the decoded array is the string count. Each string then takes six items
			// from index 6 onward: a key followed by five texts. For example, string 2 starts at
			// 6+2*6 = 18.
			int string_count = int.Parse(deserializedData[0].ToString());
			int item_per_string =6;
			int string_offset = item_per_string;
			int index=0;
			
			strings=new locale_string[string_count];
			
			for(int n = 0; n< string_count; n++) {
				string[] s= new string[9]{"a", "b", "c", "d", "e", "f", "g", "h", "i"  };
				
				for(int j = 0; j< item_per_string; j++) {
					
					s[j] = deserializedData[string_offset+n*item_per_string+j].ToString();
				}
				strings[index] = new locale_string();
				strings[index++]._locale_string(s[0], s[1], s[2], s[3], s[4], s[5]);
			}
		}else{
			Debug.Log("missing language_pack !!");
		}

	}
	public void save_player_stuff() { 

		PlayerPrefs.SetInt("quest_done", questions_done);
		PlayerPrefs.SetInt("tut_done", tutorial_done);
		PlayerPrefs.SetInt("easy_done", easy_done);
		PlayerPrefs.SetInt("cmask", code_used_mask);
		// "hisc" is also written by save_scores, so either save keeps it current.
		PlayerPrefs.SetInt("hisc", hiscore);
		PlayerPrefs.SetInt("fruits", fruits);
		PlayerPrefs.SetInt("lives", lives);
		PlayerPrefs.SetInt("power", power);
		PlayerPrefs.SetInt("h_moro", hiscore_moro);
		PlayerPrefs.SetInt("h_max", hiscore_max);
		PlayerPrefs.SetInt("h_cocca", hiscore_cocca);
		PlayerPrefs.SetInt("h_billo", hiscore_billo);
		
		PlayerPrefs.Save();
		
		
	}

	public void save_scores() {
		
		for(int n=0; n<hiscores.Length; n++) {
			// The format item {00} is argument 0, so the keys are "hi0_n", "hi1_s" and so on.
			string id = string.Format("hi{00}", n);
			
			string name_key = id + "_n";
			string score_key = id + "_s";
			string face_key = id + "_f";
			string player_key = id + "_p";
			
			PlayerPrefs.SetString(name_key, hiscores[n].name);
			PlayerPrefs.SetInt(score_key, hiscores[n].score);
			PlayerPrefs.SetInt(face_key, hiscores[n].face);
			PlayerPrefs.SetInt(player_key, hiscores[n].player?1:0);
			
		}
		
		PlayerPrefs.SetInt("hisc", hiscore);
		
		PlayerPrefs.Save();
		
				
	}

	/// <summary>
	/// Writes both groups of keys and then calls PlayerPrefs.Save.
	/// </summary>
	public void save() {

		save_scores();
		save_player_stuff();
	}

	public void load() {

		
		for(int n=0; n<hiscores.Length; n++) {
			string id = string.Format("hi{00}", n);
			string name_key = id + "_n";
			string score_key = id + "_s";
			string face_key = id + "_f";
			string player_key = id + "_p";
			
			hiscores[n].name= PlayerPrefs.GetString(name_key);
			hiscores[n].score= PlayerPrefs.GetInt(score_key);
			hiscores[n].face= PlayerPrefs.GetInt(face_key);
			// A missing key reads as 0 or an empty string, so absent entries load as empty rows.
			hiscores[n].player= PlayerPrefs.GetInt(player_key)>0;
			
		}

		questions_done= PlayerPrefs.GetInt("quest_done");
		tutorial_done= PlayerPrefs.GetInt("tut_done");
		easy_done= PlayerPrefs.GetInt("easy_done");
		code_used_mask= PlayerPrefs.GetInt("cmask");
		hiscore= PlayerPrefs.GetInt("hisc");
		fruits= PlayerPrefs.GetInt("fruits");
		lives = PlayerPrefs.GetInt("lives");
		power = PlayerPrefs.GetInt("power");
		hiscore_moro = PlayerPrefs.GetInt("h_moro");
		hiscore_cocca = PlayerPrefs.GetInt("h_cocca");
		hiscore_max = PlayerPrefs.GetInt("h_max");
		hiscore_billo = PlayerPrefs.GetInt("h_billo");
		
	}

	public void analytics_event(string action, string label="") {
		GoogleAnalytics.Client.SendEventHit(analytics_category, action, label, -1);
	}


	public void change_scene(string sc) {
		Application.LoadLevel(sc);
	}

	void Awake() {
	}

	void Update() {
	}

	public void set_music(AudioClip _mus, bool _loop) {
		GameObject mus=GameObject.Find("GameMusic");
		if(mus) {
			// A new clip is started only when it differs, so a scene that asks for the music
			// already playing does not restart it.
			if(mus.GetComponent<AudioSource>().clip!=_mus) {
				mus.GetComponent<AudioSource>().clip=_mus;
				mus.GetComponent<AudioSource>().Play();
				mus.GetComponent<AudioSource>().loop=_loop;
			}
		}
	}

	hiscore_item[] hiscores;

}
