using System;
using UnityEngine;
using MelriRia;

/// <summary>
/// The auto-spin toggle of the vertical layout: a press raises onPress, and the GUI sets the
/// pressed look and the auto-spin particles.
/// </summary>
public class AutoSpinButton : MonoBehaviour {
	public tk2dUIItem UIButton;
	public ParticleSystem AutoSpinParticles;
	public string pressedSpriteName;
	public string releasedSpriteName;

	public Action onPress;

	void Start() {
		UIButton.OnClick += onClick;
	}

	private void onClick() {
		if (onPress != null) {
			onPress();
		}
	}

	public void setButtonPressedState(bool isPressed) {
		Tools.replaceSprite(UIButton, isPressed ? pressedSpriteName : releasedSpriteName);
	}

	public void SetParticleState(bool isOn) {
		if (isOn) {
			AutoSpinParticles.Play();
		} else {
			AutoSpinParticles.Stop();
		}
	}
}
