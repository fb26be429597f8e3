/*
 * Reports checkpoint hits to GameInfo. When a collider whose parent is tagged Player or AICars
 * enters, CheckpointReached receives this checkpoint's type, its number and that car. For the
 * Player, every assigned sound object is also played. Start checks the numbering, so number 0
 * belongs only to the starting point.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour 
{
	#region private members
	private GameInfo m_Game;
    #endregion

    #region public members
    public int m_iCheckpointNo;
    public ECheckpointType m_eCheckpointType;

	public GameObject[] _AudioSource;
    #endregion

    #region MonoDevelop methods
    // Use this for initialization
    void Start() 
	{
        m_Game = GameObject.Find( "GameInfo" ).GetComponent<GameInfo>();
        // A misnumbered checkpoint throws during Start, so the mistake shows up as soon as the
        // scene loads.
        if ( m_eCheckpointType == ECheckpointType.StartingPoint && m_iCheckpointNo != 0 ) 
		{
            throw new UnityException( "Starting Checkpoint has to be 0" );
        }
		if ( m_eCheckpointType != ECheckpointType.StartingPoint && m_iCheckpointNo == 0 ) 
		{
            throw new UnityException( "Only Starting Checkpoint can be 0" );
        }
    }
	
	// Update is called once per frame
	void Update () 
	{
	
	}
    #endregion
    #region event handling methods
    void OnTriggerEnter( Collider other ) 
	{
        if ( m_Game == null ) return;
		// Hits are ignored once the global lap total is above 3.
		if(Globals.m_iTotalLaps > 3 )
		{
			return;
		}
        //check if the player touched the checkpoint
		if ( other.transform.parent == null ) return;
		// The car is the parent of the collider that entered, not the collider's own object.
		GameObject player = other.gameObject.transform.parent.gameObject;
		if ( player.tag == "Player" || player.tag == "AICars" ) 
		{
            m_Game.CheckpointReached( m_eCheckpointType, m_iCheckpointNo, player );
			if(player.tag == "Player")
			{
				for(int i = 0; i < _AudioSource.Length; i++)
				{
					if(_AudioSource[i])
					{
						_AudioSource[i].audio.Play();
					}
					else 
						Debug.LogError("Found");
				}
					
			}
        }   
    }
    #endregion
}
