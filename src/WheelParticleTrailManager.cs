/*
 * Switches the wheel particle trails by the tag of whatever this object collides with. Road turns
 * them all off, Dirt shows only the dust objects and Grass shows only the grass objects. Any other
 * tag leaves the current state as it is. Start clears everything, so no trail shows before the
 * first contact.
 */
using UnityEngine;
using System.Collections.Generic;

public class WheelParticleTrailManager : MonoBehaviour {

	[SerializeField]
	private	List<GameObject> GrassParticleEffectObjs = new List<GameObject>();

	[SerializeField]
	[Space(20)]
	private	List<GameObject> DustParticleEffectObjs = new List<GameObject>();

	private string hitObjName= "none";
	// Use this for initialization
	void Start () {
		DisableAllEffectObjs();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision other){
		ToggleParticleEffect(other.collider.tag);	
	}

	void ToggleParticleEffect(string ColliderTag){
		switch(ColliderTag){
			case "Road":	DisableAllEffectObjs();
							break;
			case "Dirt":	DustParticleTrailEffect();
							break;
			case "Grass":	GrassParticleTrailEffect();
							break;
			
		}
	}

	void DustParticleTrailEffect(){
		// Clearing first means dust and grass never show together after the car moves from one
		// surface to the other.
		DisableAllEffectObjs();
		
		foreach(GameObject obj in DustParticleEffectObjs){
			if(!obj.activeSelf)
				obj.gameObject.SetActive(true);		
							
		}

	}
	
	void GrassParticleTrailEffect(){		
		DisableAllEffectObjs();
		
		foreach(GameObject obj in GrassParticleEffectObjs){
			if(!obj.activeSelf)
				obj.gameObject.SetActive(true);		
			
		}
		
	}

	/// <summary>
	/// The activeSelf checks mean only objects whose state actually changes get SetActive calls.
	/// </summary>
	void DisableAllEffectObjs(){

		foreach(GameObject obj in DustParticleEffectObjs){
			if(obj.activeSelf)
				obj.SetActive(false);
			
		}
		foreach(GameObject obj in GrassParticleEffectObjs){
			if(obj.activeSelf)
				obj.SetActive(false);			
			
		}

	}
}
