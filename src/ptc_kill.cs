using UnityEngine;

/// <summary>
/// Removes its own object 1.5 seconds after start, but only when a ParticleSystem is attached.
/// </summary>
public class ptc_kill : MonoBehaviour
{
	// Efect to destroy dynamically-created particles, so unnecesary objects don't remain on the scene
	private ParticleSystem ptc;
	private float time_left = 1.5f;

	void Start ()
	{	
		ptc = gameObject.GetComponent<ParticleSystem>();
	}
	
	void Update ()
	{	
		time_left -= Time.deltaTime;
		if(ptc && time_left <= 0) {
			Destroy(gameObject);
		}
	}
}
