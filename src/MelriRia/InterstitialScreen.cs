/*
 * Shows a full-screen ad image with open and close buttons on the required Screen component.
 * loadInterstitial must run before the open button is pressed, because the press reads the stored
 * ad data's URL. Opening the URL also closes the screen, and closing shuts the Screen first and
 * then invokes OnClose if it is set.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class InterstitialScreen : MonoBehaviour {

		public tk2dUIItem closeButton;
		public tk2dUIItem openAdButton;
		public Action OnClose;

		Screen _screen;
		public GameObject backgroundSprite;
		InterstitialData _interstitialData;

		// Use this for initialization
		void Start () {
			_screen = GetComponent<Screen>();

			//Button Listeners
			openAdButton.OnClick += onAdPressed;
			closeButton.OnClick += onClose; 
		}

		/// <summary>
		/// Loads the interstitial.
		/// </summary>
		/// <param name="texture">Texture.</param>
		/// <param name="interstitialData">Interstitial data.</param>
		public void loadInterstitial(Texture2D texture,InterstitialData interstitialData)
		{
			SpriteRenderer sr = backgroundSprite.GetComponent<SpriteRenderer>();
			sr.sprite = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f), 1);
			_interstitialData = interstitialData;
		}

		void onAdPressed()
		{
			Application.OpenURL(_interstitialData.AdURL);

            onClose();
        }

        void onClose()
        {
            _screen.Close();
            if(OnClose != null) OnClose();
        }
    }
}
