// Stand-in for MiniJSON, which no registry serves: hands the parsing on to System.Text.Json and
// gives MiniJSON's types (Dictionary<string, object>, List<object>, string, long, double, bool, null).
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		/// <summary>
		/// null for text that is not JSON.
		/// </summary>
		public static object Deserialize(string json) {
			try {
				using(JsonDocument document = JsonDocument.Parse(json)) {
					return convert(document.RootElement);
				}
			} catch(JsonException) {
				return null;
			}
		}

		private static object convert(JsonElement element) {
			switch(element.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> members = new Dictionary<string, object>();
					foreach(JsonProperty property in element.EnumerateObject()) {
						members[property.Name] = convert(property.Value);
					}
					return members;
				case JsonValueKind.Array:
					List<object> items = new List<object>();
					foreach(JsonElement item in element.EnumerateArray()) {
						items.Add(convert(item));
					}
					return items;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long whole;
					return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
