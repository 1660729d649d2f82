/*
 * Builds a scrolling high-score list. Start reads the hiscores from game_data and sizes the slot
 * array, so prepare_table must run after it. prepare_table spawns one score_slot per entry below
 * the screen, and Update keeps moving the whole table upward.
 */
using UnityEngine;

public class score_table : MonoBehaviour {
    public Transform prefab_score;
	
	Transform[] scores;

    float offset = 0;
	
	game_data _gamedata;

    hiscore_item[] hiscores;

    // Use this for initialization
    void Start ()
    {
        _gamedata = game_data.Instance();
        hiscores = _gamedata.get_hiscores();

        scores = new Transform[hiscores.Length];

        offset = Screen.height - 150;
    }
	
	public void prepare_table()
	{
        // Destroys the rows from an earlier call so repeated calls don't stack slots.
        for (int i = 0; i < hiscores.Length; i++)
        {
            if (scores[i] != null)
            {
                Destroy(scores[i].gameObject);
                scores[i] = null;
            }
        }

        // Rows start one screen height below this transform and step down 50 each, so row i = 2
        // sits at -Screen.height - 100.
        int y = 0 - Screen.height;

        for (int i = 0; i < hiscores.Length; i++)
        {
            scores[i] = Instantiate(prefab_score, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));
            scores[i].transform.parent = transform;
            scores[i].transform.localPosition = new Vector3(0, y - (i * 50), 0);
            scores[i].transform.localScale = new Vector3(1, 1, 1);
            scores[i].gameObject.GetComponent<score_slot>().set_score(hiscores[i].name, hiscores[i].score, hiscores[i].face, i + 1, hiscores[i].player);
        }

		// Raises the start by 50 per index of last_score_entered, which brings lower rows into
		// view that much sooner.
		offset = Screen.height - 150 + (_gamedata.last_score_entered * 50);
    } // prepare_table
        
    void Update()
    {
        // Scrolls at 25 units per second, independent of frame rate.
        offset += Time.deltaTime * 25;
        transform.localPosition = new Vector3(0, offset, 0);
    }
} // score_table
