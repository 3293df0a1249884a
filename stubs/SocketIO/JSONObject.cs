// Stand-in for JSONObject of the Socket.IO client for Unity: a JSON value; parsing is handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, BOOL, OBJECT, ARRAY }

	static readonly JsonSerializerOptions quote = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	Type type;
	string literal = "null";	// the text of a number, bool or null
	public string str;
	readonly List<string> keys = new List<string>();
	readonly List<JSONObject> list = new List<JSONObject>();

	public JSONObject(Type t) { type = t; }
	// Empty text gives a null value, as JSONObject does (EventBannerData reads an unset PlayerPrefs key so).
	public JSONObject(string json) { if (!string.IsNullOrWhiteSpace(json)) Set(JsonDocument.Parse(json).RootElement); }
	JSONObject(JsonElement e) { Set(e); }
	JSONObject(Type t, string text) { type = t; if (t == Type.STRING) str = text; else literal = text; }

	void Set(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement i in e.EnumerateArray()) list.Add(new JSONObject(i));
				break;
			// str holds the unescaped text here, and ToString escapes it again. JSONObject instead
			// keeps a string as written in the JSON, escapes and all, and prints it between quotes
			// unchanged.
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			// A number keeps its exact text, so ToString gives it back as parsed. JSONObject
			// instead keeps it as a float and prints that float.
			case JsonValueKind.Number: type = Type.NUMBER; literal = e.GetRawText(); break;
			case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; literal = e.GetRawText(); break;
		}
	}

	public static implicit operator bool(JSONObject o) { return o != null; }

	public int Count { get { return list.Count; } }
	public JSONObject this[int index] { get { return list[index]; } }
	public JSONObject this[string key] { get { return GetField(key); } }

	public JSONObject GetField(string key) { int i = keys.IndexOf(key); return i < 0 ? null : list[i]; }
	public bool HasField(string key) { return keys.Contains(key); }
	public void RemoveField(string key) { int i = keys.IndexOf(key); if (i >= 0) { keys.RemoveAt(i); list.RemoveAt(i); } }

	public void AddField(string key, JSONObject value) { if (type == Type.NULL) type = Type.OBJECT; keys.Add(key); list.Add(value ?? new JSONObject(Type.NULL)); }
	public void AddField(string key, string value) { AddField(key, new JSONObject(Type.STRING, value)); }
	public void AddField(string key, int value) { AddField(key, Num(value)); }
	public void AddField(string key, float value) { AddField(key, Num(value)); }
	public void AddField(string key, bool value) { AddField(key, Bool(value)); }

	public void Add(JSONObject value) { if (type == Type.NULL) type = Type.ARRAY; list.Add(value ?? new JSONObject(Type.NULL)); }
	public void Add(string value) { Add(new JSONObject(Type.STRING, value)); }
	public void Add(int value) { Add(Num(value)); }
	public void Add(float value) { Add(Num(value)); }
	public void Add(bool value) { Add(Bool(value)); }

	static JSONObject Num(IFormattable value) { return new JSONObject(Type.NUMBER, value.ToString(value is float ? "R" : null, CultureInfo.InvariantCulture)); }
	static JSONObject Bool(bool value) { return new JSONObject(Type.BOOL, value ? "true" : "false"); }

	public override string ToString()
	{
		if (type == Type.STRING)
			return JsonSerializer.Serialize(str, quote);
		if (type != Type.OBJECT && type != Type.ARRAY)
			return literal;
		StringBuilder sb = new StringBuilder(type == Type.OBJECT ? "{" : "[");
		for (int i = 0; i < list.Count; i++)
		{
			if (i > 0) sb.Append(',');
			if (type == Type.OBJECT) sb.Append(JsonSerializer.Serialize(keys[i], quote)).Append(':');
			sb.Append(list[i].ToString());
		}
		return sb.Append(type == Type.OBJECT ? "}" : "]").ToString();
	}
}
