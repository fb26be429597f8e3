/*
 * Runs the race HUD: touch-button events from EventHandler become driving commands on
 * GameEventHandler, the NOS meter drains while nitro is held, and the Pause button opens the pause
 * screen. Update and every input handler return early until GameInfo reports the race started. The
 * brakeApplied flag is set by the brake handlers and read by Update to hold back
 * auto-acceleration. The countdown coroutine fills CountdownSprite in thirds with beeps and calls
 * GameInfo.StartRace on the third step.
 */
using UnityEngine;
using System.Collections;

public class HUDHandler : MonoBehaviour
{
    /// <summary>
    /// The values are cast to indices into HUDUIButtons, so that array must be ordered Camera,
    /// Brake, NOS, Accelerator, Pause, Handbrake (0 to 5).
    /// </summary>
    public enum HUDUIButton
    {
        Camera,
        Brake,
		NOS,
		Accelerator,
        Pause,
		Handbrake
		
    }

    /// <summary>
    /// Share of the NOS meter removed per frame while nitro is held; Start sets it to 1/240, so a
    /// full meter lasts 240 frames, about four seconds at 60 frames per second.
    /// </summary>
    private float fNosConsumptionRate;
    public UIButton[] HUDUIButtons;
    public GameObject[] UITimeObject, UIPositionObject, UILapObject;
    public Players m_HumanPlayer;
    public UISprite NOSFillMeter;
    public HUDPopUpHandler m_cUIPopUpHandler;
    public UIScreensHandler m_cUIScreensHandler;
    public UISprite CountdownSprite;
	public UILabel TimeLabel, LapLabel, PositionLabel, SpeedoLabel;
	public UISprite wrongwaySprite;
	
    /// <summary>
    /// Last HUD button touched; each input handler sets it, and GetCurrentPressedButton and
    /// ToggleCurrentButtonPressedState read it.
    /// </summary>
    private UIButton currentPressedButton;
    public GameEventHandler m_GameEventHandler;
    private GameInfo m_Game;
    /// <summary>
    /// The NOS press sets this and the release clears it; Update drains the meter only while it is
    /// true and the fill is above zero.
    /// </summary>
    public bool bConsumeNitro;
	
	private bool playSound;
	
	/// <summary>
	/// True while Brake or Handbrake is held, so auto-acceleration in Update does not fight the
	/// brake.
	/// </summary>
	private bool brakeApplied;

    void Start()
    {
		// The layout change and AutoAccelEnabled both read Globals.bAutoAccelerationFlag.
		LoadLayoutBasedOnAutoAccel();
		
		AutoAccelEnabled = Globals.bAutoAccelerationFlag;
		
        RaceStarted = false;
        NOSFillMeter.fillAmount = 0f;

        fNosConsumptionRate = 1f / 240f;
        // GameInfo is looked up by object name; Update and every input handler dereference m_Game,
        // so the scene needs an object named "GameInfo".
        m_Game = GameObject.Find("GameInfo").GetComponent<GameInfo>();
		
		
    }
	/// <summary>
	/// With auto-acceleration on, the Accelerator button is hidden and the NOS button takes its
	/// screen position; with it off, the authored layout stays.
	/// </summary>
	private void LoadLayoutBasedOnAutoAccel()
	{
		if (Globals.bAutoAccelerationFlag)
		{
			HUDUIButtons[(int)HUDUIButton.Accelerator].gameObject.SetActive(false);
			HUDUIButtons[(int)HUDUIButton.NOS].transform.position = HUDUIButtons[(int)HUDUIButton.Accelerator].transform.position;	
		}
	}

    public UIButton GetCurrentPressedButton()
    {
        return currentPressedButton;
    }
    public void ToggleNosBtn(bool flag)
    {
        HUDUIButtons[(int)HUDUIButton.NOS].gameObject.SetActive(flag);
    }
    public void ToggleTimeLabel(bool flag)
    {
        for (int i = 0; i < UITimeObject.Length; i++)
        {
            UITimeObject[i].gameObject.SetActive(flag);
        }
    }
    public void ToggleLapLabel(bool flag)
    {
        for (int i = 0; i < UILapObject.Length; i++)
        {
            UILapObject[i].gameObject.SetActive(flag);
        }
    }
    public void TogglePositionLabel(bool flag)
    {
        for (int i = 0; i < UIPositionObject.Length; i++)
        {
            UIPositionObject[i].gameObject.SetActive(flag);
        }
    }
	
	
    void OnEnable()
    {
        EventHandler.OnButtonPress += OnButtonClick;
        EventHandler.OnMouseDown += OnButtonDown;
        EventHandler.OnMouseUp += OnButtonUp;
    }
    void OnDisable()
    {
        EventHandler.OnButtonPress -= OnButtonClick;
        EventHandler.OnMouseDown -= OnButtonDown;
        EventHandler.OnMouseUp -= OnButtonUp;
    }
    /// <summary>
    /// Set only when the countdown coroutine finishes; gates pausing on application pause,
    /// separately from GameInfo.IsRaceStarted.
    /// </summary>
    private bool RaceStarted;

