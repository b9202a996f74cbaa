// Stand-in for the JSONObject Unity asset: a JSON tree (objects keep keys and values in two parallel lists), parsed through System.Text.Json, printed compactly.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject {
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

	public Type type;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;
	public long i;
	public bool b;
	bool isInt;

	public JSONObject(Type t) { type = t; }

	// unparsable text gives a NULL object
	public JSONObject(string text) {
		try {
			using (var doc = JsonDocument.Parse(text)) Load(doc.RootElement);
		} catch (JsonException) { type = Type.NULL; }
	}

	void Load(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (var p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(Child(p.Value)); }
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (var x in e.EnumerateArray()) list.Add(Child(x));
				break;
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				isInt = e.TryGetInt64(out i);
				n = isInt ? i : e.GetSingle();
				if (!isInt) i = (long)n;
				break;
			case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
			default: type = Type.NULL; break;
		}
	}
	static JSONObject Child(JsonElement e) { var o = new JSONObject(Type.NULL); o.Load(e); return o; }

	static JSONObject Of(long v) => new JSONObject(Type.NUMBER) { n = v, i = v, isInt = true };
	static JSONObject Of(string v) => new JSONObject(v == null ? Type.NULL : Type.STRING) { str = v };

	public int Count => list.Count;
	public JSONObject this[int index] => list[index];
	public static implicit operator bool(JSONObject o) => o != null;

	public void Add(JSONObject v) { if (type == Type.NULL) type = Type.ARRAY; list.Add(v); }
	public void Add(long v) => Add(Of(v));

	// turns this into an OBJECT (an array's elements get their indices as keys); a field of that name is replaced
	public void AddField(string name, JSONObject v) {
		if (type != Type.OBJECT) {
			keys.Clear();
			for (int k = 0; k < list.Count; k++) keys.Add(k.ToString(CultureInfo.InvariantCulture));
			type = Type.OBJECT;
		}
		// Here a field that already has this name is replaced. The library's AddField appends a
		// second entry with the same key, and its SetField is the call that replaces.
		int at = keys.IndexOf(name);
		if (at >= 0) list[at] = v;
		else { keys.Add(name); list.Add(v); }
	}
	public void AddField(string name, long v) => AddField(name, Of(v));
	public void AddField(string name, string v) => AddField(name, Of(v));

	public JSONObject GetField(string name) {
		int at = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return at < 0 ? null : list[at];
	}
	JSONObject Field(string name, Type t) { var f = GetField(name); return f != null && f.type == t ? f : null; }

	public bool GetField(ref string v, string name) { var f = Field(name, Type.STRING); if (f != null) v = f.str; return f != null; }
	public bool GetField(ref int v, string name) { var f = Field(name, Type.NUMBER); if (f != null) v = (int)f.i; return f != null; }
	public bool GetField(ref uint v, string name) { var f = Field(name, Type.NUMBER); if (f != null) v = (uint)f.i; return f != null; }

	public string Print() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
	public override string ToString() => Print();

	static void Quote(StringBuilder sb, string s) => sb.Append('"').Append(JsonEncodedText.Encode(s).Value).Append('"');
	void Write(StringBuilder sb) {
		switch (type) {
			case Type.STRING: Quote(sb, str); break;
			case Type.NUMBER: sb.Append(isInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture)); break;
			case Type.BOOL: sb.Append(b ? "true" : "false"); break;
			case Type.BAKED: sb.Append(str); break;
			case Type.OBJECT:
			case Type.ARRAY:
				bool obj = type == Type.OBJECT;
				sb.Append(obj ? '{' : '[');
				for (int k = 0; k < list.Count; k++) {
					if (k > 0) sb.Append(',');
					if (obj) { Quote(sb, keys[k]); sb.Append(':'); }
					list[k].Write(sb);
				}
				sb.Append(obj ? '}' : ']');
				break;
			default: sb.Append("null"); break;
		}
	}
}
