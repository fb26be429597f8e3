/*
 * Makes this object a one-time pickup: when a collider whose root has a Players component tagged
 * Player enters the trigger, GameInfo.NOSAdded receives that player and the pickup deactivates.
 */
using UnityEngine;

public class BonusActivator : MonoBehaviour 
{
    #region private members
    private GameInfo GameInfoRef;
    #endregion

    #region MonoDevelop methods
    // Use this for initialization
    void Start() 
	{
        GameInfoRef = GameObject.Find( "GameInfo" ).GetComponent< GameInfo >();
    }
    #endregion
    #region event handling methods
    void OnTriggerEnter( Collider obj ) 
	{
		var player = obj.transform.root.GetComponent<Players>( );

		// Roots without a Players component, or with another tag, are ignored and leave the pickup
		// in place.
		if ( player == null || player.tag != "Player" ) return;
		if ( player != null )
		{
			GameInfoRef.NOSAdded( player );
			gameObject.SetActive( false );
        }
        else 
		{
            // not a player? who cares.
            return;
        }
    }
    #endregion
}
