using UnityEngine;
using MelriRia;

public class TurboSlotsLobbyPersistentData : MonoBehaviour {

	public float _lastScrollAreaPosition;

	// Use this for initialization
	void Start () {
		// Resets to the top on every Start, so a stored position only lasts while this object
		// lives.
		_lastScrollAreaPosition = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
