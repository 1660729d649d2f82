/*
 * Shows one high-score row. set_score fills in the texts and the face icon. Each frame, the row's
 * transparency follows its height on screen, fading in toward the middle and out toward the edges.
 * Child lookups happen once, at Start or on the first set_score call, whichever comes first.
 */
using UnityEngine;
using UnityEngine.UI;

public class score_slot : MonoBehaviour {
    public Sprite[] faces;
	
	Transform score;
	Transform name;
	Transform icn;
	Transform pos;
	
	Image score_img;
	Image icn_img;
	Image name_img;
	Text score_txt;
	Text name_txt;
	Text pos_txt;
	
	string s_name;
	int s_score;
	int s_face;
	int s_pos;
	bool s_plr;
	
	bool initialized = false;
	
	// Use this for initialization
	void Start() {
        initialize();
    }
	
	// Update is called once per frame
	void Update() {
        // Maps the screen height fraction to a fade value. Heights of 0.25 or less and 0.75 or
        // more give 0. The middle, 0.5, becomes (0.5 - 0.25) * 2 = 0.5, and sin(0.5 * 3.14) is
        // about 1.
        float y = transform.position.y / Screen.height;
		y = Mathf.Clamp(y, 0.25f, 0.75f);
		y -= 0.25f;
		y *= 2f;

		y = Mathf.Clamp(y, 0, 1);
		y = Mathf.Sin(y * 3.14f);
		
		set_alpha(y);
	}
	
	public void set_score(string _name, int _score, int _face, int _pos, bool _plr)
    {
        // score_table calls this right after Instantiate, before Start has run, so the child
        // references may need looking up here.
        initialize();
        
        s_name = _name;
        s_score = _score;
        s_face = _face;
        s_pos = _pos;
        s_plr = _plr;
		
		score_txt.text = s_score.ToString();
		name_txt.text = s_name;
		pos_txt.text = s_pos.ToString();
		
		score_img.color = new Color(1, 1, 1, 1);
		score_txt.color = new Color(1, 1, 1, 1);
		
		if (_plr) {
			score_img.color = new Color(1, 1, 1, 1);
			score_txt.color = new Color(1, 1, 1, 1);
		}
		
		// s_face must be a valid index into faces.
		icn_img.overrideSprite = faces[s_face];
	} // set_score
	
	/// <summary>
	/// Background images get half the alpha of the texts and the icon, so a = 1 gives the images
	/// 0.5.
	/// </summary>
	public void set_alpha(float a) 
	{
		Color c = score_img.color;
		c.a = a / 2;
		score_img.color = c;

		c = name_img.color;
		c.a = a / 2;
		name_img.color = c;

		c = score_txt.color;
		c.a = a;
		score_txt.color = c;

		c = name_txt.color;
		c.a = a;
		name_txt.color = c;

		c = icn_img.color;
		c.a = a;
		icn_img.color = c;

		c = pos_txt.color;
		c.a = a;
		pos_txt.color = c;
	} // set_alpha
	
	void initialize()
	{
		// Runs once. It expects children named score, name, icn and pos, with a txt child under
		// score and under name. Rows stay transparent until Update sets their alpha.
		if (!initialized)
		{
			score = transform.Find("score");
			name = transform.Find("name");
			icn = transform.Find("icn");
			pos = transform.Find("pos");
			
			score_img = score.gameObject.GetComponent<Image>();
			name_img = name.gameObject.GetComponent<Image>();
			icn_img = icn.gameObject.GetComponent<Image>();
			score_txt = score.transform.Find("txt").gameObject.GetComponent<Text>();
			name_txt = name.transform.Find("txt").gameObject.GetComponent<Text>();
			pos_txt = pos.gameObject.GetComponent<Text>();
			
            set_alpha(0);

            initialized = true;
        }
    } // initialize
} // score_slot
