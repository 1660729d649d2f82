/*
 * Exposes a cursor texture and an enable flag to be set in the inspector.
 */
using UnityEngine;

public class CustomCursor : MonoBehaviour 
{
	public Texture2D cursorTexture;
	
	public bool ccEnabled;
	
	void Start() 
	{	
	}
	
	void OnDisable()
	{
	}
	
	void SetCustomCursor()
	{
	}
}
