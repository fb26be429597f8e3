using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class DeadTime : MonoBehaviour {
	/// <summary>
	/// Public, so Unity serializes it and shows it in the Inspector.
	/// </summary>
	public float deadTime;
	public void Awake() {
	}
	public void Main() {
	}
	public DeadTime() {
	}
}
