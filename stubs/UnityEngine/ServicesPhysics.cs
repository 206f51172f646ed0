// Stand-in for UnityEngine (Unity 4.x): Collider, BoxCollider, Collider2D, BoxCollider2D, Rigidbody2D, Physics2D, RaycastHit2D, Collision2D, ContactPoint2D, ForceMode2D. No simulation runs: bodies keep what is set, forces change velocity only; contacts begin where colliders come to overlap.
using System.Collections.Generic;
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

	public static partial class EngineHost {
		static partial void OnFixedStep() {
			Physics2D.Contacts();
		}
	}

	public static class Physics2D {
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		// Two enabled colliders whose boxes (in x, y) begin to overlap, one of them under a Rigidbody2D, touch as in Unity:
		// each object gets OnTriggerEnter2D(other) if either is a trigger, else OnCollisionEnter2D with the overlap's centre.
		internal static void Contacts() {
			Collider2D[] all = Object.FindObjectsOfType(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Length; i++) {
				for (int j = i + 1; j < all.Length; j++) {
					Collider2D a = all[i], b = all[j];
					Bounds x = a.bounds, y = b.bounds;
					if (x.min.x > y.max.x || y.min.x > x.max.x || x.min.y > y.max.y || y.min.y > x.max.y) continue;
					if (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					var point = new Vector2((Mathf.Max(x.min.x, y.min.x) + Mathf.Min(x.max.x, y.max.x)) / 2, (Mathf.Max(x.min.y, y.min.y) + Mathf.Min(x.max.y, y.max.y)) / 2);
					Enter(a, b, point);
					Enter(b, a, point);
				}
			}
			touching = now;
		}

		static void Enter(Collider2D self, Collider2D other, Vector2 point) {
			if (self.isTrigger || other.isTrigger) {
				self.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
			} else {
				var collision = new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = point } } };
				self.gameObject.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
			}
		}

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
