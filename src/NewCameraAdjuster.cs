/*
 * Picks fit-width or fit-height scaling for a tk2dCamera by comparing its target and native
 * resolutions, both in play mode and in the editor.
 */
using UnityEngine;

[RequireComponent (typeof(tk2dCamera))]
[ExecuteInEditMode]
public class NewCameraAdjuster : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		tk2dCamera cam = GetComponent<tk2dCamera>();
		// Example: target 1280x720 on native 1024x768 gives xRatio = 1 − 1.25 = −0.25 and yRatio =
		// 1 − 0.9375 = 0.0625, so the else branch picks FitWidth.
		float xRatio = 1 - (cam.TargetResolution.x / cam.NativeResolution.x);
		float yRatio = 1 - (cam.TargetResolution.y / cam.NativeResolution.y);

		// When the target is smaller on both axes, the ratios become 1 − native/target.
		if (cam.TargetResolution.x < cam.NativeResolution.x && cam.TargetResolution.y < cam.NativeResolution.y) {
			xRatio = 1 - (cam.NativeResolution.x / cam.TargetResolution.x);
			yRatio = 1 - (cam.NativeResolution.y / cam.TargetResolution.y);
			if (xRatio < yRatio) {
				cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
			} else {
				cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
			}
		} else {
			if (xRatio < yRatio) {
				cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
			} else {
				cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
			}
		}
	}
}
