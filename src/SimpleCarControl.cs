using UnityEngine;
public class SimpleCarControl : MonoBehaviour
{
	//Calss in charge of taking gameobjects and dividing them into individual wheel colliders, rear wheels control both power and balance.
	//user manipulates: avaliabile inputs
	[HideInInspector] public float steerInput = 0f;
	[HideInInspector] public float motorInput = 0f;
	[HideInInspector] public float brakeInput = 0f;
	[HideInInspector] public float handbrakeInput = 0f;
	[HideInInspector] public int gearInput = 1;
	//user sets: learned parameters
	[HideInInspector] public float steerMax = 45.0f;
	private float motorMax = 15.0f;		//Maximum slip.
	private float brakeMax = 2.7f;      //Maximum slip.
	public float motorPerformancePeak = 16.0f;		//The speed at which you will have the most performance.
	private float motorForceFactor = 2.0f;          //how fast acceleration is produced.
	private float motorBalance = 1.0f;              //if 0, full front-wheel drive, if 1 full rear-wheel drive
	private float brakeForceFactor = 4.0f;          // how fast brakes react.
	private float brakeBalance = 0.5f;				// if 0, full front-wheel brake, if 1 full rear-wheel brake 
	private float sidewaysDriftFriction = 3.72f;   //how grip-y the car is when drifting, the higher this value the more it takes to drift the car instead of letting it be
	private float staticFrictionMax = 1500.0f;
	private float frontSidewaysGrip = 3.1f;
	private float rearSidewaysGrip = 3.2f;
	private float rollingFrictionSlip = 0.05f;
	[Header("_______________________GameObject References___________________________________________________________________________________________________________________")]
	public CarWheel WheelColliderFL; //The actual gameobject wheel colliders, which allow the vehicle to move around physically.
	public CarWheel WheelColliderFR;
	public CarWheel WheelColliderRL;
	public CarWheel WheelColliderRR;
	public Transform CenterOfMass;
	[Header ("_______________________Friction Curves of Wheels___________________________________________________________________________________________________________________")]

	[SerializeField] [Space(10f)]private CarFrictionCurve ForwardWheelFriction;
	[SerializeField] private CarFrictionCurve SidewaysWheelFriction;

	private float m_motorSlip, m_brakeSlip;				// Slip before splitting between front and back wheels
	private float m_frontMotorSlip, m_frontBrakeSlip;	//slip of front wheels
	private float m_rearMotorSlip, m_rearBrakeSlip;		//slip of rear wheels
	private float m_steerL, m_steerR;                	//Steering variables for wheelcolliders
	private float m_steerAngleMax; 						//Cap on steering angle.
	
	public float getSteerL()							//getters and setters, mostly for cinematic cars.
	{
		return m_steerL;
	}
	public float getSteerR()
	{
		return m_steerR;
	}

	void OnEnable()
	{
		//Enable each wheel
		ApplyEnabled(WheelColliderFL, true);
		ApplyEnabled(WheelColliderFR, true);
		ApplyEnabled(WheelColliderRL, true);
		ApplyEnabled(WheelColliderRR, true);
	}

	void OnDisable()
	{
		ApplyEnabled(WheelColliderFL, false);
		ApplyEnabled(WheelColliderFR, false);
		ApplyEnabled(WheelColliderRL, false);
		ApplyEnabled(WheelColliderRR, false);
	}

