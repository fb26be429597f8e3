/*
 * Keeps audio settings alive across scenes. On the first Awake it persists its own GameObject,
 * reads the music, sfx and auto-acceleration flags from PlayerPrefs into Globals, and starts or
 * pauses its own AudioSource to match the music flag. When levels 3 to 6 load, it re-finds the
 * objects tagged "Sfx", pauses the music, and enables or disables their AudioSources by the sfx
 * flag. SaveFlags writes the Globals flags back as 1 or 0.
 */
using UnityEngine;

public class GlobalSoundManager : MonoBehaviour {

	private AudioSource[] AllMusic = null;
	private GameObject[] AllSfx;

	public GlobalSoundManager(){}

	private void Awake()
	{
		// ApplicationAlive is set true right after this block, so only the first Awake persists
		// the object and loads the flags.
		if(!Globals.ApplicationAlive)
		{
			DontDestroyOnLoad(gameObject);

			//This loads music and sfx flags from player prefs
			LoadSoundFlagsFromPlayerPrefs();

			//We need to activate the sound module explicitly!
			TogglebMusicFlag(Globals.bMusicFlag);

		}
		Globals.ApplicationAlive = true;
	}
	private void OnLevelWasLoaded(int level) {
		if(level == 3 ||
		   level == 4 ||
		   level == 5 ||
		   level == 6)
		{
			AllSfx = null;
			SearchAndLoadAllSFX();
			TogglebMusicFlag(false);
			//This maintains the sfx flag when scene changes.
			TogglebSFXFlag(Globals.bSFXFlag);

		}
	}

	public enum FlagType
		{
		Music = 0,
		Sfx = 1 ,
		AutoAccel = 2
		}

	public void SearchAndLoadAllSFX()
	{
		AllSfx = null;
		AllSfx = GameObject.FindGameObjectsWithTag("Sfx");
	}

	private void LoadSoundFlagsFromPlayerPrefs()
	{

		// Keys are the enum member name plus "_flag", e.g. "AutoAccel_flag". A missing key leaves
		// auto-acceleration off, while missing music or sfx keys default to on.
		if(PlayerPrefs.HasKey(System.Enum.GetName(typeof(FlagType),FlagType.AutoAccel) + "_flag"))
		{
			if(PlayerPrefs.GetInt(System.Enum.GetName(typeof(FlagType),FlagType.AutoAccel) + "_flag") == 1)
			{
				Globals.bAutoAccelerationFlag = true;
			}
			else
			{
				Globals.bAutoAccelerationFlag = false;
			}
		}
		else
		{
			Globals.bAutoAccelerationFlag = false;
		}

		if(PlayerPrefs.HasKey(System.Enum.GetName(typeof(FlagType),FlagType.Music) + "_flag"))
		{
			if(PlayerPrefs.GetInt(System.Enum.GetName(typeof(FlagType),FlagType.Music) + "_flag") == 1)
			{
				Globals.bMusicFlag = true;
			}
			else
			{
				Globals.bMusicFlag = false;
			}
		}
		else
		{
			Globals.bMusicFlag = true;
		}
		
		if(PlayerPrefs.HasKey(System.Enum.GetName(typeof(FlagType),FlagType.Sfx) + "_flag"))
		{
			if(PlayerPrefs.GetInt(System.Enum.GetName(typeof(FlagType),FlagType.Sfx) + "_flag") == 1)
			{
				Globals.bSFXFlag = true;
			}
			else
			{
				Globals.bSFXFlag = false;
			}
		}
		else
		{
			Globals.bSFXFlag = true;
		}
	}

	public void TogglebMusicFlag(bool flag)
	{
			if(flag) {
				// Play is called only when nothing is playing, so turning music on twice does not
				// restart the track.
				if(!GetComponent<AudioSource>().isPlaying)
				{
					GetComponent<AudioSource>().Play();	
				}
			}
			else
			{
				GetComponent<AudioSource>().Pause();
			}
	}

	//This function is being called from OnLevelWasLoaded function
	public void TogglebSFXFlag(bool flag)
	{
		// Relies on AllSfx having been filled by SearchAndLoadAllSFX, which OnLevelWasLoaded does
		// just before calling this.
		for(int i = 0; i < AllSfx.Length; i++)
		{
			if(flag){
				AllSfx[i].GetComponent<AudioSource>().enabled = true;
			}
			else
			{
				AllSfx[i].GetComponent<AudioSource>().enabled = false;
			}
		}
	}

	public static void SaveFlags()
	{
        if (Globals.bMusicFlag)
            PlayerPrefs.SetInt(System.Enum.GetName(typeof(FlagType), FlagType.Music) + "_flag", 1);
        else
            PlayerPrefs.SetInt(System.Enum.GetName(typeof(FlagType), FlagType.Music) + "_flag", 0);

        if (Globals.bSFXFlag)
            PlayerPrefs.SetInt(System.Enum.GetName(typeof(FlagType), FlagType.Sfx) + "_flag", 1);
        else
            PlayerPrefs.SetInt(System.Enum.GetName(typeof(FlagType), FlagType.Sfx) + "_flag", 0);

        if (Globals.bAutoAccelerationFlag)
            PlayerPrefs.SetInt(System.Enum.GetName(typeof(FlagType), FlagType.AutoAccel) + "_flag", 1);
        else
            PlayerPrefs.SetInt(System.Enum.GetName(typeof(FlagType), FlagType.AutoAccel) + "_flag", 0);

        // Writes the prefs to storage now instead of waiting for the application to quit.
        PlayerPrefs.Save();
	}
}
