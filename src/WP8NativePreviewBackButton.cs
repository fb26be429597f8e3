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

		// Despite its name, y is the left edge: width 120 on an 800-wide screen gives 656, top at
		// 24.
		float y = Screen.width - (buttonWidth * 1.2f);
		float x = buttonWidth * 0.2f;
		
		if(!Application.loadedLevelName.Equals(initalSceneName)) {
			
			Color defColorGUI = GUI.color;
			GUI.color = Color.green;
			if (GUI.Button(new Rect(y,x, buttonWidth , buttonWidth*0.4f), "Back")) {
				Application.LoadLevel(initalSceneName);
			}
			GUI.color = defColorGUI;
			
		}
	}

}
