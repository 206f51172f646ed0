/*
 * Drives one bat. Hit starts the swing animation. The collider is on only between
 * OnBatIsAboutToHit and OnHitAnimationCompleted, and a collision in that window pushes the struck
 * body and raises OnHit with the contact point. OnHitAnimationCompleted closes the window and
 * raises OnHitMissed.
 */
using UnityEngine;

public class BatScript : MonoBehaviour {
	public Vector2 _hitDirection;
	public System.EventHandler OnHit;
	public System.EventHandler OnHitMissed;
	
	private Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		// Normalized once, so the impulse in OnCollisionEnter2D always has a size of 500000 along
		// this direction, whatever length is set in the inspector.
		_hitDirection.Normalize();
		SetColliderStatus(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void SetColliderStatus(bool enabled) {
		GetComponent<Collider2D>().enabled = enabled;
	}
	
	public void Hit() {
		animator.SetBool("Stop", false);
		animator.SetTrigger("Hit");
	}
	
	public void OnBatIsAboutToHit() {
		SetColliderStatus(true);
	}
	
	public void OnHitAnimationCompleted() {
		SetColliderStatus(false);
		if(OnHitMissed != null) {
			OnHitMissed(this, System.EventArgs.Empty);
		}
	}
	
	private void OnCollisionEnter2D(Collision2D collision) {
		animator.SetBool("Stop", true);
		collision.collider.rigidbody2D.AddForceAtPosition(500000 * this._hitDirection, collision.contacts[0].point, ForceMode2D.Impulse);
		SetColliderStatus(false);
		if(OnHit != null) {
			BatHitEventArgs args = new BatHitEventArgs();
			args.HitPosition = collision.contacts[0].point;
			OnHit(this, args);
		}
	}
}

public class BatHitEventArgs : System.EventArgs {
	public Vector2 HitPosition;
}
