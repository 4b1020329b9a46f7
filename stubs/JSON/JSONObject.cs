// Stand-in for JSONObject: a JSON tree (objects, arrays, values) parsed and written by Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	Type m_Type;
	List<string> m_Keys;
	JValue m_Value;
	public List<JSONObject> list;
	public string str;
	public bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		Become(t);
	}

	public JSONObject(string json) : this(Parse(json))
	{
	}

	JSONObject(JToken token)
	{
		switch (token)
		{
			case JObject o:
				m_Type = Type.OBJECT;
				m_Keys = o.Properties().Select(p => p.Name).ToList();
				list = o.Properties().Select(p => new JSONObject(p.Value)).ToList();
				break;
			case JArray a:
				m_Type = Type.ARRAY;
				list = a.Select(x => new JSONObject(x)).ToList();
				break;
			default:
				m_Value = (JValue)token;
				m_Type = m_Value.Type switch { JTokenType.String => Type.STRING, JTokenType.Boolean => Type.BOOL, JTokenType.Null => Type.NULL, _ => Type.NUMBER };
				// A number leaves str null and gets no numeric field here, unlike JSONObject,
				// which keeps its value in n.
				str = m_Value.Value as string;
				b = m_Value.Value is bool v && v;
				break;
		}
	}

	static JToken Parse(string json)
	{
		using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
		return JToken.ReadFrom(reader);
	}

	public JSONObject GetField(string name)
	{
		int i = m_Keys?.IndexOf(name) ?? -1;
		return i >= 0 ? list[i] : null;
	}

	public void AddField(string name, string val)
	{
		if (m_Type == Type.NULL)
			Become(Type.OBJECT);
		m_Keys.Add(name);
		list.Add(new JSONObject(new JValue(val)));
	}

	public void Add(JSONObject obj)
	{
		if (m_Type == Type.NULL)
			Become(Type.ARRAY);
		list.Add(obj);
	}

	void Become(Type t)
	{
		m_Type = t;
		list = t == Type.OBJECT || t == Type.ARRAY ? new List<JSONObject>() : null;
		m_Keys = t == Type.OBJECT ? new List<string>() : null;
	}

	JToken ToToken() => m_Type switch
	{
		Type.OBJECT => new JObject(m_Keys.Select((k, i) => new JProperty(k, list[i].ToToken()))),
		Type.ARRAY => new JArray(list.Select(x => x.ToToken())),
		_ => m_Value ?? JValue.CreateNull()
	};

	public override string ToString() => ToToken().ToString(Formatting.None);
}
