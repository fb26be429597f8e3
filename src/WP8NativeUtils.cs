/*
 * Static shortcuts that show the WP8PopUps preloader with argument 100, or hide it.
 */
using UnityEngine;


using WP8PopUps;

public class WP8NativeUtils {	
	
	public static void ShowPreloader() {
		PopUp.ShowPreLoader(100);
	}
	
	public static void HidePreloader() {	
		PopUp.HidePreLoader();
	}
	
}
