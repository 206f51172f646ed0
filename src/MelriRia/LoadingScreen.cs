/*
 * Shows a loading indicator that spins the loading bar sprite and shows a text label until a
 * timeout. Start finds the sibling Screen, starts a looping rotation tween and applies the label
 * text. When the tween's last loop ends, timeout subscribers are invoked and the screen is closed.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class LoadingScreen : MonoBehaviour {
		private Screen screen;
		public GameObject loadingBarSprite;
		public tk2dTextMesh loadingLabel;
		public static readonly float DEFAULT_TIMEOUT = 60;
		public static readonly string DEFAULT_LOADING_TEXT = "Loading...";
		
		public float timeout = DEFAULT_TIMEOUT;
		
		private string _loadingText = DEFAULT_LOADING_TEXT;
		public string LoadingText 
		{
			get {return _loadingText;}
			// Each set writes straight to loadingLabel, so loadingLabel must be assigned first;
			// Start re-applies the stored value so the default text appears.
			set {_loadingText = value; loadingLabel.text = _loadingText;}
		}
		
		
		public delegate void onTimeoutDelegate();
		private onTimeoutDelegate _onTimeout;
		public event onTimeoutDelegate onTimeout 
		{
			add 
			{
   	      		_onTimeout += value;
   			}
    		remove 
			{
       			_onTimeout -= value;
    		}
		}
		
		// Use this for initialization
		void Start () 
		{
			screen = GetComponent<Screen>();
			startRotating();
			LoadingText = _loadingText;
		}
		
		
		void startRotating() 
		{
			float rotationTweenDuration = 1.5f;
			// The cast truncates: the default 60 gives 40 turns of 1.5 seconds, but a timeout of
			// 10 gives 6 turns, so the timeout fires after 9 seconds.
			int iterations = (int)(timeout / rotationTweenDuration);
			
			GoTweenConfig tweenConfig = new GoTweenConfig();
			RotationTweenProperty rotProp = new RotationTweenProperty(new Vector3(0,0, 360), true, true);
			tweenConfig.loopType = GoLoopType.RestartFromBeginning;
			tweenConfig.setIterations(iterations);
			tweenConfig.addTweenProperty(rotProp);
			
			// The tween's completion callback is what signals the timeout.
			var tweener = new GoTween(
					loadingBarSprite.transform,
					rotationTweenDuration,
					tweenConfig,
					delegate(AbstractGoTween tween){ onTimeoutReached();}
					);
					
			Go.addTween(tweener);		
		}
		
		void onTimeoutReached()
		{
			 if (_onTimeout != null)
				 _onTimeout();
			 // Subscribers run before the screen closes.
			 stopLoading();
		}
		
		public void stopLoading()
		{
			screen.Close();
		}
	}
}
