/*
 * Shows the instructions image and text while tracking is lost and fades them out once found,
 * relaying each event to every entry in elements. Escape loads the pass scene.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.UI;

public class core : MonoBehaviour {
  public Image instructions;
  public Text text;
  public GameObject[] elements;
  public Transform boom;
  
  private bool fade_in;
  private float alpha;
  private float aspd;
  
	private void  Start () {
	  
	}

  public void found(){
    fade_in = false;
    
    for(int i=0; i<elements.Length; i++){
      elements[i].BroadcastMessage("found");
    }
    
    // Spawns a boom instance at the world origin with identity rotation on every found call.
    Instantiate(boom, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
  }
  
  public void lost(){
    fade_in = true;
    
    for(int i=0; i<elements.Length; i++){
      elements[i].BroadcastMessage("lost");
    }
  }
	
	private void  Update () {
    if(fade_in){
      // SmoothDamp eases alpha to 1 over about 0.25 s. aspd carries the velocity between frames,
      // and both branches share it.
      alpha = Mathf.SmoothDamp(alpha, 1.0f, ref aspd, 0.25f, 500.0f);
    }
    else{
      alpha = Mathf.SmoothDamp(alpha, 0.0f, ref aspd, 0.25f, 500.0f);
    }
    
    instructions.color = new Color(1.0f, 1.0f, 1.0f, alpha);
    text.color = new Color( 1.0f, 1.0f, 1.0f, alpha);
    
    
    if (Input.GetKeyDown(KeyCode.Escape)){
      Application.LoadLevel("pass");
    }
	}
}