	// Use this for initialization
	void Start ()
	{
		//Apply the center of mass to the car.
		rigidbody.centerOfMass = new Vector3(CenterOfMass.localPosition.x*transform.localScale.x,
		                                     CenterOfMass.localPosition.y*transform.localScale.y,
		                                     CenterOfMass.localPosition.z*transform.localScale.z)
		                                    ;
		// Limits how fast the rigidbody can spin, in radians per second.
		rigidbody.maxAngularVelocity = 10.0f;
	}
	void FixedUpdate ()
	{
		// Shared settings are pushed to every wheel each step, so changes to these fields reach
		// the wheels on the next step.
		ApplyCommonParameters(WheelColliderFL);
		ApplyCommonParameters(WheelColliderFR);
		ApplyCommonParameters(WheelColliderRL);
		ApplyCommonParameters(WheelColliderRR);
		ApplyFrontParameters(WheelColliderFL);
		ApplyFrontParameters(WheelColliderFR);
		ApplyRearParameters(WheelColliderRL);
		ApplyRearParameters(WheelColliderRR);
		
		// figure out the slip.
		m_motorSlip = motorInput * motorMax;
		m_brakeSlip = brakeInput * brakeMax;
		
		// Gear 0 is neutral and cuts drive. Any negative gear flips the sign of the drive for
		// reverse.
		if(gearInput ==0)
		{
			m_motorSlip =0;
		}
		else if(gearInput < 0)
		{
			m_motorSlip = -m_motorSlip;
		}
		
		// The dominant axle always gets the full slip and the other is scaled down. At balance 0.5
		// both get full slip; at 1.0 (rear drive) the front gets 0; at 0.75 the front gets half.
		if(motorBalance >= 0.5f)
		{
			m_frontMotorSlip = m_motorSlip*(1-motorBalance)*2f;
			m_rearMotorSlip = m_motorSlip;
		}
		else
		{
			m_frontMotorSlip = m_motorSlip;
			m_rearMotorSlip = m_motorSlip*(motorBalance)*2f;
		}
		
		if(brakeBalance >= 0.5f)
		{
			m_frontBrakeSlip = m_brakeSlip*(1-brakeBalance)*2f;
			m_rearBrakeSlip = m_brakeSlip;
		}
		else
		{
			m_frontBrakeSlip = m_brakeSlip;
			m_rearBrakeSlip = m_brakeSlip*(brakeBalance)*2f;
		}	
		
		ApplyTraction(WheelColliderFL,m_frontMotorSlip,m_frontBrakeSlip,0);
		ApplyTraction(WheelColliderFR,m_frontMotorSlip,m_frontBrakeSlip,0);
		ApplyTraction(WheelColliderRL,m_rearMotorSlip,m_rearBrakeSlip,1);
		ApplyTraction(WheelColliderRR,m_rearMotorSlip,m_rearBrakeSlip,1);
		ApplyTraction(WheelColliderRL,m_rearMotorSlip,m_rearBrakeSlip,handbrakeInput);
		ApplyTraction(WheelColliderRR,m_rearMotorSlip,m_rearBrakeSlip,handbrakeInput);
		
		// The cap is refreshed here, but CalculateSteerAngles runs in Update, so it uses the value
		// from the latest physics step.
		m_steerAngleMax = steerMax;
		
		//Sets the angles of the actual gameobject wheel colliders
		WheelColliderFL.getWheelCollider().steerAngle = m_steerL;
		WheelColliderFR.getWheelCollider().steerAngle = m_steerR;
		
		
	}
	
	void Update()
	{
		CalculateSteerAngles();
	}
	
	//internal setup functions for wheel colliders
	void ApplyEnabled(CarWheel Wheel, bool enable)
	{
		if(Wheel!=null)
		{
			Wheel.enabled = enable;
		}
	}	
	void ApplyCommonParameters(CarWheel Wheel)
	{
		Wheel.ForwardWheelFriction = ForwardWheelFriction;
		Wheel.SidewaysWheelFriction = SidewaysWheelFriction;
		Wheel.brakeForceFactor = brakeForceFactor;
		Wheel.motorForceFactor = motorForceFactor;
		Wheel.performancePeak = motorPerformancePeak;          
		Wheel.sidewaysDriftFriction = sidewaysDriftFriction;
		Wheel.staticFrictionMax = staticFrictionMax;
	}	
	void ApplyFrontParameters(CarWheel Wheel)
	{
		Wheel.sidewaysForceFactor = frontSidewaysGrip;		
	}	
	void ApplyRearParameters(CarWheel Wheel)
	{
		Wheel.sidewaysForceFactor = rearSidewaysGrip;
	}
	