    bool AutoAccelEnabled;


    private Camera CurrentCam;
    void Update()
    {
        if (!m_Game.IsRaceStarted)
		{
            return;
		}
		
        // Auto-acceleration sends full throttle (1) every frame unless a brake button is held.
        if (AutoAccelEnabled && !brakeApplied)
        {
            m_GameEventHandler.ApplyAcceleration(1);
        }

		
        CurrentCam = m_Game.GetCurrentCamera();

        // The camera is told apart by ToString, which for a Unity object includes its GameObject
        // name.
        string cameraText = CurrentCam.ToString();
		
		if(bConsumeNitro && NOSFillMeter.fillAmount > 0)
		{
			NOSFillMeter.fillAmount -= fNosConsumptionRate;
			m_HumanPlayer.ApplyNos(true);
							
			// Only a camera whose name contains "Main Camera" widens: each frame moves the field
			// of view 2% of the way toward 80 (20 × 0.001 = 0.02), so 60 becomes 60.4.
			if (cameraText.Contains("Main Camera"))
			{
				CurrentCam.GetComponent<Camera>().fieldOfView = Mathf.Lerp(CurrentCam.GetComponent<Camera>().fieldOfView, 80, 20 * 0.001f);
			}
		}
		else
		{
			// Sent every frame without nitro; Players.ApplyNos acts only if the engine is still
			// boosted.
			m_HumanPlayer.ApplyNos(false);
		}

		
    }

    /// <summary>
    /// Disables the current button and enables all the others; does nothing before any button has
    /// been pressed.
    /// </summary>
    public void ToggleCurrentButtonPressedState()
    {
        if (currentPressedButton != null)
        {
            for (int i = 0; i < HUDUIButtons.Length; i++)
            {
                if (HUDUIButtons[i] == currentPressedButton)
                {
                    HUDUIButtons[i].enabled = false;
                }
                else
                {
                    HUDUIButtons[i].enabled = true;
                }
            }
        }

    }
    /// <summary>
    /// Press handler: Brake, handbrake and Accel send 1 to GameEventHandler, while NOS only raises
    /// the flag that Update acts on. The handbrake event name is lowercase, unlike the others.
    /// </summary>
    void OnButtonDown(string buttonName)
    {
        if (!m_Game.IsRaceStarted)
		{
            return;
		
		}
        switch (buttonName)
        {
            case "Brake":
				brakeApplied = true;
                currentPressedButton = HUDUIButtons[(int)HUDUIButton.Brake];
                m_GameEventHandler.ApplyBrake(1);
                break;	
			case "handbrake":
				brakeApplied = true;
                currentPressedButton = HUDUIButtons[(int)HUDUIButton.Handbrake];
                m_GameEventHandler.ApplyHandBrake(1);
                break;
            case "NOS":

                currentPressedButton = HUDUIButtons[(int)HUDUIButton.NOS];
                bConsumeNitro = true;
                break;
			case "Accel":
				ConsumePetrol();
                currentPressedButton = HUDUIButtons[(int)HUDUIButton.Accelerator];
                m_GameEventHandler.ApplyAcceleration(1);
                break;
				 
        }
    }
    /// <summary>
    /// Release handler that mirrors OnButtonDown: it sends 0 and clears brakeApplied or
    /// bConsumeNitro.
    /// </summary>
    void OnButtonUp(string buttonName)
    {
        if (!m_Game.IsRaceStarted)
		{
            return;
		}
        switch (buttonName)
        {
            case "Brake":
				brakeApplied = false;
                currentPressedButton = HUDUIButtons[(int)HUDUIButton.Brake];
                m_GameEventHandler.ApplyBrake(0);
                break;
			case "handbrake":
				brakeApplied = false;
                currentPressedButton = HUDUIButtons[(int)HUDUIButton.Handbrake];
                m_GameEventHandler.ApplyHandBrake(0);
                break;
            case "NOS":
                currentPressedButton = HUDUIButtons[(int)HUDUIButton.NOS];
                bConsumeNitro = false;
                break;
			case "Accel":
				ConsumePetrol();
               currentPressedButton = HUDUIButtons[(int)HUDUIButton.Accelerator];
                m_GameEventHandler.ApplyAcceleration(0);
                break;
        }
    }
    void OnButtonClick(string buttonName)
    {
        if (!m_Game.IsRaceStarted)
		{
            return;
		}
		
        switch (buttonName)
        {
            case "Pause":
                currentPressedButton = HUDUIButtons[(int)HUDUIButton.Pause];
                CountdownSprite.fillAmount = 0;
                PauseGame();
                break;
            case "Camera":
                m_GameEventHandler.ShowRearCam(true);
                currentPressedButton = HUDUIButtons[(int)HUDUIButton.Camera];
                break;
        }
	}

