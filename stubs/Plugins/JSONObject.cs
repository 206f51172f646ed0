// Stand-in for JSONObject (the Unity JSON library): parsing is handed to System.Text.Json; text that does not parse gives an empty object (no fields, no list).
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Has no type field, unlike the library's JSONObject, so null, false and 0 all leave str, n, b,
/// list and keys at their defaults and cannot be told apart.
/// </summary>
public class JSONObject
{
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public float n;
	public bool b;

	public float f { get { return n; } }

	public int Count { get { return list == null ? -1 : list.Count; } }

	public JSONObject this[int index] {
		get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
	}

	JSONObject() { }

	public JSONObject(string str) : this(str, false) { }

	public JSONObject(string str, bool strict)
	{
		if (string.IsNullOrEmpty(str))
			return;
		try {
			using (JsonDocument doc = JsonDocument.Parse(str, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip })) {
				JsonValueKind kind = doc.RootElement.ValueKind;
				if (strict && kind != JsonValueKind.Object && kind != JsonValueKind.Array)
					return;
				Fill(doc.RootElement);
			}
		} catch (JsonException) {
		}
	}

	void Fill(JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.String:
			str = e.GetString();
			break;
		case JsonValueKind.Number:
			n = (float)e.GetDouble();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			b = e.GetBoolean();
			break;
		case JsonValueKind.Array:
			list = new List<JSONObject>();
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(From(item));
			break;
		case JsonValueKind.Object:
			list = new List<JSONObject>();
			keys = new List<string>();
			foreach (JsonProperty p in e.EnumerateObject()) {
				keys.Add(p.Name);
				list.Add(From(p.Value));
			}
			break;
		}
	}

	static JSONObject From(JsonElement e)
	{
		JSONObject o = new JSONObject();
		o.Fill(e);
		return o;
	}

	public JSONObject GetField(string name)
	{
		if (keys == null)
			return null;
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	public static implicit operator bool(JSONObject o)
	{
		return o != null;
	}
}
