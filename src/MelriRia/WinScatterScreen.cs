/*
 * Popup announcing free spins from a scatter win. Create instantiates the prefab and stores the
 * resource tag and sound flag. Start stops the spin sound and plays the scatter-win sound loaded
 * with the tag. FreeSpins stores its value as the text of a label. Closing raises onClosePressed
 * and restarts the spin sound once the Screen has closed.
 */
using UnityEngine;

using System;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class WinScatterScreen : MonoBehaviour {
	
		// Editor.

		public tk2dUIItem m_CloseButton;
		public tk2dTextMesh m_TextFreeSpins;
		
		public delegate void closePressed();
		public event closePressed onClosePressed;
		
		Screen screen;
		bool hasScatterSound = false;

		string resourceRequestTag;

		public static WinScatterScreen Create(string resourceRequestTag, GameObject parent, bool hasScatterSound) {
			var freeSpinsPrefab = ResourceManager.sharedManager.LoadPrefab ("WinScatterScreen", resourceRequestTag);
			
			GameObject scatterWinObject = (GameObject) GameObject.Instantiate (freeSpinsPrefab);
			
			WinScatterScreen component = scatterWinObject.GetComponent<WinScatterScreen> ();
			// Runs before Start, so the tag is set when Start loads the sound.
			component.Construct (resourceRequestTag, hasScatterSound);
			scatterWinObject.transform.parent = parent.transform;
			
			return component;
		}

		void Construct(string resourceRequestTag, bool hasScatterSound) {
			this.resourceRequestTag = resourceRequestTag;
			this.hasScatterSound = hasScatterSound;
		}
		
		// Use this for initialization
		void Start () {
			screen = GetComponent<Screen> ();
			m_CloseButton.OnClick += new System.Action( onClose );

			// stop spin sound - if we have win 
			SoundManager.sharedManager ().stopSpinSound ();
		

			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("scatterwin_sound", resourceRequestTag));
		}
		
		public int FreeSpins { 
			get {
				// The setter writes plain ToString output, so int.Parse reads the same number
				// back.
				return int.Parse(m_TextFreeSpins.text);
			} 
			set {
				m_TextFreeSpins.text = value.ToString();
			} 
		}

		void onClose() {		
			screen.Close( () => {
				// Order on close: the Screen finishes closing, then subscribers are notified, then
				// the spin sound restarts.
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
