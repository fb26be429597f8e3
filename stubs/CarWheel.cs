// Stand-in for the vehicle physics package's wheel (CarWheel, CarFrictionCurve). The tyre model is
// not rebuilt: a wheel holds the settings and inputs that SimpleCarControl pushes to it, and the
// host's physics reads them.
using System;
using UnityEngine;

[Serializable]
public class CarFrictionCurve
{
    public float peakSlip = 1f;      // slip at which the tyre grips most
    public float maxSlip = 2.5f;     // slip beyond which the tyre slides
}

public class CarWheel : MonoBehaviour
{
    public CarFrictionCurve ForwardWheelFriction;
    public CarFrictionCurve SidewaysWheelFriction;
    public float brakeForceFactor, motorForceFactor, performancePeak;
    public float sidewaysDriftFriction, staticFrictionMax, sidewaysForceFactor;
    public float motorInput, brakeInput;

    public WheelCollider getWheelCollider() { return GetComponent<WheelCollider>(); }
    public float getForwardPeakSlip() { return ForwardWheelFriction.peakSlip; }
    public float getForwardMaxSlip() { return ForwardWheelFriction.maxSlip; }
}
