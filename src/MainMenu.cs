using UnityEngine;

/// <summary>
/// Description             : The main menu's currency display.
/// </summary>
public class MainMenu : MonoBehaviour {

    public UILabel CurrencyLabel;

    /// <summary>
    /// Shows the currency in hand, e.g. after a track is bought.
    /// </summary>
    public void UpateCurrencyToShow() {
        CurrencyLabel.text = Globals.CurrencyInHand.ToString();
    }
}
