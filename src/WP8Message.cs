/*
 * Create builds a popup component on a new GameObject and fills in its title and message. When the
 * popup calls back, OnComplete runs, a "complete" event is dispatched and the object destroys
 * itself.
 */
using UnityEngine;
using WP8PopUps;

using System;

public class WP8Message : WP8PopupBase {

	public Action OnComplete = () => {};
	

	public static WP8Message Create(string title, string message) {
		WP8Message msg = new GameObject("WP8Message").AddComponent<WP8Message>();

		msg.title = title;
		msg.message = message;
		msg.init();

		return msg;
	}



	//--------------------------------------
	// PUBLIC METHODS
	//--------------------------------------
	
	
	public void init() {
		
	}

	
	//--------------------------------------
	// EVENTS
	//--------------------------------------

	public void onPopUpCallBack() {
		OnComplete();
		dispatch("complete");
		Destroy(this.gameObject);
	}

}
