/*
 * Menu screen that loads the "2-Loading" scene when OnStartAR is called or Return or joystick
 * button 0 is released, and quits on Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AboutScreen : MonoBehaviour {

	public void OnStartAR()
	{
		SceneManager.LoadScene( "2-Loading" );
	}							
	
	void Update () {
		if ( Input.GetKeyUp( KeyCode.Return ) )
		{
			OnStartAR();
		} else
		if ( Input.GetKeyUp( KeyCode.JoystickButton0 ) )
		{
			OnStartAR();
		} else
		if ( Input.GetKeyUp( KeyCode.Escape ) )
		{
			Application.Quit();
		}
	}
}