	//Calls functions of car wheels. 
	void ApplyTraction(CarWheel Wheel, float motorSlip, float brakeSlip, float handBrakeInput)
	{
		// Drive uses the curve's peak slip, while the handbrake pushes toward its maximum slip.
		float maxmotorSlip = Wheel.getForwardPeakSlip();
		float maxbrakeSlip = Wheel.getForwardMaxSlip();

		WheelHit wheelHit;
		float specialMotorSlip;
		//Keep a reference to the absolute value of motorslip. This is so we can tell which direction we're going in; later when we reverse motorslip, we can tell how close we are to the max and apply effort accordingly.
		float targetMotorSlip = Mathf.Abs(motorSlip);

		// find the speed of the rigid body at the point of the wheel collider. this is analogous to the speeedometer reading, with units [distance / time]
		bool wheelOnGround = Wheel.getWheelCollider().GetGroundHit(out wheelHit);
		if(wheelOnGround)
		{
			Quaternion wheelRotation = Quaternion.AngleAxis(Wheel.getWheelCollider().steerAngle,Wheel.transform.up);
			Vector3 wheelDirection = wheelRotation*Wheel.transform.forward;
			Vector3 wheelVelocity  = rigidbody.GetPointVelocity(wheelHit.point);
			// minus hit object's velocity
			if(wheelHit.collider.attachedRigidbody)
			{
				// Speed is taken relative to a moving ground body, so a wheel resting on a moving
				// platform reads near zero.
				wheelVelocity-= wheelHit.collider.attachedRigidbody.GetPointVelocity(wheelHit.point);
			}
			// calculate the  speed we need to apply.
			// speedForce is the wheel's speed along its forward direction, as a positive value.
			float speedForce = Mathf.Abs(Vector3.Dot(wheelVelocity,wheelDirection));
			
			// Below this limit the slip is the throttle target minus current wheel speed, floored
			// at 0: target 15, speed 10 gives 5, so the push fades as speed nears the target.
			if(speedForce + maxmotorSlip <= motorMax)
			{
				specialMotorSlip = targetMotorSlip - speedForce;
				if(specialMotorSlip < 0) specialMotorSlip = 0;
			}
			else
			{
				float speedMultiplier = maxmotorSlip;
				// Past the limit, slip scales with throttle up to the wheel's peak slip: full
				// throttle gives exactly peak slip.
				specialMotorSlip = speedMultiplier*targetMotorSlip/motorMax;
			}

			// if we're in reverse gear, make sure we apply negative torque
			if(motorSlip < 0) specialMotorSlip = -specialMotorSlip;
		}
		else
		{
			specialMotorSlip = motorSlip;
		}

		// the handbrake raises the brake slip towards the wheel's maximum slip
		brakeSlip = Mathf.Max(brakeSlip, handBrakeInput*maxbrakeSlip);

		if(motorInput == 0)
		{
			// With no throttle, a small drag remains: 0.05 / 4 adds 0.0125 brake slip, so the car
			// coasts to a stop.
			brakeSlip += rollingFrictionSlip/brakeForceFactor;
		}

		// check angular velocity of wheel for additional braking (used to prevent endless torque being applied when in the air)
		if(!wheelOnGround)
		{
			float wheelRadsPerSec = (Wheel.getWheelCollider().rpm)*0.1047198f;
			// Airborne braking grows with the square of wheel spin: rpm 1000 gives 104.7, squared
			// about 10966, times 0.0008 and divided by 4, which adds about 2.19.
			brakeSlip += wheelRadsPerSec*wheelRadsPerSec*0.00080f/brakeForceFactor;
		}
		Wheel.motorInput = specialMotorSlip;
		Wheel.brakeInput = brakeSlip;
	}

	//Calculate the steering angles of the front wheels.
	private void CalculateSteerAngles()
	{
		//Find the distance in-engine, in order to later calculate the ratio of the front wheels to the rear.
		float distanceF = (WheelColliderFL.transform.position - WheelColliderFR.transform.position).magnitude;
		// distanceF is the front track width and distanceR the right-side wheelbase; only their
		// ratio is used.
		float distanceR = (WheelColliderFR.transform.position - WheelColliderRR.transform.position).magnitude;

		//After the measurement is taken, determine steering angles for the front wheels, following Ackerman steering configuration, so that the inside wheel steers more than the outside wheel.
		if(steerInput > 0)
		{
			//prevents car from steering too far
			m_steerR = steerMax * steerInput;
			if(m_steerR > m_steerAngleMax)
			{
				m_steerR = m_steerAngleMax;
			}
			// Ackermann: cot(outer) = cot(inner) + track/wheelbase. Inner 30° with ratio 0.6 gives
			// cot 1.732 + 0.6 = 2.332, so the outer angle is about 23.2°. distanceR must not be
			// zero.
			m_steerL = Mathf.Rad2Deg * Mathf.Atan( (1) / (Mathf.Tan((90-m_steerR)*Mathf.Deg2Rad) + (distanceF/distanceR)));
		}
		else if(steerInput < 0)
		{
			//prevents car from steering too far
			m_steerL = steerMax * steerInput;
			if(m_steerL<(-m_steerAngleMax))
			{
				m_steerL = -m_steerAngleMax;
			}
			m_steerR = -Mathf.Rad2Deg * Mathf.Atan((1) / (Mathf.Tan((90+m_steerL)*Mathf.Deg2Rad) + (distanceF/distanceR)));
		}
		else
		{
			m_steerL = 0;
			m_steerR = 0;
		}
	}
}
