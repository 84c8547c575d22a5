// Stand-in for the JsonFx library (JsonFx.Json): JsonWriter and JsonReader hand on to System.Text.Json over public fields only.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace JsonFx.Json {
	internal static class JsonFxOptions {
		// Public fields are the data; properties (record, currentLevel, StarCount...) are never written or read.
		public static readonly JsonSerializerOptions Options = Create();

		private static JsonSerializerOptions Create() {
			DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(DropProperties);
			JsonSerializerOptions options = new JsonSerializerOptions();
			options.TypeInfoResolver = resolver;
			options.IncludeFields = true;
			options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault;
			options.WriteIndented = false;
			return options;
		}

		private static void DropProperties(JsonTypeInfo typeInfo) {
			if (typeInfo.Kind != JsonTypeInfoKind.Object) {
				return;
			}
			for (int i = typeInfo.Properties.Count - 1; i >= 0; i--) {
				if (typeInfo.Properties[i].AttributeProvider is PropertyInfo) {
					typeInfo.Properties.RemoveAt(i);
				}
			}
		}
	}

	public class JsonWriter {
		public static string Serialize(object value) {
			if (value == null) {
				return "null";
			}
			return JsonSerializer.Serialize(value, value.GetType(), JsonFxOptions.Options);
		}
	}

	public class JsonReader {
		public static T Deserialize<T>(string value) {
			return JsonSerializer.Deserialize<T>(value, JsonFxOptions.Options);
		}
	}
}
