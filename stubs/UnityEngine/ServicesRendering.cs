// Stand-in for UnityEngine (Unity 4.x): Texture, Texture2D, TextureFormat, Sprite, Renderer, MeshRenderer, SpriteRenderer, Material, Camera, Gizmos, ParticleSystem, Animator, AnimatorStateInfo. Nothing is drawn: properties keep what is set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }

	public class Texture : Object {
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	// Keeps the image file's bytes as they are (no decoding); the size is read from the PNG or JPEG header.
	public class Texture2D : Texture {
		byte[] data = new byte[0];

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		public bool LoadImage(byte[] data) {
			int w = 0, h = 0;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				w = BigEndian(data, 16, 4);
				h = BigEndian(data, 20, 4);
			} else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8) {
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + BigEndian(data, i + 2, 2)) {
					byte marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						h = BigEndian(data, i + 5, 2);
						w = BigEndian(data, i + 7, 2);
						break;
					}
				}
			}
			if (w <= 0 || h <= 0) {
				return false;
			}
			width = w;
			height = h;
			this.data = data;
			return true;
		}

		public byte[] EncodeToPNG() {
			return data;
		}

		static int BigEndian(byte[] b, int at, int count) {
			int v = 0;
			for (int i = 0; i < count; i++) {
				v = (v << 8) | b[at + i];
			}
			return v;
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsToUnits) {
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsToUnits };
		}

		public Bounds bounds {
			get {
				var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
				return new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0), size);
			}
		}
	}

	public class Material : Object {
		public Material() {
			color = Color.white;
		}

		public Color color { get; set; }
	}

	public class Renderer : Component {
		[NonSerialized] Material ownMaterial;

		public bool enabled { get; set; } = true;

		// Local-space box of what the renderer draws (a mesh's bounds); a sprite renderer takes its sprite's.
		public Bounds localBounds { get; set; }

		public Material material {
			get { return ownMaterial ?? (ownMaterial = new Material { name = gameObject.name + " (Instance)" }); }
			set { ownMaterial = value; }
		}

		public virtual Bounds bounds {
			get { return WorldBounds(transform, localBounds); }
		}

		internal static Bounds WorldBounds(Transform t, Bounds local) {
			Vector3 s = new Vector3(1, 1, 1);
			for (Transform p = t; p != null; p = p.parent) {
				s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
			}
			var size = new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), Math.Abs(local.size.z * s.z));
			return new Bounds(t.TransformPoint(local.center), size);
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		public override Bounds bounds {
			get { return sprite == null ? new Bounds(transform.position, Vector3.zero) : WorldBounds(transform, sprite.bounds); }
		}
	}

	public static class Gizmos {
		public static Color color { get; set; } = Color.white;

		// Gizmos are drawn only in the editor's scene view.
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	// Orthographic projection (the game is 2D): the view is 2*orthographicSize high and Screen.width/height wide in proportion, centred on the camera.
	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;

		public static Camera main {
			get {
				return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>()
					.FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
			}
		}

		float HalfWidth {
			get { return orthographicSize * UnityEngine.Screen.width / UnityEngine.Screen.height; }
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x * 2 - 1) * HalfWidth, p.y + (position.y * 2 - 1) * orthographicSize, p.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 p = transform.position;
			return new Vector3(((position.x - p.x) / HalfWidth + 1) / 2, ((position.y - p.y) / orthographicSize + 1) / 2, position.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return ViewportToWorldPoint(new Vector3(position.x / UnityEngine.Screen.width, position.y / UnityEngine.Screen.height, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height, v.z);
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public bool enableEmission { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public int particleCount { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void Emit(int count) {
			particleCount += count;
		}
	}

	public struct AnimatorStateInfo {
		internal string name;

		public bool IsName(string name) {
			return this.name == name;
		}
	}

	// No animation controller runs: the current state is the field `state` (set from a view or a test); triggers and bools are kept.
	// The view may name clip end events, "Trigger:Event" each: the clip a trigger starts ends clipLength seconds later with its
	// animation event, sent like Unity's to the behaviours on this object. A view may also name the `nextState` that the
	// first state's clip leads to: the state changes clipLength / speed seconds after it is first asked for.
	public class Animator : Behaviour {
		public string state = "";
		public string nextState = "";
		public List<string> clipEndEvents = new List<string>();
		public float clipLength;
		float stateBegan = -1;
		public float speed { get; set; } = 1f;
		public List<string> triggers { get; } = new List<string>();
		public Dictionary<string, bool> bools { get; } = new Dictionary<string, bool>();

		public void SetTrigger(string name) {
			triggers.Add(name);
			foreach (string clip in clipEndEvents)
				if (clip.StartsWith(name + ":"))
					foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
						EngineHost.AddInvoke(mb, clip.Substring(name.Length + 1), clipLength);
		}

		public void SetBool(string name, bool value) {
			bools[name] = value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			if (stateBegan < 0) stateBegan = Time.time;
			if (nextState != "" && Time.time - stateBegan >= clipLength / speed) {
				state = nextState;
				nextState = "";
			}
			return new AnimatorStateInfo { name = state };
		}
	}
}
