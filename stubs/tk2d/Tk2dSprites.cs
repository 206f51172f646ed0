// Stand-in for 2D Toolkit (tk2d): sprites, sprite collections, sprite animator, text mesh and camera. No art: a sprite is the name it shows.
using System;
using System.Collections.Generic;
using UnityEngine;

// A collection holds the sprite names it was given; every sprite in it has the same size (no art to measure).
public class tk2dSpriteCollectionData : MonoBehaviour {
	public string[] spriteNames = new string[0];
	public Vector3 spriteSize;

	public int GetSpriteIdByName(string name) {
		return Array.IndexOf(spriteNames, name);
	}
}

public class tk2dSpriteDefinition {
	public string name;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour {
	// Sprites without a collection share one list of the names they met, so ids agree between them.
	static readonly List<string> looseNames = new List<string>();

	[field: SerializeField] public tk2dSpriteCollectionData Collection { get; set; }
	[field: SerializeField] public string spriteName { get; set; }
	[field: SerializeField] public Color color { get; set; } = Color.white;
	[field: SerializeField] public Vector3 scale { get; set; } = Vector3.one;

	public tk2dSpriteDefinition CurrentSprite {
		get { return new tk2dSpriteDefinition { name = spriteName }; }
	}

	public int spriteId {
		get { return spriteName == null ? -1 : GetSpriteIdByName(spriteName); }
		set { SetSprite(value); }
	}

	public int GetSpriteIdByName(string name) {
		if (Collection != null) {
			return Collection.GetSpriteIdByName(name);
		}
		int id = looseNames.IndexOf(name);
		if (id < 0) {
			looseNames.Add(name);
			id = looseNames.Count - 1;
		}
		return id;
	}

	public bool SetSprite(string name) {
		if (Collection != null && Collection.GetSpriteIdByName(name) < 0) {
			return false;
		}
		spriteName = name;
		return true;
	}

	public void SetSprite(int newSpriteId) {
		string[] names = Collection != null ? Collection.spriteNames : looseNames.ToArray();
		if (newSpriteId >= 0 && newSpriteId < names.Length) {
			spriteName = names[newSpriteId];
		}
	}

	// Local-space bounds of the sprite: the collection's sprite size times the sprite's scale.
	public Bounds GetBounds() {
		Vector3 size = Collection != null ? Collection.spriteSize : Vector3.zero;
		return new Bounds(Vector3.zero, new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z));
	}

	public Bounds GetUntrimmedBounds() {
		return GetBounds();
	}
}

public class tk2dSprite : tk2dBaseSprite {
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId) {
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.Collection = spriteCollection;
		sprite.SetSprite(spriteId);
		return sprite;
	}
}

public class tk2dClippedSprite : tk2dBaseSprite {
	[field: SerializeField] public Rect ClipRect { get; set; } = new Rect(0, 0, 1, 1);
}

public class tk2dSpriteAnimator : MonoBehaviour {
	public bool Playing { get; private set; }

	public void Play() {
		Playing = true;
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour {
	[field: SerializeField] public string text { get; set; } = "";
	[field: SerializeField] public Color color { get; set; } = Color.white;
	[field: SerializeField] public Vector3 scale { get; set; } = Vector3.one;
	// No font: every glyph is taken as this wide and each line this high (world units before scale).
	public float glyphWidth = 20f;
	public float lineHeight = 32f;

	public Bounds GetEstimatedMeshBoundsForString(string str) {
		string[] lines = (str ?? "").Split('\n');
		int longest = 0;
		foreach (string line in lines) {
			longest = Math.Max(longest, line.Length);
		}
		var size = new Vector3(longest * glyphWidth * scale.x, lines.Length * lineHeight * scale.y, 0);
		return new Bounds(Vector3.zero, size);
	}
}

[Serializable]
public class tk2dCameraSettings {
	public float orthographicPixelsPerMeter = 1f;
}

[Serializable]
public class tk2dCameraResolutionOverride {
	public enum AutoScaleMode { None, FitWidth, FitHeight }

	public AutoScaleMode autoScaleMode;
}

public class tk2dCamera : MonoBehaviour {
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	public tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
	public tk2dCameraResolutionOverride resolutionOverride = new tk2dCameraResolutionOverride();

	public tk2dCameraSettings CameraSettings {
		get { return cameraSettings; }
	}

	public tk2dCameraResolutionOverride CurrentResolutionOverride {
		get { return resolutionOverride; }
	}

	public Vector2 NativeResolution {
		get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); }
	}

	public Vector2 TargetResolution {
		get { return new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height); }
	}
}
