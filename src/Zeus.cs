/*
 * Shows the Zeus sprite with the lightning sprites hidden, and on request flashes the three
 * lightnings one after another.
 */
using UnityEngine;
using System.Collections;

public class Zeus : MonoBehaviour {
	public tk2dSprite lightning1;
	public tk2dSprite lightning2;
	public tk2dSprite lightning3;
	public tk2dSprite zeusSprite;

	// Use this for initialization
	void Start () {
		lightning1.renderer.enabled = false;
		lightning2.renderer.enabled = false;
		lightning3.renderer.enabled = false;
		zeusSprite.renderer.enabled = true;
	}
		
	public void StrikeWithLightnings(float withPeriodBetween) {
		// Started by name, so the coroutine can also be stopped by name with StopCoroutine.
		StartCoroutine("strikeWithLightnings", withPeriodBetween);
	}
	
	/// <summary>
	/// Each bolt shows for 0.1 seconds with withPeriodBetween between bolts, so a period of 0.2
	/// gives 0.1 + 0.2 + 0.1 + 0.2 + 0.1 = 0.7 seconds in all.
	/// </summary>
	IEnumerator strikeWithLightnings(float withPeriodBetween) {
		lightning1.renderer.enabled = true;
		yield return new WaitForSeconds(0.10f);
		lightning1.renderer.enabled = false;
		yield return new WaitForSeconds(withPeriodBetween);
		lightning2.renderer.enabled = true;
		yield return new WaitForSeconds(0.10f);
		lightning2.renderer.enabled = false;
		yield return new WaitForSeconds(withPeriodBetween);
		lightning3.renderer.enabled = true;
		yield return new WaitForSeconds(0.10f);
		lightning3.renderer.enabled = false;
	}
}
