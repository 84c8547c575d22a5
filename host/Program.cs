// The host does Unity's part: it starts the Director, steps frames and turns the player's actions,
// read one a line from standard input, into Unity's input and messages.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Frames run after each acting command so that what it started has settled before the next
	/// line is read.
	/// </summary>
	const float SettleSeconds = 0.1f;

	public static void Main(string[] args) {
		// Without an argument the game starts at MainScene.
		Start(args.Length > 0 ? args[0] : "MainScene");
		string line;
		// Reading stops at the end of input or once the application quits; PlayerPrefs are written
		// once, after the loop.
		while (!Application.isQuitting && (line = Console.ReadLine()) != null) {
			Run(line);
		}
		PlayerPrefs.Save();
	}

	// What Unity does on start: the Director is created and the first second of frames runs.
	public static void Start(string firstScene) {
		GameObject director = new GameObject("Director");
		director.AddComponent<Director>().firstScene = firstScene;
		FrameLoop.Run(1f);
	}

	public static void Run(string line) {
		// Only a line whose very first character is # is a comment; with leading spaces it is run
		// as a command and reported as unknown.
		if (line.Trim() == "" || line.StartsWith("#")) {
			return;
		}
		try {
			// An exception from any command, such as a missing object or a bad number, is printed,
			// and the next line is still read.
			Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
		} catch (Exception e) {
			Console.WriteLine("error: " + e.Message);
		}
	}

	static void Run(string[] words) {
		// Only the four pointer commands need a reachable object. A missing object makes Find
		// throw, giving "error:", while one that exists but is locked, inactive or behind a popup
		// gives "refused:".
		bool acts = words[0] == "tap" || words[0] == "drag" || words[0] == "over" || words[0] == "wheel";
		GameObject reached = acts ? Reachable(words[1]) : null;
		if (acts && reached == null) {
			Console.WriteLine("refused: " + words[1]);
			return;
		}
		switch (words[0]) {
		case "tap":
			Tap(reached);
			break;
		case "drag":
			// The target goes through Find, not Reachable, so it may lie under a popup or be
			// locked.
			Drag(reached, Find(words[2]));
			break;
		case "over":
			// Any word but "right" means the left button, 0.
			Over(reached, words[2] == "right" ? 1 : 0);
			break;
		case "wheel":
			Input.SetAxis("Mouse ScrollWheel", float.Parse(words[2]));
			reached.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
			break;
		case "key":
			// Further words are ignored; the escape listener sees the key in the following frames.
			Input.SetKeyDown(KeyCode.Escape);
			break;
		case "wait":
			FrameLoop.Run(float.Parse(words[1]));
			// wait runs its own frames and show changes nothing, so neither gets the settle
			// frames.
			return;
		case "set":
			// Words were split with empty entries removed, so "set Pause/Title TextMesh.text Hello
			// world" sets "Hello world".
			Set(Find(words[1]), words[2], string.Join(" ", words.Skip(3)));
			break;
		case "show":
			Show();
			return;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			return;
		}
		FrameLoop.Run(SettleSeconds);
	}

	// PATH starts at a shown scene, popup or overlay.
	static GameObject Find(string path) {
		// Only the first slash splits: "GameScene/Board/Tile3" finds the bottom-most shown root
		// named "GameScene", then "Board/Tile3" under it.
		string[] steps = path.Split(new[] { '/' }, 2);
		GameObject root = Scene.Shown.FirstOrDefault(go => go.name == steps[0]);
		Transform found = root == null ? null : steps.Length == 1 ? root.transform : root.transform.Find(steps[1]);
		if (found == null) {
			throw new ArgumentException("no object " + path);
		}
		return found.gameObject;
	}

	// A player reaches only an active object with its collider on, not locked, under no popup; else null.
	static GameObject Reachable(string path) {
		GameObject go = Find(path);
		Collider collider = go.GetComponent<Collider>();
		GameObject top = Scene.Shown.Last();
		// With a popup open, Shown ends with the top popup, so only it and its children pass: with
		// "Pause" on top, "Pause/Resume" is reached and "GameScene/Board" is covered.
		bool covered = Scene.IsPopupOpen() && !path.StartsWith(top.name + "/") && path != top.name;
		// An object without a collider counts as enabled.
		bool reachable = go.activeInHierarchy && (collider == null || collider.enabled) && !Scene.IsLocked && !covered;
		return reachable ? go : null;
	}

	static void PointAt(Vector3 world) {
		// With no current scene SceneCamera is null, and the command ends as an error.
		Input.mousePosition = Scene.SceneCamera.WorldToScreenPoint(world);
	}

	static void Tap(GameObject go) {
		// A tk2d UI item gets a simulated click, not mouse messages.
		tk2dUIItem item = go.GetComponent<tk2dUIItem>();
		if (item != null) {
			item.SimulateClick();
			return;
		}
		Press(go);
		Release(go);
	}

	static void Press(GameObject go) {
		PointAt(go.transform.position);
		Input.SetMouseButton(0, true);
		go.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		// The frame lets the held button be seen before the release.
		FrameLoop.Step();
	}

	static void Release(GameObject go) {
		Input.SetMouseButton(0, false);
		go.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
		FrameLoop.Step();
	}

	// The finger moves until the dragged object lands on the target, then lets go.
	static void Drag(GameObject go, GameObject target) {
		Vector3 finger = go.transform.position;
		Press(go);
		go.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
		FrameLoop.Step();
		// After one drag frame the object may sit away from the finger; the finger is placed so
		// that the object keeps that offset and lands on the target. Example: pressed at (2,0),
		// the object moves to (2,0.5), so the offset is (0,0.5), and a target at (5,3) puts the
		// finger at (5,2.5).
		Vector3 offset = go.transform.position - finger;
		PointAt(target.transform.position - offset);
		go.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
		FrameLoop.Step();
		Release(go);
	}

	static void Over(GameObject go, int button) {
		PointAt(go.transform.position);
		Input.SetMouseButton(button, true);
		go.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
		FrameLoop.Step();
		// The button goes up without a frame of its own; the settle frames see it released.
		Input.SetMouseButton(button, false);
	}

	// What Unity's inspector does: sets a serialized field, then OnValidate.
	static void Set(GameObject go, string componentField, string value) {
		string[] names = componentField.Split('.');
		// The component is matched by its type's short name, as in "Tile.answer 3", which sets the
		// int field answer to 3. A missing component, field or dot throws.
		Component component = go.GetComponents<Component>().First(c => c.GetType().Name == names[0]);
		FieldInfo field = component.GetType().GetField(names[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
		field.SetValue(component, Convert.ChangeType(value, field.FieldType));
		// OnValidate goes to every component on the object that has it.
		go.SendMessage("OnValidate", null, SendMessageOptions.DontRequireReceiver);
	}

	static void Show() {
		foreach (GameObject root in Scene.Shown) {
			Console.WriteLine(root.name);
			ShowChildren(root.transform);
		}
		Console.WriteLine("end");
	}

	// Each active object: its path, text, sprite name, animator state and whether it takes a tap.
	static void ShowChildren(Transform parent) {
		foreach (Transform t in parent) {
			// An inactive object is skipped together with all its children.
			if (!t.gameObject.activeSelf) {
				continue;
			}
			StringBuilder line = new StringBuilder("  " + t.GetPath());
			TMPro.TextMeshPro tmp = t.GetComponent<TMPro.TextMeshPro>();
			TextMesh textMesh = t.GetComponent<TextMesh>();
			tk2dSprite sprite = t.GetComponent<tk2dSprite>();
			Animator animator = t.GetComponent<Animator>();
			Collider collider = t.GetComponent<Collider>();
			if (tmp != null || textMesh != null) {
				line.Append(" \"" + (tmp != null ? tmp.text : textMesh.text) + "\"");
			}
			if (sprite != null && sprite.spriteName != "") {
				line.Append(" [" + sprite.spriteName + "]");
			}
			// The color comes from the sprite, else the TextMesh; white is not printed. Each
			// channel is rounded to 0..255, so alpha 0.5 gives 128, or 80 in hex.
			Color color = sprite != null ? sprite.color : textMesh != null ? textMesh.color : Color.white;
			if (color != Color.white) {
				line.Append(string.Format(" #{0:X2}{1:X2}{2:X2}{3:X2}", (int)(color.r * 255 + 0.5f), (int)(color.g * 255 + 0.5f), (int)(color.b * 255 + 0.5f), (int)(color.a * 255 + 0.5f)));
			}
			if (animator != null && animator.state != "") {
				line.Append(" {" + animator.state + "}");
			}
			if (t.GetComponent<tk2dUIItem>() != null || t.GetComponent<TileInputManager>() != null || t.GetComponent<BlockInputManager>() != null) {
				// This shows only the collider; Scene.IsLocked and popups do not change the mark.
				line.Append(collider != null && !collider.enabled ? " (locked)" : " (tap)");
			}
			Console.WriteLine(line);
			ShowChildren(t);
		}
	}
}
