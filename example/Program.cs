/*
 * Drives the game from standard input, one command a line. Main builds the first scene and runs
 * two seconds of engine time so every Start and the first frames have happened, then reads lines
 * until input ends, a quit command, or EngineHost.QuitRequested. Each command finds its target by
 * object name under EngineHost.Roots, acts, and then runs engine time so the game can react before
 * the next line is read. Any exception from a command, such as a missing word, a bad number or an
 * unknown name, is printed as an error, and the loop goes on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays Unity's part: builds the first scene, runs frames and reads typed commands, one a line
/// (click NAME, hold NAME SECONDS, key KEY, type NAME TEXT, wait SECONDS, show, pause, resume, quit).
/// </summary>
public static class Program {
	/// <summary>
	/// Seconds of engine time run after each input, so the game's reaction is processed before the
	/// next command or a show.
	/// </summary>
	const float SETTLE = 0.5f;

	public static void Main() {
		FirstScene.Create();
		EngineHost.Run(2f);
		string line;
		// QuitRequested is checked before each read, so a quit raised by the game ends the loop
		// without waiting for more input.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try {
				// Command returns false only for quit.
				if (!Command(words))
					break;
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	static bool Command(string[] words) {
		switch (words[0]) {
		case "click":
			Click(words[1]);
			EngineHost.Run(SETTLE);
			break;
		case "hold":
			tk2dUIItem item = Item(words[1]);
			item.SimulateDown();
			// The item stays down for the given seconds of engine time before it is released.
			EngineHost.Run(Seconds(words[2]));
			item.SimulateUp();
			EngineHost.Run(SETTLE);
			break;
		case "key":
			// Key names are matched ignoring case, so "key escape" gives KeyCode.Escape.
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			EngineHost.Run(SETTLE);
			break;
		case "type":
			// First throws when no text input has that name. The text is the remaining words
			// joined with single spaces, so runs of spaces collapse. Focus is held while the game
			// settles.
			tk2dUITextInput input = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dUITextInput>())
				.First(i => i.gameObject.name == words[1]);
			input.SetFocus(true);
			input.Text = string.Join(" ", words.Skip(2));
			EngineHost.Run(SETTLE);
			input.SetFocus(false);
			break;
		case "wait":
			EngineHost.Run(Seconds(words[1]));
			break;
		case "show":
			Console.Write(Show());
			break;
		case "pause":
		case "resume":
			EngineHost.SendApplicationPause(words[0] == "pause");
			EngineHost.Run(SETTLE);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("commands: click NAME, hold NAME SECONDS, key KEY, type NAME TEXT, wait SECONDS, show, pause, resume, quit");
			break;
		}
		return true;
	}

	static float Seconds(string word) {
		// Invariant culture makes "1.5" parse the same under any system locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>Presses the tk2d item or button on an active object of that name, or else taps its 2D collider.</summary>
	static void Click(string name) {
		// GetComponentsInChildren skips inactive objects here, so only active objects with that
		// name are candidates.
		GameObject[] named = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Where(go => go.name == name).ToArray();
		tk2dButton button = named.Select(go => go.GetComponent<tk2dButton>()).FirstOrDefault(b => b != null && b.enabled);
		Collider2D collider = named.Select(go => go.GetComponent<Collider2D>()).FirstOrDefault(c => c != null && c.enabled);
		// A tk2dUIItem takes precedence over a button or a collider. When there is nothing to
		// click, Item throws the "no active button" error.
		if (named.Any(go => go.GetComponent<tk2dUIItem>() != null) || (button == null && collider == null))
			Item(name).SimulateClick();
		else if (button != null)
			button.SimulateClick();
		else
			EngineHost.PressMouseButton(0, Camera.main.WorldToScreenPoint(collider.bounds.center));
	}

	/// <summary>The active, enabled tk2d item on an active object of that name.</summary>
	static tk2dUIItem Item(string name) {
		// Inactive objects and disabled items are both skipped, so a hidden or disabled button
		// raises the exception below.
		tk2dUIItem item = EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dUIItem>())
			.FirstOrDefault(i => i.gameObject.name == name && i.enabled);
		if (item == null)
			throw new ArgumentException("no active button named " + name);
		return item;
	}

	/// <summary>The screen: every active object with the texts and images it shows, indented by depth.</summary>
	public static string Show() {
		var text = new StringBuilder();
		foreach (GameObject root in EngineHost.Roots)
			Show(root.transform, 0, text);
		return text.ToString();
	}

	static void Show(Transform t, int depth, StringBuilder text) {
		// An inactive object hides its whole subtree, roots included.
		if (!t.gameObject.activeSelf)
			return;
		// Two spaces per level, so a grandchild of a root is indented four spaces.
		text.Append(' ', depth * 2).Append(t.gameObject.name);
		tk2dTextMesh mesh = t.GetComponent<tk2dTextMesh>();
		if (mesh != null && !string.IsNullOrEmpty(mesh.text))
			text.Append(": \"").Append(mesh.text).Append('"');
		tk2dBaseSprite sprite = t.GetComponent<tk2dBaseSprite>();
		if (sprite != null && sprite.spriteName != null)
			text.Append(" (").Append(sprite.spriteName).Append(')');
		if (t.GetComponent<tk2dUIItem>() != null)
			text.Append(" [button]");
		SpriteRenderer image = t.GetComponent<SpriteRenderer>();
		if (image != null && image.sprite != null)
			text.Append(" [image ").Append(image.sprite.rect.width).Append('x').Append(image.sprite.rect.height).Append(']');
		text.AppendLine();
		foreach (Transform child in t)
			Show(child, depth + 1, text);
	}
}
