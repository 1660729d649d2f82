/*
 * Each left mouse click plays the next of ten emotion animations on target with its voice clip,
 * wrapping to the first after the tenth.
 */
using UnityEngine;

public class winter_test : MonoBehaviour {
	public Transform target;
	
	static string[] anims_emozioni = {"EM_cometichiami", "EM_giochiamo", "EM_pisolino", "EM_polarmagia", "EM_resticonme", "EM_spuntino", "EM_supercontento", "EM_tipetto", "EM_tivogliobene", "EM_vuoiballare"};
	
	int current_emo_anim = 0;

	public AudioClip[] voices_emozioni;
	
	// Use this for initialization
	void Start () {
		Shader.SetGlobalColor("amb_color", new Color(1, 1, 1, 1));
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			target.gameObject.GetComponent<Animator>().Play(anims_emozioni[current_emo_anim]);
			// voices_emozioni needs at least ten clips, matched to the animation names by index.
			gameObject.GetComponent<AudioSource>().PlayOneShot(voices_emozioni[current_emo_anim]);
			current_emo_anim++;
			current_emo_anim %= 10;
		}
	}
}
