/*
 * Event-dispatching base class that holds the title and message text used by popups.
 */
using UnityEngine;

public class WP8PopupBase : UnionAssets.FLE.EventDispatcher {
	public string title;
	public string message;
}
