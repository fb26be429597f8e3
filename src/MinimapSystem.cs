/*
 * At scene start, hides the AI minimap objects in single-player and shows them in every other
 * mode; the main player object is shown in both cases.
 */
using UnityEngine;

public class MinimapSystem : MonoBehaviour 
{
	public GameObject _MainPlayer;
	public GameObject[] _AI;
	
	// Use this for initialization
	void Start () 
	{
		switch (Globals.eGameMode)
		{
			
			case EGameMode.Singleplayer:				
				for (int j = 0 ; j < _AI.Length ; j++)
				{
					_AI[j].SetActive(false);
				}
			
				_MainPlayer.SetActive(true);
				break;
				
			default:
				for (int i = 0 ; i < _AI.Length ; i++)
				{
					_AI[i].SetActive(true);
				}
			
				_MainPlayer.SetActive(true);
				
				break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	

}
