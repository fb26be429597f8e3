using UnityEngine;

public class PixelSnapper : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		new WaitForEndOfFrame();
		// Resizes the sprite to its native pixel size once, on start.
		gameObject.GetComponent<UISprite>().MakePixelPerfect();	
	}
}
