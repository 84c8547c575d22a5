// Stand-in for UnityEngine (not the engine): Resources.Load of a view, a JSON file in Assets/Resources
// that names its objects, their first active state, their components by type name, and the serialized
// fields bound to other objects by path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
		static Dictionary<string, Type> types;

		public static T Load<T>(string path) where T : Object {
			GameObject prefab = Load(path) as GameObject;
			if (prefab == null || typeof(T) == typeof(GameObject)) {
				return prefab as T;
			}
			return (T)(object)prefab.GetComponent(typeof(T));
		}

		public static Object Load(string path) {
			GameObject prefab;
			if (!loaded.TryGetValue(path, out prefab)) {
				string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
				if (!File.Exists(file)) {
					return null;
				}
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
					List<KeyValuePair<Component, JsonElement>> bindings = new List<KeyValuePair<Component, JsonElement>>();
					prefab = Build(doc.RootElement, null, bindings);
					foreach (KeyValuePair<Component, JsonElement> binding in bindings) {
						Bind(prefab, binding.Key, binding.Value);
					}
				}
				loaded[path] = prefab;
			}
			return prefab;
		}

		static GameObject Build(JsonElement element, Transform parent, List<KeyValuePair<Component, JsonElement>> bindings) {
			GameObject go = new GameObject(element.GetProperty("name").GetString(), true);
			JsonElement value;
			if (element.TryGetProperty("active", out value)) {
				go.SetActive(value.GetBoolean());
			}
			if (parent != null) {
				go.transform.SetParent(parent, false);
			}
			if (element.TryGetProperty("components", out value)) {
				foreach (JsonProperty component in value.EnumerateObject()) {
					Component c = go.CreateComponent(FindType(component.Name));
					bindings.Add(new KeyValuePair<Component, JsonElement>(c, component.Value));
				}
			}
			if (element.TryGetProperty("children", out value)) {
				foreach (JsonElement child in value.EnumerateArray()) {
					Build(child, go.transform, bindings);
				}
			}
			return go;
		}

		static Type FindType(string typeName) {
			if (types == null) {
				types = new Dictionary<string, Type>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] all;
					try {
						all = assembly.GetTypes();
					} catch (ReflectionTypeLoadException e) {
						all = e.Types.Where(t => t != null).ToArray();
					}
					foreach (Type t in all) {
						if (typeof(Component).IsAssignableFrom(t) && !types.ContainsKey(t.Name)) {
							types[t.Name] = t;
						}
					}
				}
			}
			Type type;
			if (!types.TryGetValue(typeName, out type)) {
				throw new InvalidOperationException("No component type " + typeName);
			}
			return type;
		}

		// A field of an object type takes a path from the view's root ("" is the root); others take the JSON value.
		static void Bind(GameObject root, Component component, JsonElement fields) {
			if (fields.ValueKind != JsonValueKind.Object) {
				return;
			}
			foreach (JsonProperty field in fields.EnumerateObject()) {
				FieldInfo f = SerializedFields.Of(component.GetType()).FirstOrDefault(x => x.Name == field.Name);
				if (f == null) {
					throw new InvalidOperationException(component.GetType().Name + " has no serialized field " + field.Name);
				}
				f.SetValue(component, Value(root, f.FieldType, field.Value));
			}
		}

		static object Value(GameObject root, Type type, JsonElement value) {
			if (typeof(Object).IsAssignableFrom(type)) {
				Transform t = value.GetString() == "" ? root.transform : root.transform.Find(value.GetString());
				if (t == null) {
					throw new InvalidOperationException(root.name + " has no object " + value.GetString());
				}
				if (type == typeof(GameObject)) {
					return t.gameObject;
				}
				return t.gameObject.GetComponent(type);
			}
			if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType())) {
				JsonElement[] items = value.EnumerateArray().ToArray();
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) {
					array.SetValue(Value(root, type.GetElementType(), items[i]), i);
				}
				return array;
			}
			return JsonSerializer.Deserialize(value.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
		}
	}
}
