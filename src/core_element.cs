using UnityEngine;

/// <summary>
/// One of core's elements: core broadcasts found and lost to it. It shows its renderer while the
/// marker is found and hides it while the marker is lost or not yet seen.
/// </summary>
public class core_element : MonoBehaviour {

	void Awake () {
		GetComponent<Renderer>().enabled = false;
	}

	public void found () {
		GetComponent<Renderer>().enabled = true;
	}

	public void lost () {
		GetComponent<Renderer>().enabled = false;
	}
}
