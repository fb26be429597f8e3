using UnityEngine;


public class WP8NativePreviewBackButton : WPNFeaturePreview {
	
	string initalSceneName = "scene";

	public static WP8NativePreviewBackButton Create() {
		return new GameObject("BackButton").AddComponent<WP8NativePreviewBackButton>();
	}

	void Awake() {
		DontDestroyOnLoad(gameObject);
		// The scene active at creation becomes the return target, and the object survives loads to
		// offer it.
		initalSceneName = Application.loadedLevelName;
	}

	void OnGUI() {

		float buttonWidth = 120;

		// Top right: width 120 on an 800-wide screen puts the left edge at 656 and the top at 24.
		float x = Screen.width - (buttonWidth * 1.2f);
		float y = buttonWidth * 0.2f;
		
		if(!Application.loadedLevelName.Equals(initalSceneName)) {
			
			Color defColorGUI = GUI.color;
			GUI.color = Color.green;
			if (GUI.Button(new Rect(x,y, buttonWidth , buttonWidth*0.4f), "Back")) {
				Application.LoadLevel(initalSceneName);
			}
			GUI.color = defColorGUI;
			
		}
	}

}
