/*
 * Popup announcing a bonus win. Create instantiates the prefab and records the resource tag. Start
 * stops the spin sound and plays the bonus-win sound loaded with that tag. The close button closes
 * the Screen, then raises onClosePressed and restarts the spin sound.
 */
using UnityEngine;

using System;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class WinBonusScreen : MonoBehaviour {
	
		// Editor.

		public tk2dUIItem m_CloseButton;
		public tk2dTextMesh m_TextBonusWin;
		
		public delegate void closePressed();
		public event closePressed onClosePressed;
		
		Screen screen;

		string resourceRequestTag;

		public static WinBonusScreen Create(string resourceRequestTag, GameObject parent) {
			var bonusWinPrefab 	= ResourceManager.sharedManager.LoadPrefab ("WinBonusScreen", resourceRequestTag);
			
			GameObject bonusWinObject = (GameObject) GameObject.Instantiate (bonusWinPrefab);
			
			WinBonusScreen component = bonusWinObject.GetComponent<WinBonusScreen> ();
			// Runs before Start, so the tag is ready for the sound load.
			component.Construct (resourceRequestTag);
			bonusWinObject.transform.parent = parent.transform;
			
			return component;
		}

		void Construct(string resourceRequestTag) {
			this.resourceRequestTag = resourceRequestTag;
		}
		
		// Use this for initialization
		void Start () {
			screen = GetComponent<Screen> ();
			m_CloseButton.OnClick += new System.Action( onClose );

			// stop spin sound - if we have win 
			SoundManager.sharedManager ().stopSpinSound ();
		
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("bonuswin_sound", resourceRequestTag));
		}
		
		public long BonusWin { 
			get {
				// Reads the amount back by parsing the displayed text, so the result depends on
				// the format that getNumericFormatString wrote.
				return long.Parse(m_TextBonusWin.text);
			} 
			set {
				m_TextBonusWin.text = Tools.getNumericFormatString (value);
				Debug.Log(String.Format("updating bonus win : {0}", value));
			} 
		}
		
		void onClose() {		
			screen.Close( () => {
				// Subscribers are notified only after the close finishes, and before the spin
				// sound restarts.
				onClosePressed();
				
				// start spin sound again
				SoundManager.sharedManager().playSpinSound();

			} );
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
