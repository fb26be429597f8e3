using UnityEngine;

/// <summary>
/// Description             : Sits on each NGUI button and turns NGUI's OnClick and OnPress
///                           messages into static events carrying the button object's name.
/// </summary>
public class EventHandler : MonoBehaviour {

    public delegate void ButtonEvent(string buttonName);

    public static event ButtonEvent OnButtonPress;          // A click: press and release on the button.
    public static event ButtonEvent OnMouseDown;            // The button is pressed.
    public static event ButtonEvent OnMouseUp;              // The button is released.

    #region -- NGUI messages --
    void OnClick() {
        if (OnButtonPress != null) {
            OnButtonPress(gameObject.name);
        }
    }

    void OnPress(bool isPressed) {
        ButtonEvent pressEvent = isPressed ? OnMouseDown : OnMouseUp;
        if (pressEvent != null) {
            pressEvent(gameObject.name);
        }
    }
    #endregion
}
