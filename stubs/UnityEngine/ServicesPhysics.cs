// Stand-in for UnityEngine (Unity 4.x): Collider, BoxCollider, Collider2D, BoxCollider2D, Rigidbody2D, Physics2D, RaycastHit2D, Collision2D, ContactPoint2D, ForceMode2D. No simulation runs: bodies keep what is set, forces change velocity only.
using System.Linq;

namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider {
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);
		public Vector3 center { get; set; }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger { get; set; }

		public virtual Bounds bounds {
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public Vector2 center { get; set; }

		public override Bounds bounds {
			get { return Renderer.WorldBounds(transform, new Bounds(center, size)); }
		}
	}

	public class Rigidbody2D : Component {
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public Vector2 velocity { get; set; }

		public void AddForce(Vector2 force) {
			AddForce(force, ForceMode2D.Force);
		}

		public void AddForce(Vector2 force, ForceMode2D mode) {
			if (!isKinematic) {
				velocity = velocity + (mode == ForceMode2D.Impulse ? 1f : EngineHost.FrameTime) / mass * force;
			}
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) {
			AddForce(force, mode);
		}
	}

	public struct ContactPoint2D {
		public Vector2 point;
		public Vector2 normal;
	}

	public class Collision2D {
		public Collider2D collider;
		public ContactPoint2D[] contacts = new ContactPoint2D[0];

		public GameObject gameObject {
			get { return collider == null ? null : collider.gameObject; }
		}
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;

		public static implicit operator bool(RaycastHit2D hit) {
			return hit.collider != null;
		}
	}

	public static class Physics2D {
		// Only the origin is tested: a hit is the first active collider whose box (in x, y) holds it.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			foreach (Collider2D c in Object.FindObjectsOfType(typeof(Collider2D)).Cast<Collider2D>()) {
				Bounds b = c.bounds;
				if (c.enabled && origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y) {
					return new RaycastHit2D { collider = c, point = origin };
				}
			}
			return new RaycastHit2D();
		}
	}
}
