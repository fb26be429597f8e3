using UnityEngine;

public class CollisionDetect : MonoBehaviour 
{
	public Transform Target;

	private Vector3 tempPos = Vector3.zero;
	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {


		// Same wall test as the chase camera: geometry on the Raycast layer between Target and
		// this object snaps it to the hit.
		LayerMask mask = 1 << LayerMask.NameToLayer("Raycast");
		Vector3 direction = (transform.position - Target.position).normalized;
		float magnitude = Vector3.Magnitude(transform.position - Target.position);
				
		RaycastHit hit;
		//Set Distance based on the collision detection. 
		if (Physics.Raycast (Target.position, direction, out hit, magnitude, mask)){
			
			tempPos = hit.point;
			tempPos.y = transform.position.y;
			transform.position = tempPos;
		}
	}
}
