using UnityEngine;

/// <summary>
/// Description             : This class implements the functionality to track the game time.
/// </summary>
public class GameTime : MonoBehaviour {

    private float mGameTime;                    // Running time of game.
    private bool bBeginTime;                    // whether to start tracking time or not.
	
    
    void Start() {
           
    }

    //Following function toggles the timer required to track game time.
    public void ToggleTime(bool flag) {
        bBeginTime = flag;
    }

    //updating time here..
    void  Update() {
        // Time builds up only between ToggleTime(true) and ToggleTime(false); it is never reset
        // here.
        if(!bBeginTime) {
            return;
        }
        mGameTime += Time.deltaTime;
    }
    #region -- GETTERS ---

    public float GameTimeValue {
        get {
            return mGameTime;
        }
    }
    #endregion

}
