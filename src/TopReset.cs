/*
 * A collider that sends any car tagged AICars or Player back to its closest waypoint on contact,
 * and draws its bounds as a coloured cube when selected in the editor.
 */
using UnityEngine;

public class TopReset : MonoBehaviour 
{
	[SerializeField]
	private Color GizmoColor;

    void OnCollisionEnter(Collision obj)
    {
        if (obj.gameObject.tag == "AICars" || obj.gameObject.tag == "Player")
        {
            // Objects with either tag must carry a VehicleAI component.
            obj.gameObject.GetComponent<VehicleAI>().ResetToClosestWaypoint();
        }
    }
	void OnDrawGizmosSelected () 
	{
		Gizmos.color = GizmoColor;
		Gizmos.DrawCube(transform.position,transform.localScale);
	}
}
