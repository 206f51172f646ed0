/*
 * Creates a screen from a named prefab on demand. Launch loads and instantiates it and lets
 * setupAction configure its Screen. It then forwards the screen's onClose to the caller's
 * callback.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class ScreenLauncher  {
		public bool wasLaunched {get; private set;}
		private string prefabName;
		private string resourceRequestTag;
		private Action<Screen> setupAction;
		
		
		public ScreenLauncher (string prefabName, string resourceRequestTag, Action<Screen> setupAction) {
			this.wasLaunched = false;
			this.prefabName = prefabName;
			this.resourceRequestTag = resourceRequestTag;
			this.setupAction = setupAction;
		}
		public void Launch(Action onClose){  
			// Set before loading, so it stays true even if loading throws.
			this.wasLaunched = true;
			GameObject resourcePrefab = ResourceManager.sharedManager.LoadPrefab (prefabName, resourceRequestTag);
			GameObject screenObject = (GameObject) UnityEngine.Object.Instantiate(resourcePrefab);
			Screen screen = screenObject.GetComponent<Screen>();
			setupAction(screen);
			screen.onClose += () => {
				onClose();
			};
		}
	}
}
