// Stand-in for UnityEngine (not the engine): the object model (Object, GameObject, Component, Transform)
// with Find, GetComponent, SendMessage, Instantiate and Destroy as Unity does them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		static int nextInstanceId = 1;
		readonly int instanceId = nextInstanceId++;
		internal bool destroyed;

		public virtual string name { get; set; }

		public int GetInstanceID() { return instanceId; }

		/// <summary>
		/// Only this bool conversion treats a destroyed object as missing. The == operator is not
		/// overloaded, so unlike in Unity a destroyed object does not compare equal to null.
		/// </summary>
		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Unity's ToString adds the type in brackets after the name; this stub returns the name
		/// alone.
		/// </summary>
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		public static Object Instantiate(Object original, Transform parent) {
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = source.Clone(parent);
			return original is Component ? (Object)copy.GetComponent(original.GetType()) : copy;
		}

		/// <summary>
		/// Destruction happens at once, with OnDisable and OnDestroy run during the call, where
		/// Unity waits until the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj == null || obj.destroyed) {
				return;
			}
			if (obj is Component && !(obj is Transform)) {
				((Component)obj).gameObject.RemoveComponent((Component)obj);
				return;
			}
			GameObject go = obj is Transform ? ((Transform)obj).gameObject : (GameObject)obj;
			go.DestroyTree();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool active = true;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool isAsset) {
			this.name = name;
			this.isAsset = isAsset;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (active == value) {
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (!isAsset && was != now) {
				Activation(now);
			}
		}

		// Runs OnEnable/OnDisable over every object of the subtree whose own state lets the change reach it.
		internal void Activation(bool now) {
			foreach (GameObject go in SubtreeReachedBy(this)) {
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) {
						if (now) {
							mb.Activated();
						} else {
							mb.Deactivated();
						}
					}
				}
			}
		}

		static IEnumerable<GameObject> SubtreeReachedBy(GameObject root) {
			yield return root;
			foreach (Transform child in root.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					foreach (GameObject go in SubtreeReachedBy(child.gameObject)) {
						yield return go;
					}
				}
			}
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>
		/// Inactive children are searched too, unlike Unity's default, which skips inactive
		/// objects.
		/// </summary>
		public T GetComponentInChildren<T>() {
			T found = GetComponent<T>();
			if (found != null) {
				return found;
			}
			foreach (Transform child in transform.children) {
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = CreateComponent(type);
			if (!isAsset && activeInHierarchy && c is MonoBehaviour) {
				((MonoBehaviour)c).Activated();
			}
			return c;
		}

		internal Component CreateComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && !isAsset) {
				FrameLoop.behaviours.Add((MonoBehaviour)c);
			}
			return c;
		}

		internal void RemoveComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isAsset) {
				if (activeInHierarchy) {
					mb.Deactivated();
				}
				mb.Call("OnDestroy");
				FrameLoop.behaviours.Remove(mb);
			}
			c.destroyed = true;
			components.Remove(c);
		}

		internal void DestroyTree() {
			if (!isAsset && activeInHierarchy) {
				Activation(false);
			}
			Transform parent = transform.parent;
			if (parent != null) {
				parent.children.Remove(transform);
				transform.parent = null;
			}
			DestroySubtree(this);
		}

		static void DestroySubtree(GameObject go) {
			foreach (Transform child in go.transform.children.ToArray()) {
				DestroySubtree(child.gameObject);
			}
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !go.isAsset) {
					mb.Call("OnDestroy");
					FrameLoop.behaviours.Remove(mb);
				}
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		// SendMessage calls the named method, private ones too, with no parameter or with the one given,
		// on every component of an active object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).CallMessage(methodName, value)) {
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Instantiate: a deep copy of the tree, serialized fields copied with references inside the copy
		// remapped to their copies; then Awake and OnEnable run on what is active.
		internal GameObject Clone(Transform parent) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(this, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					SerializedFields.Copy(pair.Key, pair.Value, map);
				}
			}
			if (parent != null) {
				copy.transform.SetParent(parent, false);
			}
			if (copy.activeInHierarchy) {
				copy.Activation(true);
			}
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			// The copy keeps the source's name unchanged, where Unity appends (Clone) to the name
			// of the copied root.
			GameObject copy = new GameObject(source.name, false);
			copy.active = source.active;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (!(c is Transform)) {
					map[c] = copy.CreateComponent(c.GetType());
				}
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.parent = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
	}

	// Positions add up along the parents; rotation and scale are not applied to children.
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; internal set; }
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays) {
			bool was = gameObject.activeInHierarchy;
			Vector3 world = position;
			if (parent != null) {
				parent.children.Remove(this);
			}
			parent = newParent;
			if (parent != null) {
				parent.children.Add(this);
			}
			if (worldPositionStays) {
				position = world;
			}
			bool now = gameObject.activeInHierarchy;
			if (!gameObject.isAsset && was != now) {
				gameObject.Activation(now);
			}
		}

		// "a/b/c": each step is the first child of that name; "a[2]" is the third child named a.
		public Transform Find(string path) {
			Transform current = this;
			foreach (string step in path.Split('/')) {
				string childName = step;
				int nth = 0;
				// The [n] suffix is read only by this stub; Unity's Find would look for a child
				// literally named a[2].
				int bracket = step.IndexOf('[');
				if (bracket > 0 && step.EndsWith("]")) {
					childName = step.Substring(0, bracket);
					nth = int.Parse(step.Substring(bracket + 1, step.Length - bracket - 2));
				}
				Transform found = null;
				foreach (Transform child in current.children) {
					if (child.gameObject.name == childName && nth-- == 0) {
						found = child;
						break;
					}
				}
				if (found == null) {
					return null;
				}
				current = found;
			}
			return current;
		}

		// The path of this object from the root of its tree, as Find reads it.
		public string GetPath() {
			if (parent == null) {
				return name;
			}
			int nth = 0;
			foreach (Transform sibling in parent.children) {
				if (sibling == this) {
					break;
				}
				if (sibling.name == name) {
					nth++;
				}
			}
			return parent.GetPath() + "/" + name + (nth > 0 ? "[" + nth + "]" : "");
		}
	}

	static class SerializedFields
	{
		// Unity serializes public fields and [SerializeField] private ones; others keep their initial values.
		internal static IEnumerable<FieldInfo> Of(Type type) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType)) {
						yield return f;
					}
				}
			}
		}

		internal static void Copy(Object source, Object target, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in Of(source.GetType())) {
				f.SetValue(target, CopyValue(f.GetValue(source), map));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map) {
			Object obj = value as Object;
			if (obj != null) {
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			// Any other reference, such as an instance of a serializable class, is shared between
			// the original and the copy, where Unity's Instantiate copies its contents.
			return value;
		}
	}
}
