/*
 * Runs a multiple-choice questionnaire whose questions and answers come from game_data strings
 * keyed by letter, up to seven of them. enter resets the state, Update drives a fade cycle that
 * swaps in each question, and button_click records each chosen answer's letter. Once no further
 * question text exists, the collected letters are handed to runner.exit_questions.
 */
using UnityEngine;
using UnityEngine.UI;

// The purpose of this script is to perform a questionnaire ad hoc at the pre-level stage of the game

public class questionario : MonoBehaviour
{	public Image panel;
	public Text question;
	public Image[] answers;
	public runner _game;

	private int current_question = 0;
	private bool exit = false;
	private game_data _gamedata;
	private float fade_answers_time = -1f;
	private int given_answer = -1;
	private string answers_sequence = string.Empty;

	void Start ()
	{
		enter ();
	}

	public void enter() {
		_gamedata = game_data.Instance();
		fade_answers_time = -1f;
		given_answer = -1;
		current_question = 0;
		exit = false;
		answers_sequence = string.Empty;
		set_question();
	}
	
	void Update ()
	{
		// Once exit is set, this call repeats every frame.
		if(exit) {
			_game.exit_questions(answers_sequence);
		}
		// fade_answers_time rises from -1 to 1 at 3 per second. Alpha is clamped to 0..1, so the
		// text stays hidden below 0 and is fully shown at 1, about a third of a second after
		// reaching 0.
		if(fade_answers_time < 1f) {
			float prev_fade_answers_time = fade_answers_time;
			fade_answers_time += Time.deltaTime*3f;
			if(fade_answers_time > 1f) {
				fade_answers_time = 1f;
			}
			// Crossing -0.5, about 1/6 s after a click, loads the next question while everything
			// is still hidden.
			if(prev_fade_answers_time < -0.5f && fade_answers_time > -0.5f) {
				set_question();
			}
			for(int n = 0; n < answers.Length; n++) {
				Color c = answers[n].color;
				c.a = Mathf.Clamp(fade_answers_time, 0f, 1f);
				// Keeps the picked answer fully visible during the first half of the fade.
				if(n == given_answer && fade_answers_time < -0.5f) {
					c.a = 1f;
				}
				answers[n].color = c;
				c = answers[n].transform.GetChild(0).gameObject.GetComponent<Text>().color;
				c.a = Mathf.Clamp(fade_answers_time, 0f, 1f);
				if(n == given_answer && fade_answers_time < -0.5f) {
					c.a = 1f;
				}
				answers[n].transform.GetChild(0).gameObject.GetComponent<Text>().color = c;
			}
			Color qc = question.color;
			qc.a = Mathf.Clamp(fade_answers_time, 0f, 1f);
			question.color = qc;
		}
	}

	void set_question() {
		string[] qsym = {"a", "b", "c", "d", "e", "f", "g"};
		if(current_question >= qsym.Length) {
			question.text = string.Empty;
			exit = true;
			return;
		}
		string str_qu = "str_question_"+qsym[current_question];
		question.text = _gamedata.get_string(str_qu);
		// A missing, empty, "----" or "no text" question string ends the questionnaire; the same
		// values hide an answer button.
		if(question.text == null || question.text.Length <= 0 || question.text.Equals("----") || question.text.Equals("no text")) {
			question.text = string.Empty;
			exit = true;
		}else {
			for(int n = 0; n < answers.Length; n++) {
				string str_an = "str_answer_"+qsym[current_question]+"_"+(n+1).ToString();
				string an = _gamedata.get_string(str_an);
				if(an != null && an.Length > 0 && !(an.Equals("----")) && !(an.Equals("no text"))) {
					answers[n].gameObject.SetActive(true);
					answers[n].transform.GetChild(0).gameObject.GetComponent<Text>().text = an;
				}else {
					answers[n].gameObject.SetActive(false);
				}
			}
		}
	}

	public void button_click(int[] fn) {
		
		if(exit) {
			return;
		}

		if(_gamedata.fade_white > 0f) {
			return;
		}
		// Clicks are ignored until the fade reaches 1.
		if(fade_answers_time < 1f) {
			return;
		}

		string[] qsym = {"a", "b", "c", "d", "e", "f", "g"};
		// fn[1] is the answer index, so picking index 0 and then index 2 builds the sequence "ac".
		int answer = fn[1];
		_game.gameObject.GetComponent<AudioSource>().PlayOneShot(_game.sound_click);
		answers_sequence += qsym[answer];

		current_question++;
		fade_answers_time = -1f;
		given_answer = answer;
	}

}
