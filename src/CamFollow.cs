using UnityEngine;

/// <summary>
/// Chase camera: trails the target at a set distance, eases height and yaw, and pulls in when a
/// wall blocks the view.
/// </summary>
public class CamFollow : MonoBehaviour 
{
	public Transform target;			//Target that we are following.
	private float wantedRotationAngle;	//Rotation angle of the car we are targeting. Rotation of the camera as we follow behind the car.
	public float distance = 10.0f;		//Distance of the camera from the car.
	public float height = 5.0f;			//Height of the camera.
	public float targetHeightRatio = 0.5f; //Distance ratio from the target.

	public float heightDamping = 2.0f;	//Height that we want to dynamically propagate. The newly changed height value.
	public float rotationDamping = 3.0f;//The rotation angle we want to dynamically propagate as we rotate around the car or curves.
	public bool followVelocity = true;	//Velocity changing variable.
	private Vector3 lastPos = Vector3.zero;
	private Vector3 currentVelocity = Vector3.zero;
	public float velocityDamping = 5.0f; //Velocity Damping value.
	[HideInInspector]
	public	bool reset = true;	//Resetting Values.
	private Vector3 tempPos = Vector3.zero;
	// Use this for initialization
	void Start () 
	{
		SetPosition();
	}

	void SetPosition()
	{
		if(!target)return;	//Not Found? You got to STFU! :b:

		// Seeds the velocity history from the target so the first frame's delta does not swing the
		// camera.
		if(reset){
			lastPos = target.position;
			wantedRotationAngle = target.eulerAngles.y;
			currentVelocity = target.forward *2f;
			reset = false;
		}
		
		//Effecting Camera Movement change ... when the car is turning / moving. This needs to be dynamically changed.
		Vector3 delta2Pos = (target.position - lastPos)/Time.deltaTime;
		// Only horizontal motion sets the heading, so climbs and drops do not turn the yaw.
		delta2Pos.y = 0;
		
		// Below 1 unit per second the old heading is kept, because a nearly stopped car gives an
		// unstable direction.
		if(delta2Pos.magnitude > 1){
			// With damping 5 at 60 fps the velocity moves about 8% toward the new value each
			// frame.
			currentVelocity = Vector3.Lerp (currentVelocity, delta2Pos, velocityDamping*Time.deltaTime);
			// Atan2(x, z) gives a yaw where 0 faces +Z, matching Unity's Euler Y.
			wantedRotationAngle = Mathf.Atan2(currentVelocity.x, currentVelocity.z)*Mathf.Rad2Deg;
		}	
		
		//Last Position. This can be used to calculate the local delta2Pos in the above if condition.
		lastPos = target.position;
		
		//Not Changing the value in case of followVelocity.
		if(!followVelocity){
			wantedRotationAngle = target.transform.eulerAngles.y;
		}
		
		//Height Determination of the Camera.
		float wantedHeight = target.position.y + height;

		//Rotation of the camera.
		float currentRotationAngle = transform.eulerAngles.y;
		
		//Having a wonderful height of the camera.
		float currentHeight = transform.position.y;
		
		//Get rotation based on the angle.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);
		//Setting the height value calculated.
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping*Time.deltaTime);
		
		//Setting the rotation using a quaternion.
		
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		
		//Setting the positions of the camera values.
		transform.position = target.position;
		// Places the camera behind the car along the smoothed yaw; the height is replaced next.
		transform.position -= currentRotation * Vector3.forward * distance;
		
		//Gluing the camera to the car. Change in height only. Meaning : Terrain, slipping over, roller coaster, skydiving, falling, et cetera.
		Vector3 temp = transform.position;
		temp.y = currentHeight;
		transform.position = temp;
		
		//Check if there's a collision. If any, space it away from the car.
		CheckForCollision();

		//Looking at the car's center of mass in world space.
		Vector3 center_mass = Vector3.Scale(target.rigidbody.centerOfMass, new Vector3(1.0f/target.transform.localScale.x, 1.0f/target.transform.localScale.y, 1.0f/target.transform.localScale.z));
		// Dividing by local scale first cancels the scale TransformPoint applies. The target must
		// have a rigidbody or this throws.
		center_mass = target.transform.TransformPoint(center_mass);

		// Aims above the mass centre by height times ratio: 5 x 0.5 = 2.5 units.
		transform.LookAt(center_mass + Vector3.up * height * targetHeightRatio);
	}
	

	// Update is called once per frame
	void Update () 
	{
		// Damping multiplied by Time.deltaTime keeps smoothing rates per second rather than per
		// frame.
		SetPosition();
	}

	void CheckForCollision()
	{
		//This is a raycast whenever there can be a collision / obstuck because of a wall.
		LayerMask mask = 1 << LayerMask.NameToLayer("Raycast");
		//direction of the wall. and chck it's magnitude. This helps in dynamic distance measurement.
		Vector3 direction = (transform.position - target.position).normalized;
		// Ray length equals the current camera distance, so only obstacles between car and camera
		// count.
		float magnitude = Vector3.Magnitude(transform.position - target.position);


		RaycastHit hit;
		//Set Distance based on the collision detection. 
		if (Physics.Raycast (target.position, direction, out hit, magnitude, mask))
		{     
			tempPos = hit.point;
			// Keeps the camera's height so only its horizontal position snaps to the hit.
			tempPos.y = transform.position.y;
			transform.position = tempPos;

		} else if (Physics.Raycast (transform.position, transform.right, out hit, 1f, mask) || Physics.Raycast (transform.position, -transform.right, out hit, 1f, mask))	{
            // redcue the FOV of the camera
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView,25,.2f);
        }
        else
        {
            // bring back the original value
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, 51, .05f);
        }
    }
}
