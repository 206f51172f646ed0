/*
 * Reports at most one collision to onCoinHit, and only after more than 30 Update frames have
 * passed; collisions arriving before a listener is set are not counted.
 */
using UnityEngine;
using System;

public class LionCoin : MonoBehaviour
{
	private bool _hitFlag = false;
	private bool _enableHit = false;
	private float _frameCounter = 0;
	
	public Action<GameObject> onCoinHit;
	
	
	void Update()
	{
		_frameCounter++;
		if (_frameCounter > 30f)
		{
			_enableHit = true;
		}
	}
	
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (this.onCoinHit != null)
		{
			if ((!_hitFlag) && (_enableHit))
			{
				_hitFlag = true;
				this.onCoinHit(coll.gameObject);
			}
		}
    }
}
