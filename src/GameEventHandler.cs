using UnityEngine;

/// <summary>
/// Description                   : This class is an interface that talks to the CarControl.cs
/// </summary>
public class GameEventHandler : MonoBehaviour {
    /// <summary>
    /// The delegates manage the list of all member function in their signatures.
    /// Following are delegates for UI events.
    /// </summary>
    public  delegate void Accelerate(float value);
    public  delegate void Brake(float value);
    public  delegate void HandBrake(float value); 
    public  delegate void RearCam(bool flag);
    public  delegate void StartRace();
    
   

    /// <summary>
    /// Following are event implementation of above delegates. All the member function 
    /// subscribe to corresponding events which are mapped on the UI controls.
    /// </summary>
    public static event Accelerate OnAccelerate;
    /// <summary>
    /// GameInfo hooks both OnBrake and OnHandBrake to the same handler, so either one lights the
    /// brake lamp.
    /// </summary>
    public static event Brake OnBrake;
    public static event HandBrake OnHandBrake;            
    /// <summary>
    /// The flag passed with this event is ignored by GameInfo; each raise flips between the chase
    /// and driver cameras.
    /// </summary>
    public static event RearCam OnRearCam;


    void Start(){}
    
    void Update(){}

    /// <summary>
    /// Following are the public functions that are get subscribed to above events.
    /// These functions talks to the input handler .i.e :CarControl for player's car.
    /// </summary>
    /// <param name="val"></param>
    public void ApplyAcceleration(float val){
        // Raising an event with no subscriber throws here, so a listener such as CarControl must
        // have subscribed (in its Awake) before a UI control calls this.
        OnAccelerate(val);
    }
    public void ApplyBrake(float val)
    {
        OnBrake(val);
    }
    public void ShowRearCam(bool flag)
    {
        OnRearCam(flag);
    }
    public void ApplyHandBrake(float val)
    {
        OnHandBrake(val);
    }
}
