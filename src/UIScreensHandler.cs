using UnityEngine;

/// <summary>
/// Description             : Opens and closes the race's screens (HUD, pause, game over).
/// </summary>
public class UIScreensHandler : MonoBehaviour {

    /// <summary>
    /// Indexed by UIMenuScreen, so the inspector array must list the screens in that order.
    /// </summary>
    public GameObject[] AllUIScreens;

    public void ShowMenu(UIMenuScreen screen) {
        AllUIScreens[(int)screen].SetActive(true);
    }

    public void CloseMenu(UIMenuScreen screen) {
        AllUIScreens[(int)screen].SetActive(false);
    }
}
