/*
 * Turns the object around its vertical axis once per second from a random starting angle. It holds
 * still only while the runner on "game" reports state 5.
 */
using UnityEngine;

public class spin : MonoBehaviour {
	float angle;
	float angz;
	
	runner _game;
	
	// Use this for initialization
	void Start () {
		angle = Random.value * 360;
		angz = 0;
		
		GameObject runner_obj = GameObject.Find("game");
		if (runner_obj) {
			_game = runner_obj.GetComponent<runner>();
		}
	}
	
	void LateUpdate () {
		if (_game == null || _game.get_state() != 5)
		{
			angle += Time.deltaTime * 360;
			transform.rotation = Quaternion.Euler(angz, angle, 0);
		}
	}
}
