/*
 * On wake, even in edit mode, sets the attached tk2dCamera's orthographic pixels-per-meter to 0.92
 * when MelriRia.Tools reports an iPad, and to 1 otherwise.
 */
using UnityEngine;
using MelriRia;

[ExecuteInEditMode]
public class CameraAdjuster : MonoBehaviour {

	public bool is_iPad= false;
	float iPadPixelsPerMeter = 0.92f;

	void  Awake() {
		tk2dCamera cam = GetComponent<tk2dCamera>();
	
        if(MelriRia.Tools.IS_IPad()) {


		    Debug.Log("setup for iPad");

            cam.CameraSettings.orthographicPixelsPerMeter = iPadPixelsPerMeter;

        } else {

			cam.CameraSettings.orthographicPixelsPerMeter = 1;
            
        }

	}

	void Update () {
		
	}
	
}
