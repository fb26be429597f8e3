/*
 * Passes a layer pair and a flag straight through to Physics.IgnoreLayerCollision.
 */
using UnityEngine;

	public class D_A_PhysicsCollisionManager : Physics {	
	//Help Taken from : http://forum.unity3d.com/threads/57111-Ignoring-collision-between-layers
	
	public static void IgnoreLayerCollision(int layer1 , int layer2, bool flag){
		Physics.IgnoreLayerCollision(layer1 , layer2, flag);
	}
	
}
