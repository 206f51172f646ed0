// Stand-in for UnityEngine (Unity 4.x): Component, Behaviour and Transform (hierarchy with position, rotation and scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		/// <summary>
		/// Any string is accepted as a tag here. Unity throws for a tag that is not defined in the
		/// tag manager.
		/// </summary>
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public bool CompareTag(string tag) { return gameObject.tag == tag; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb) EngineHost.Sync(new List<MonoBehaviour> { mb });
			}
		}
	}

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform() { }

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		// Like Unity's parent setter, keeps the world position, rotation and (roughly) scale.
		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (newParent is object && newParent.destroyed) newParent = null;
			if (ReferenceEquals(newParent, parentTransform)) return;
			for (Transform t = newParent; t is object; t = t.parentTransform)
				if (ReferenceEquals(t, this)) return;
			Vector3 p = position;
			Quaternion r = rotation;
			Vector3 s = lossyScale;
			SetParentRaw(newParent);
			if (worldPositionStays) {
				position = p;
				rotation = r;
				Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			EngineHost.Sync(gameObject);
		}

		internal void SetParentRaw(Transform newParent) {
			if (parentTransform is object) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent is object) newParent.children.Add(this);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 position {
			get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// This is the product of the local scales along the parent chain, and it ignores rotation.
		/// Unity derives it from the world matrix, so the two differ under rotated parents with
		/// non-uniform scale.
		/// </summary>
		public Vector3 lossyScale {
			get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 position) {
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, position);
			return parentTransform is null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 p = parentTransform is null ? position : parentTransform.InverseTransformPoint(position);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 forward = worldPosition - position;
			if (forward.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(forward);
		}

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here. Unity
		/// throws a UnityException instead.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }

		// A name or a path of names separated by '/', among the children (active or not).
		public Transform Find(string name) {
			Transform current = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.gameObject.name == part) { next = child; break; }
				if (next is null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
