/*
 * A coroutine refreshes an FPS string, or "Pause" when time scale isn't 1, and Update shows it.
 */
using System.Collections;
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	string _updateString = string.Empty;
	float fps;
	
	public tk2dTextMesh textMesh;
	
	IEnumerator Start()
	{
		while (true)
		{
			if(Time.timeScale == 1) {
				yield return new WaitForSeconds(.1F);
				
				// This is one frame's delta, not an average.
				fps = 1 / Time.deltaTime;
				_updateString = "FPS: " + Mathf.Round(fps);
			}
			else {
				_updateString = "Pause";
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	void Update()
	{
	  textMesh.text = _updateString;
	}
}