    /// <summary>
    /// Unity calls this when the application's pause state changes; the game is paused only after
    /// the countdown has finished.
    /// </summary>
    void OnApplicationPause()
    {
		if(RaceStarted)
			PauseGame();
    }



    /// <summary>
    /// Mutes sound effects, sets music to the global setting, sets Globals.fTimeScale to 0, swaps
    /// the HUD menu for the pause screen and hides the minimap. The sound step is skipped when
    /// there is no "Global Game Manager" object.
    /// </summary>
    public void PauseGame()
    {
        GameObject sObj = GameObject.Find("Global Game Manager");
        if (sObj)
        {
            sObj.GetComponent<GlobalSoundManager>().TogglebSFXFlag(false);
            sObj.GetComponent<GlobalSoundManager>().TogglebMusicFlag(Globals.bMusicFlag);
        }
        Globals.fTimeScale = 0;
        m_cUIScreensHandler.CloseMenu(UIMenuScreen.HUD);
        m_cUIScreensHandler.ShowMenu(UIMenuScreen.PauseScreen);
        m_Game.m_MiniMap.SetActive(false);
    }

    public void AddNos()
    {
        NOSFillMeter.fillAmount = 1;
    }
    public void ConsumePetrol()
    {

    }
    public void RefillMeters(UISprite sprite)
    {
        sprite.fillAmount = 1;
    }

    /// <summary>
    /// Every deltaInterval seconds this adds 0.33 to the countdown fill. Steps 0.33 and 0.66 play
    /// BeepOne, and step 0.99 plays BeepGo and starts the race. Step 1.32 stops BeepGo, empties the
    /// sprite and sets RaceStarted.
    /// </summary>
    private IEnumerator ShowContdownLights(float deltaInterval)
    {
        AudioSource BeepOne = GameObject.Find("BeepOne").GetComponent<AudioSource>();
        AudioSource BeepGo = GameObject.Find("BeepGo").GetComponent<AudioSource>();
		

        // playSound takes the SFX setting, and is forced false if either beep source is missing.
        playSound = Globals.bSFXFlag;
        if (BeepGo == null || BeepOne == null)
        {
            playSound = false;
        }

        while (true)
        {
            yield return new WaitForSeconds(deltaInterval);

            CountdownSprite.fillAmount += 0.33f;
            // Three steps of 0.33 give 0.99, which the 0.99 threshold accepts despite float
            // rounding; the fourth step, past 1, only resets.
            if (CountdownSprite.fillAmount >= 0.99f && CountdownSprite.fillAmount < 1)
            {
                if (playSound)
                {
                    if (BeepOne.isPlaying)
					{
                        BeepOne.Stop();
					}
                    BeepGo.Play();

                }
                // This is reached once, on the third step, so StartRace is called a single time
                // per countdown.
                m_Game.StartRace();
            }
            else if (playSound && CountdownSprite.fillAmount < 0.99f)
            {
                if (BeepOne.isPlaying)
				{
                    BeepOne.Stop();
				}
                BeepOne.Play();
            }

            if (CountdownSprite.fillAmount >= 1)
            {
                
                if (playSound)
				{
                    BeepGo.Stop();
				}
                CountdownSprite.fillAmount = 0;
                StopCoroutine("ShowContdownLights");
                RaceStarted = true;
            }

            
        }
    }
}
