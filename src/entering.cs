/*
 * Slides a UI element from (offset_x, offset_y) to its anchored position over time seconds with a
 * sine ease-out, and adds a constant wobble of size wray on both axes.
 */
using UnityEngine;

public class entering : MonoBehaviour
{
	public float wray = 5;

	public float offset_x;
	public float offset_y;
	public float time;

	RectTransform rectTransform;
	float timer;
	
	Vector2 off;
	Vector2 start;

	float sin_timer;
	
	void Start () {
		timer = time;
		off = new Vector2(offset_x, offset_y);
		rectTransform = GetComponent<RectTransform>();
		start = rectTransform.anchoredPosition;
		sin_timer = Random.value * 100.0f;
	}

	void Update () {
		if (timer > 0f) {
			timer -= Time.deltaTime;
			if (timer <= 0f) {
				timer = 0;
			}
		}
	
		// ease goes from 1 at the start to 0 when the timer runs out; halfway, sin(0.785) ≈ 0.71
		// of the offset remains.
		float ease = Mathf.Sin(timer / time * (3.14f / 2f));
		
		off = new Vector2(offset_x * ease, offset_y * ease);

		off.x += Mathf.Sin(sin_timer * 3.5f) * wray;
		off.y += Mathf.Cos(sin_timer * 2.7f) * wray;

		sin_timer += Time.deltaTime;

		rectTransform.anchoredPosition = start + off;
	}
}
