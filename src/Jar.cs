/*
 * Reports each 2D collision to onCoinHit with the other GameObject, if a listener is set.
 */
using UnityEngine;
using System;

public class Jar : MonoBehaviour {
	
	public Action<GameObject> onCoinHit;
	
	void Update () {
		
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (this.onCoinHit != null)
		{
			this.onCoinHit(coll.gameObject);
		}
    }
}
