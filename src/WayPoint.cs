/*
 * Holds per-point brake, road-width and arrival settings for other code to read, and, when
 * drawGizmo is set, draws the point in the editor.
 */
using UnityEngine;
public class WayPoint : MonoBehaviour
{
    public bool drawGizmo;
    public int softBrake;
    public int hardBrake;
    public float roadWidth = 4.0f;
    public float ArrivalSqSpeed = 400f;
    public float ArrivalSqDistToApplyBrake = 600f;
	private void OnDrawGizmos() 
	{
        if (drawGizmo)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawCube(transform.position, transform.localScale);
            
            // The line is centred on the point along its right axis, so its full length equals
            // roadWidth.
            Gizmos.DrawLine(transform.position + (transform.right * roadWidth / 2),
                               transform.position - (transform.right * roadWidth / 2));
        }
    }
}
