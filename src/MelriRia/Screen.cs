/*
 * Animates a screen's entry and exit and reports them through events. Start may fade the fade
 * layer in, slide objectToAnimate in from an offset or scale it up, and then registers the screen
 * with ScreenManager. Close runs only once. It fades the layer out, and either after a slide-out
 * or at once it calls the caller's action, then the onClose subscribers, and then destroys the
 * object. onFinishSlideOut is raised last, and only on the slide path.
 */
using UnityEngine;
using System;

namespace MelriRia {
	[RequireComponent(typeof(BoxCollider))]
	public class Screen : MonoBehaviour {

		public delegate void CloseDelegate();
		public delegate void FinishSlideIn();
		public delegate void FinishSlideOut();

		private CloseDelegate _onClose;
		public event CloseDelegate onClose {
			add {
				lock(this) {
					_onClose += value;
				}
			}
			remove {
				lock(this) {
					_onClose -= value;
				}
			}
		}

		private FinishSlideIn _onFinishSlideIn;
		public event FinishSlideIn onFinishSlideIn {
			add {
				lock(this) {
					_onFinishSlideIn += value;
				}
			}
			remove {
				lock(this) {
					_onFinishSlideIn -= value;
				}
			}
		}

		private FinishSlideOut _onFinishSlideOut;
		public event FinishSlideOut onFinishSlideOut {
			add {
				lock(this) {
					_onFinishSlideOut += value;
				}
			}
			remove {
				lock(this) {
					_onFinishSlideOut -= value;
				}
			}
		}

		public bool slidesIn = false;
		public Vector3 slideInMovement;
		public bool slidesOut = false;
		public Vector3 slideOutMovement;
		public GoEaseType slideOutEase;
		public bool scalesIn = false;
		public SpriteRenderer fadeLayer;
		public GameObject objectToAnimate;

		private bool closed = false;

		// Use this for initialization
		public void Start () {
			if (objectToAnimate == null) {
				// Defaults to the screen's own object so every tween below has a target.
				objectToAnimate = gameObject;
			}

			if (fadeLayer != null) {
				// Alpha is forced to zero so the following fade always rises from transparent.
				fadeLayer.color = new Color(fadeLayer.color.r, fadeLayer.color.g, fadeLayer.color.b, 0f);
				Fade (fadeLayer, 0.5f, 0.49803922f, () => {
					// do nothing
				});
			}

			if (slidesIn) {
				// Moved back by the slide vector first, so the relative tween ends where the
				// object was placed; placed at (0,0,0) with movement (0,10,0), it starts at
				// (0,-10,0) and ends at the origin.
				objectToAnimate.transform.position += -slideInMovement;
				
				var config = new GoTweenConfig();
				var posTween = new PositionTweenProperty(slideInMovement, true, true);
				config.addTweenProperty(posTween);
				config.setEaseType(GoEaseType.ExpoOut);
				var tween = new GoTween(objectToAnimate.transform, 0.5f, config, finishTween => {
					if (_onFinishSlideIn != null) {
						_onFinishSlideIn();
					}
				});
				Go.addTween(tween);
			}

			if (scalesIn) {
				var config = new GoTweenConfig();
				// Non-relative, so the current scale is captured as the end value before the scale
				// is shrunk to 0.2 below, and the object grows back to its placed size.
				var scaleTween = new ScaleTweenProperty(objectToAnimate.transform.localScale, false);
				config.addTweenProperty(scaleTween);
				config.setEaseType(GoEaseType.ExpoIn);
				var tween = new GoTween(objectToAnimate.transform, 0.5f, config, finishTween => {
				});
				Go.addTween(tween);
				objectToAnimate.transform.localScale = new Vector3(0.2f, 0.2f, 0f);
			}

			ScreenManager.sharedManager().pushScreen(this);
		}

		public void Close(Action onAnimationComplete) {
			// Repeated Close calls return here, so the exit animation, callbacks and Destroy
			// happen once.
			if (closed) {
				return;
			}

			closed = true;

			if (fadeLayer != null) {
				Fade (fadeLayer, 0.5f, 0f, () => {
					// do nothing
				});
			}

			if (slidesOut) {
				var config = new GoTweenConfig();
				var posTween = new PositionTweenProperty(slideOutMovement, true, true);
				config.addTweenProperty(posTween);
				config.setEaseType(slideOutEase);
				var tween = new GoTween(objectToAnimate.transform, 0.5f, config, finishTween => {
					// Order is caller action, then onClose subscribers, then Destroy, then
					// onFinishSlideOut.
					onAnimationComplete();
					_onClose();
					UnityEngine.Object.Destroy(gameObject);
					if (_onFinishSlideOut != null) {
						_onFinishSlideOut();
					}
				});
				Go.addTween(tween);

			} else {
				onAnimationComplete();
				_onClose();
				UnityEngine.Object.Destroy(gameObject);
			}
		}

		private void Fade(SpriteRenderer target, float duration, float newAlpha, Action onCompletion) {
			var config = new GoTweenConfig();
			config.setEaseType(GoEaseType.SineIn);
			var colorTween = new ColorTweenProperty("color", new Color(target.color.r, target.color.g, target.color.b, newAlpha), false);
			config.addTweenProperty(colorTween);
			var tween = new GoTween(target, duration, config, finishTween => {
				onCompletion();
			});
			Go.addTween(tween);
		}

		private static Action _defaultCloseAction;

		public void Close() {
			// One shared no-op action is created on first use and reused by every Screen.
			if (_defaultCloseAction == null) {
				_defaultCloseAction = () => {
					// do nothing
				};
			}
			Close(_defaultCloseAction);
		}
	}
}
