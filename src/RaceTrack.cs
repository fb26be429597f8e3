/*
 * Manages one track's lock state in the menu: on enable it reads the saved lock flag from
 * PlayerPrefs, sets a fixed unlock cost per track, and shows or hides the lock and price label. A
 * button press named for this track tries to spend the cost through CurrencyManager; on success it
 * saves the flag as "false", refreshes the menu's currency display and redraws the layout.
 */
using UnityEngine;

public class RaceTrack : MonoBehaviour
{
    public ESelectedTrack Track;
    public GameObject LockGO;
    public UILabel UnlockCostLabel;

    public bool isLocked = false;
    public int UnlockCost;

    void OnEnable()
    {
        EventHandler.OnButtonPress += OnButtonClicked;
        LoadSavedValues();
        LoadLayout();
    }
    void OnDisable()
    {
        EventHandler.OnButtonPress -= OnButtonClicked;
    }

    void LoadSavedValues()
    {
        // The key is the enum name plus "isLocked", e.g. BeerMug gives "BeerMugisLocked";
        // UnlockTrack writes the same key.
        string _key = Track.ToString() + "isLocked";
        if (PlayerPrefs.HasKey(_key))
        {
            string _isLockedStr = PlayerPrefs.GetString(_key);
            // Lowercasing matters because bool.ToString() below stores "True"; other stored text
            // leaves isLocked as set in the inspector.
            if (_isLockedStr.ToLower() == "true")
                isLocked = true;
            else if (_isLockedStr.ToLower() == "false")
                isLocked = false;
        }
        else
        {
            // A track with no saved entry starts locked and is recorded that way.
            isLocked = true;
            PlayerPrefs.SetString(_key, isLocked.ToString());
        }

		// Tracks not listed here keep the UnlockCost set in the inspector.
		switch(Track){
			case(ESelectedTrack.BudhCircuit):
				UnlockCost = 0;
				break;
			case(ESelectedTrack.BeerBottle):
				UnlockCost = 5000;
				break;
			case(ESelectedTrack.BeerMug):
				UnlockCost = 1000;
				break;
			case(ESelectedTrack.Bird):
				UnlockCost = 3000;
				break;
		}
	
    }
        
    void LoadLayout()
    {
        LockGO.gameObject.SetActive(isLocked);
        UnlockCostLabel.gameObject.SetActive(isLocked);
        if (!isLocked)
            return;

        UnlockCostLabel.text = "$ "+UnlockCost.ToString();
       
    }

    public void UnlockTrack()
    {
        // The track unlocks only when AlterCurrency returns true for the negated cost.
        bool _Unlocked = (GameObject.FindObjectOfType(typeof(CurrencyManager)) as CurrencyManager).AlterCurrency(-UnlockCost);

        if (_Unlocked)
        {
            string _key = Track.ToString() + "isLocked";
            PlayerPrefs.SetString(_key, "false");
            isLocked = false;
            (GameObject.FindObjectOfType(typeof(MainMenu)) as MainMenu).UpateCurrencyToShow();
            LoadLayout();
			
        }
    }


    void OnButtonClicked(string name)
    {
        switch (name)
        {
            case "track_beermug":
                if (Track == ESelectedTrack.BeerMug&&isLocked == true)
                    UnlockTrack();
                break;
            case "track_crown":
                if (Track == ESelectedTrack.Bird&&isLocked == true)
                    UnlockTrack();
                break;
            case "track_beerBottle":
                if (Track == ESelectedTrack.BeerBottle&&isLocked == true)
                    UnlockTrack();
                break;
        }


    }

    void OnDrawGizmos()
    {
        // Runs in the editor, so the lock and label references are filled in before play.
        LoadLockSprite();
    }


	void LoadLockSprite ()
	{
		if ( LockGO != null && UnlockCostLabel != null )
		return;

		// The first child is taken to be the lock object.
		LockGO = transform.GetChild(0).gameObject;
		UnlockCostLabel = transform.GetComponentInChildren<UILabel>();

		if ( LockGO == null || UnlockCostLabel == null )
		Debug.LogError("Expected Child not found\t"+gameObject.name);


	}


}
