/*
 * Starts an asynchronous load of the scene for Globals.eSelectedTrack and shows its progress each
 * frame as a whole percentage on displayLabel.
 */
using UnityEngine;
using System.Collections;

public class LoadingSceneScript : MonoBehaviour 
{
    AsyncOperation loadTask;

    public UILabel displayLabel;
	float progress;
	
	
	// Use this for initialization
	IEnumerator Start () 
	{
		
        // These scene names must match the scene names listed in the build settings.
        if (Globals.eSelectedTrack == ESelectedTrack.BudhCircuit)
        {
            loadTask = Application.LoadLevelAsync("BudhCircuit");
        }
        else if (Globals.eSelectedTrack == ESelectedTrack.BeerMug)
        {
            loadTask = Application.LoadLevelAsync("BeerMug");
        }
        else if (Globals.eSelectedTrack == ESelectedTrack.BeerBottle)
        {
            loadTask = Application.LoadLevelAsync("bottle track");
        }
        else if (Globals.eSelectedTrack == ESelectedTrack.Bird)
        {
            loadTask = Application.LoadLevelAsync("Bird_Track");
        }
	
        // Wait until the level is loaded
        yield return loadTask;
        
		
	}

    void Update()
    {
        // Progress is a fraction, so 0.456 shows "Loading..45%"; the int cast truncates rather
        // than rounds.
        displayLabel.text = "Loading.." + (int)(loadTask.progress * 100) + "%";
    }
	
}
