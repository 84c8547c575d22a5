using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Items made from a view by name, handed back with Abandon and given out again by GetItem.
/// </summary>
public static class BMPool {
	static readonly Dictionary<string, Stack<GameObject>> free = new Dictionary<string, Stack<GameObject>>();
	static readonly Dictionary<GameObject, string> viewNames = new Dictionary<GameObject, string>();
	static GameObject root;

	public static T GetItem<T>(string name, Transform parent) where T : Component {
		Stack<GameObject> items;
		GameObject go = null;
		if (free.TryGetValue(name, out items)) {
			while (items.Count > 0 && go == null) {
				go = items.Pop();
				if (!go) {
					go = null;
				}
			}
		}
		if (go == null) {
			go = Object.Instantiate(Resources.Load<GameObject>(name));
			go.name = name;
			viewNames[go] = name;
		}
		go.transform.SetParent(parent, false);
		go.SetActive(true);
		return go.GetComponent<T>();
	}

	public static void Abandon(GameObject go) {
		string name;
		if (!viewNames.TryGetValue(go, out name)) {
			Object.Destroy(go);
			return;
		}
		if (root == null) {
			root = new GameObject("BMPool");
			root.SetActive(false);
		}
		go.SetActive(false);
		go.transform.SetParent(root.transform, false);
		Stack<GameObject> items;
		if (!free.TryGetValue(name, out items)) {
			items = free[name] = new Stack<GameObject>();
		}
		if (!items.Contains(go)) {
			items.Push(go);
		}
	}
}

/// <summary>
/// An item that BMPool gives out and takes back.
/// </summary>
public class BMRecycler : MonoBehaviour {
}
