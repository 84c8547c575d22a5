/*
 * Tracks which screens are shown and in what order: one current scene, overlays above it and
 * popups above those. ChangeTo pushes the current scene's name onto a history that Back pops; both
 * go through Enter, which calls OnLeaveScene on the old scene and OnEnterScene on the new one.
 * Views are instantiated from Resources once per name and reused after being hidden, so each name
 * is one object. Popups deferred by QueuePopup are shown one at a time whenever ClosePopup leaves
 * no popup open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screens that are shown: one scene (with the history that Back walks), overlays above it and
/// popups above those, the last one on top. Each is a view loaded by name and kept once made.
/// </summary>
public static class Scene {
	/// <summary>
	/// A queued popup has no go until it is shown.
	/// </summary>
	class Popup {
		public string name;
		public object param;
		public Action<object> callback;
		public GameObject go;
	}

	/// <summary>
	/// A destroyed view stays in the map and is made again by View.
	/// </summary>
	static readonly Dictionary<string, GameObject> views = new Dictionary<string, GameObject>();
	static readonly List<string> history = new List<string>();
	static readonly List<GameObject> overlays = new List<GameObject>();
	static readonly List<Popup> popups = new List<Popup>();
	static readonly Queue<Popup> queue = new Queue<Popup>();
	static GameObject current;
	static GameObject escapeListener;

	public static bool IsLocked { get; private set; }

	/// <summary>
	/// The shown scene, overlays and popups, from the bottom to the top.
	/// </summary>
	public static IEnumerable<GameObject> Shown {
		// Yielded lazily, bottom to top, so Last() is the top popup whenever one is open.
		get {
			if (current != null) {
				yield return current;
			}
			foreach (GameObject overlay in overlays) {
				yield return overlay;
			}
			foreach (Popup popup in popups) {
				yield return popup.go;
			}
		}
	}

	public static Camera SceneCamera {
		get { return current == null ? null : current.GetComponentInChildren<Camera>(); }
	}

	static GameObject View(string name) {
		GameObject go;
		if (!views.TryGetValue(name, out go) || !go) {
			go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name));
			go.name = name;
			views[name] = go;
		}
		go.SetActive(true);
		return go;
	}

	public static GameObject CurrentScene() {
		return current;
	}

	public static void ChangeTo(string name, object param = null) {
		if (current != null) {
			// Back does not push, so after Main → Game → Store, Back returns to Game and then to
			// Main.
			history.Add(current.name);
		}
		Enter(name, param);
	}

	public static void Back(object param = null) {
		if (history.Count == 0) {
			return;
		}
		string name = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		Enter(name, param);
	}

	static void Enter(string name, object param) {
		// One listener is made, on the first Enter.
		if (escapeListener == null) {
			escapeListener = new GameObject("SceneEscape");
			escapeListener.AddComponent<EscapeListener>();
		}
		if (current != null) {
			// Changing to the scene already shown leaves and re-enters the same object.
			current.GetComponent<IGameScene>().OnLeaveScene();
			current.SetActive(false);
		}
		current = View(name);
		current.GetComponent<IGameScene>().OnEnterScene(param);
	}

	public static void ShowPopup(string name, object param = null, Action<object> callback = null) {
		// A popup already open is not shown again, and the new param and callback are dropped.
		if (IsPopupOpen(name)) {
			return;
		}
		Popup popup = new Popup { name = name, param = param, callback = callback, go = View(name) };
		popups.Add(popup);
		popup.go.GetComponent<IPopupWnd>().OnEnterPopup(param);
	}

	/// <summary>
	/// Shown now when no popup is open, else once the popups before it have closed.
	/// </summary>
	public static void QueuePopup(string name, object param = null, Action<object> callback = null) {
		if (popups.Count == 0) {
			ShowPopup(name, param, callback);
		} else {
			queue.Enqueue(new Popup { name = name, param = param, callback = callback });
		}
	}

	public static void ClosePopup(string name, object result = null) {
		// Of popups with one name, the latest is closed.
		Popup popup = popups.FindLast(p => p.name == name);
		if (popup == null) {
			return;
		}
		// The popup is removed before the callback, so a popup the callback opens is on the list
		// and the queue waits for it.
		popups.Remove(popup);
		popup.go.GetComponent<IPopupWnd>().OnLeavePopup();
		popup.go.SetActive(false);
		if (popup.callback != null) {
			popup.callback(result);
		}
		if (popups.Count == 0 && queue.Count > 0) {
			Popup next = queue.Dequeue();
			ShowPopup(next.name, next.param, next.callback);
		}
	}

	public static bool IsPopupOpen() {
		return popups.Count > 0;
	}

	static bool IsPopupOpen(string name) {
		return popups.Exists(p => p.name == name);
	}

	public static void ShowOverlay(string name, object param = null) {
		GameObject overlay = View(name);
		// Showing an open overlay again calls OnEnterUIOverlay again without adding it twice.
		if (!overlays.Contains(overlay)) {
			overlays.Add(overlay);
		}
		overlay.GetComponent<PriveLio.UI.IUIOverlay>().OnEnterUIOverlay(param);
	}

	public static void CloseOverlay(string name) {
		GameObject overlay = overlays.Find(o => o.name == name);
		if (overlay == null) {
			return;
		}
		overlays.Remove(overlay);
		overlay.GetComponent<PriveLio.UI.IUIOverlay>().OnLeaveUIOverlay();
		overlay.SetActive(false);
	}

	/// <summary>
	/// Sends the message to the topmost shown screen that holds a T.
	/// </summary>
	public static void SendMessage<T>(string methodName, object value = null) {
		List<GameObject> shown = new List<GameObject>(Shown);
		// Searched from the top down; the first screen holding a T gets the message, and later
		// ones get nothing.
		for (int i = shown.Count - 1; i >= 0; i--) {
			Component holder = shown[i].GetComponentInChildren<T>() as Component;
			if (holder != null) {
				holder.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
	}

	public static void Lock(string message = null) {
		IsLocked = true;
	}

	public static void Unlock() {
		IsLocked = false;
	}

	public static Bounds GetBound(GameObject go) {
		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer != null) {
			return renderer.bounds;
		}
		Collider collider = go.GetComponent<Collider>();
		if (collider != null) {
			return collider.bounds;
		}
		// With neither renderer nor collider, the bounds are a point at the object's position.
		return new Bounds(go.transform.position, Vector3.zero);
	}

	/// <summary>
	/// The back key: the top popup gets OnEscape, else the scene; nothing while locked.
	/// </summary>
	class EscapeListener : MonoBehaviour {
		void Update() {
			if (!Input.GetKeyDown(KeyCode.Escape) || IsLocked) {
				return;
			}
			// The back key goes to the top popup, else to the scene.
			GameObject target = popups.Count > 0 ? popups[popups.Count - 1].go : current;
			if (target != null) {
				target.SendMessage("OnEscape", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
