/*
 * Lazily created singleton that stacks screens at stepped z depths and blocks input with a blank
 * screen while a Chartboost pause is reported.
 */
using System.Collections;
using UnityEngine;
using ChartboostSDK;

namespace MelriRia
{
	public class ScreenManager
	{
		private static ScreenManager _sharedManager;

		private Screen _blankScreen;

		private readonly float SCREEN_START_Z = -10f;
		private readonly float SCREEN_OFFSET_Z = -10f;

		private Stack _screenStack = new Stack ();

		private ScreenManager ()
		{
			Chartboost.onPause += this.HandleonPause;
		}

		~ScreenManager ()
		{
			Chartboost.onPause -= this.HandleonPause;
		}

		public static ScreenManager sharedManager ()
		{
			if (_sharedManager == null) {
				_sharedManager = new ScreenManager ();
			}

			return _sharedManager;
		}

		public void pushScreen (Screen screen)
		{
			_screenStack.Push (screen);

			// Depth grows with stack size: the first pushed screen sits at -10 + -10*1 = -20, the
			// second at -30.
			float offset = SCREEN_START_Z + (SCREEN_OFFSET_Z * _screenStack.Count);

			screen.transform.localPosition = new Vector3 (screen.transform.localPosition.x, screen.transform.localPosition.y, offset);

			// When the screen closes, onScreenClosed pops one entry off the stack.
			screen.onClose += this.onScreenClosed;
		}

		public void blockInput ()
		{
			// Only one blank screen exists at a time; repeated calls while blocked do nothing.
			if (this._blankScreen == null) {
				var blankScreenRef = (GameObject)Resources.Load ("Prefabs/BlankScreen");
				var blankScreenObject = (GameObject)MonoBehaviour.Instantiate (blankScreenRef);
				this._blankScreen = blankScreenObject.GetComponent<Screen> ();
			}
		}

		public void enableInput ()
		{
			if (this._blankScreen != null) {
				this._blankScreen.Close ();
				// Cleared so the next blockInput creates a fresh blank screen.
				this._blankScreen = null;
			}
		}

		private void onScreenClosed ()
		{
			_screenStack.Pop ();
		}

		private void HandleonPause (bool paused)
		{
			Debug.Log ("got chartboost pause:" + paused);
			if (paused) {
				this.blockInput ();
			} else {
				this.enableInput ();
			}
		}
	}
}
