/*
 * LoadTexture stores the URL and starts a coroutine that waits for the WWW download, then
 * dispatches "loaded" with the texture.
 */
using UnityEngine;
using System.Collections;

public class WPN_TextureLoader : UnionAssets.FLE.EventDispatcher {

	private string _url;

	public static WPN_TextureLoader Create() {
		return new GameObject("WPN_TextureLoader").AddComponent<WPN_TextureLoader>();
	}

	public void LoadTexture(string url) {
		_url = url;
		StartCoroutine(LoadCoroutin());
	}

	IEnumerator LoadCoroutin()  {
	 
		WWW www = new WWW(_url);
		yield return www;
	 
		dispatch("loaded", www.texture);
	}

}
