/*
 * Reacts to EventHandler button presses only while enabled, asking the HUD popup handler to close
 * its current popup when the pressed button's name is cross or tick.
 */
using UnityEngine;

public class MultiplayerModePopup : MonoBehaviour {

	public HUDPopUpHandler m_cUIPopUpHandler;

	void OnEnable ()
	{
		EventHandler.OnButtonPress += OnButtonClicked;

	}
	void OnDisable ()
	{
		// Detaching here stops this handler from still running after the object is disabled.
		EventHandler.OnButtonPress -= OnButtonClicked;


	}

	/// <summary>
	/// Both buttons only hide whichever popup is current.
	/// </summary>
	void OnButtonClicked ( string name )
	{

		// Names other than cross and tick match no case and are ignored.
		switch ( name )
		{
			case ("cross"):
			{
				m_cUIPopUpHandler.HidePopup( (int)m_cUIPopUpHandler.GetCurrentPopup());
				break;
			}

			case ("tick"):
			{
					m_cUIPopUpHandler.HidePopup( (int)m_cUIPopUpHandler.GetCurrentPopup());
				break;
			}

		}


	}


}
