/*
 * Slides and fades this object into view when turnon picks a texture, holds it for about a second,
 * then eases it back out. A single timer drives both position and transparency.
 */
using UnityEngine;
using Vuforia;

public class emozione : MonoBehaviour {
  public Texture[] textures;

  private bool ison;
  private float timer;
  private float fadeout;
  private Vector3 opos;

	private void  Start () {
	  ison = false;
	  timer = 1.0f;
	  
	  opos = transform.localPosition;
	  GetComponent<Renderer>().sharedMaterial.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	  // Starts in the fully hidden pose, which matches timer at 1.
	  transform.localPosition = new Vector3(opos.x, opos.y, (opos.z - 350.0f));
	}
	
	private void  Update (){
    if(ison){
      if(timer > 0.0f){
        timer -= Time.deltaTime;
        if(timer <= 0.0f){
          timer = 0.0f;
          // Zero means fully shown. fadeout then holds for one second before turnoff lets timer
          // climb back.
          fadeout = 1.0f;
        }
      }
      else if(fadeout > 0.0f){
        fadeout -= Time.deltaTime;
        if(fadeout <= 0.0f){
          fadeout = 0.0f;
          turnoff();
        }
      }
    }
    else{
      if(timer < 1.0f){
        timer += Time.deltaTime;
        if(timer >= 1.0f){
          timer = 1.0f;
        }
      }
    }
    
    // At timer 1, sin(1.57) is about 1: raised 50, pushed back 350, transparent. At timer 0.5 it
    // is sin(0.39), about 0.38. At 0 the object is at its original place and opaque.
    float hidden = Mathf.Sin(timer*timer*1.57f);
    transform.localPosition = new Vector3(opos.x, opos.y + (50.0f*hidden), (opos.z - 350.0f*hidden));
    GetComponent<Renderer>().sharedMaterial.color = new Color(1.0f, 1.0f, 1.0f, 1.0f-hidden);
  }
  
  public void turnoff(){
    ison = false;
    fadeout = 0.0f;
  }
  
  public void turnon(int id){
    // id must be a valid index into textures. The countdown resumes from the current timer, so a
    // call mid-return reverses smoothly.
    GetComponent<Renderer>().sharedMaterial.mainTexture = textures[id];
    ison = true;
    fadeout = 0.0f;
  }
}
