// Stand-in for the SimpleJSON plug-in, handed on to System.Text.Json. A missing key or index reads
// as an empty node.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) { return new JSONNode(JsonDocument.Parse(text).RootElement); }
	}

	public class JSONNode
	{
		readonly JsonElement element;

		internal JSONNode(JsonElement element) { this.element = element; }

		public JSONNode this[string key]
		{
			get { return new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement found) ? found : default); }
		}

		public JSONNode this[int index]
		{
			get { return new JSONNode(index >= 0 && index < Count ? element[index] : default); }
		}

		/// <summary>
		/// An object counts 0 in this stub, whereas SimpleJSON's Count gives an object's number of
		/// keys.
		/// </summary>
		public int Count { get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; } }

		public string Value
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.String: return element.GetString();
					case JsonValueKind.Undefined: case JsonValueKind.Null: return "";
					default: return element.GetRawText();
				}
			}
		}

		public int AsInt { get { return int.TryParse(Value, out int value) ? value : 0; } }
		/// <summary>
		/// Non-empty text other than true or false gives false here, whereas SimpleJSON gives true.
		/// </summary>
		public bool AsBool { get { return bool.TryParse(Value, out bool value) && value; } }

		public override string ToString() { return Value; }
	}
}
