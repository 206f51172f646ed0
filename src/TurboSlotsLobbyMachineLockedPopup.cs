using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

public class TurboSlotsLobbyMachineLockedPopup : MonoBehaviour {
	// bring in the text for the machine name along with the level
	public tk2dTextMesh _textMesh;

	private Animator _anim;
	private bool _popInAnimCompleted = false;
	private bool _popOutAnimCompleted = false;

	public System.Action OnPopupClosed;

	// Use this for initialization
	void Awake () {
		_anim = GetComponent<Animator>();
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	


	}

	public void Show(){
		StartCoroutine (ShowPopupCoroutine ());
	}

	/// <summary>
	/// Plays the pop-out trigger first, holds it for 1.5 seconds, then pops back in. Waits for the
	/// pop-in animation event before notifying listeners, so OnPopupClosed fires only after the
	/// popup has finished leaving.
	/// </summary>
	IEnumerator ShowPopupCoroutine(){
		_popInAnimCompleted = false;
		_popOutAnimCompleted = false;

		PopOut();

		yield return new WaitForSeconds(1.5f);

		PopIn();

		// If the animation never raises PopInAnimationCompletedEvent, this loop never ends and
		// OnPopupClosed is never raised.
		while(!_popInAnimCompleted){
			yield return null;
		}

		if(OnPopupClosed != null){
			OnPopupClosed();
		}
	}

	void PopIn(){
		// send the trigger to play the 'pop in' animation
		_anim.SetTrigger("PopInTrigger");
	}

	void PopOut(){
		// send the trigger to play the 'pop out' animation
		_anim.SetTrigger("PopOutTrigger");
	}

	public void SetText(string text){
		_textMesh.text = text;
	}

	// callback events triggered by the popup animations
	public void PopInAnimationCompletedEvent(){
		_popInAnimCompleted = true;
	}

	public void PopOutAnimationCompletedEvent(){
		_popOutAnimCompleted = true;
	}

}
