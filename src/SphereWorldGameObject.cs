/*
 * Pulls a 2D rigidbody toward another object every physics step and can turn it to face that
 * object.
 */
using System;
using UnityEngine;

public class SphereWorldGameObject: MonoBehaviour
{
	public GameObject ObjectCenterOfGravity;
	public Rigidbody2D ObjectBody;

	public float GravityMultiplier = 1f;
	public bool LookAtCenterOfGravity = false;

	private Vector2 _centerOfGravityPosition;
	private Vector2 _currentObjectPosition;
	private float gravity = 9.8f;

	private void Start ()
	{
		// Missing references are only logged; the component is not disabled.
		if (ObjectCenterOfGravity == null) {
			Debug.LogError ("Object center of gravity is null. ");	
		}
		if (ObjectBody == null) {
			Debug.LogError ("Object body is null. ");
		}
	}

	public void FixedUpdate ()
	{
		this._centerOfGravityPosition = new Vector2 (ObjectCenterOfGravity.transform.position.x, ObjectCenterOfGravity.transform.position.y);
		this._currentObjectPosition = new Vector2 (transform.position.x, transform.position.y);
		// Each step adds 9.8 x mass x multiplier along the unit direction; mass 2 and multiplier 1
		// add 19.6 toward the centre.
		ObjectBody.velocity += gravity * (this._centerOfGravityPosition - this._currentObjectPosition).normalized * ObjectBody.mass * GravityMultiplier;
		
		if (LookAtCenterOfGravity) {
			float previousY = this.transform.eulerAngles.y;
			transform.LookAt (ObjectCenterOfGravity.transform.position);
			// The previous y angle is restored so LookAt changes only x and z rotation.
			transform.eulerAngles = new Vector3 (transform.eulerAngles.x, previousY, transform.eulerAngles.z);
		}
	}
}
