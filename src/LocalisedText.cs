/*
 * Keeps a tk2d text mesh translated: the mesh's starting text becomes the lookup key, and it is
 * retranslated on language changes and on SetText.
 */
using System;
using SmartLocalization;
using UnityEngine;

public class LocalisedText : MonoBehaviour
{
	public tk2dTextMesh localisedMesh;
	
	private string _englishText;
	private ScaledText _myScaler;
	
	void Start()
	{
		_englishText = localisedMesh.text;
		TranslateText();
		_myScaler = this.GetComponent<ScaledText>();
	}
	
	void OnEnable()
	{
		ResourceManager.sharedManager.onLanguageChange += HandleOnChangeLanguage;
	}
	
	void HandleOnChangeLanguage (object sender, System.EventArgs e)
	{
		TranslateText();
	}
	
	void OnDisable()
	{
		// OnEnable subscribes again, so a disabled and re-enabled object still follows language
		// changes.
		ResourceManager.sharedManager.onLanguageChange -= HandleOnChangeLanguage;
	}

	public void SetText(string newEnglishText)
	{
		_englishText = newEnglishText;
		TranslateText();
		// _myScaler is fetched in Start, so a SetText call made before Start skips rescaling.
		if(_myScaler) {
			_myScaler.ScaleText();
		}
	}

	void TranslateText ()
	{
		var newText = SmartLocalization.LanguageManager.Instance.GetTextValue (_englishText);
		// When there is no translation, the key text itself is shown.
		if (string.IsNullOrEmpty (newText)) {
			localisedMesh.text = _englishText;
		} else {
			localisedMesh.text = newText;
		}
	}
	
}
