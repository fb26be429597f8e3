using UnityEngine;

/// <summary>
/// Description             : The player's car controller: takes the HUD's pedals from
///                           GameEventHandler and the phone's tilt for steering, and drives the car
///                           through SimpleCarControl.
/// </summary>
public class CarControl : SimpleCarControl {

    public bool readUserInput = true;                       // Off when the race is over and the AI drives.
    [HideInInspector]
    public float m_fAccelerate;                             // Throttle from the accelerator and nitro.

    void Awake() {
        // Subscribed for the car's whole life, since SimpleCarControl uses OnEnable and OnDisable
        // for its wheels.
        GameEventHandler.OnAccelerate += Accelerate;
        GameEventHandler.OnBrake += Brake;
        GameEventHandler.OnHandBrake += HandBrake;
    }

    void OnDestroy() {
        GameEventHandler.OnAccelerate -= Accelerate;
        GameEventHandler.OnBrake -= Brake;
        GameEventHandler.OnHandBrake -= HandBrake;
    }

    void Accelerate(float val) {
        if (readUserInput) {
            m_fAccelerate = val;
        }
    }

    void Brake(float val) {
        if (readUserInput) {
            brakeInput = val;
        }
    }

    void HandBrake(float val) {
        if (readUserInput) {
            handbrakeInput = val;
        }
    }

    void LateUpdate() {
        if (!readUserInput) {
            return;
        }
        motorInput = m_fAccelerate;
        // The HUD has no steering control: the phone's sideways tilt steers.
        steerInput = Input.acceleration.x;
    }
}
