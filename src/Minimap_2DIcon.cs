using UnityEngine;

public class Minimap_2DIcon : MonoBehaviour 
{
	
	public Transform carTransform;
	
	public bool lockX = false;
	public bool lockY = false;
	public bool lockZ = false;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.position = carTransform.position;
        // Keeps the icon's own x and z tilt and turns it with the car's heading plus 180 degrees.
        transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, carTransform.rotation.eulerAngles.y + 180, transform.rotation.eulerAngles.z));
	}
	
	
}
