// Stands in for the platform SDK (hive): its bundled JSONObject parser, handed on to Newtonsoft.Json (JToken/JObject).
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace hive
{
	public class JSONObject
	{
		public delegate void FieldNotFound(string name);

		// null until a field or an element is added (the SDK's NULL object).
		JToken m_token;

		public JSONObject()
		{
		}

		internal JSONObject(JToken token)
		{
			m_token = token;
		}

		internal static JSONObject Parse(string json)
		{
			return new JSONObject(JToken.Parse(json));
		}

		internal JToken Token
		{
			get { return m_token; }
		}

		public bool IsNull
		{
			get { return m_token == null || m_token.Type == JTokenType.Null; }
		}

		public bool IsArray
		{
			get { return m_token is JArray; }
		}

		/// <summary>Number of fields of an object or elements of an array; 0 otherwise.</summary>
		public int Count
		{
			get
			{
				JObject obj = m_token as JObject;
				if (obj != null)
					return obj.Count;
				JArray arr = m_token as JArray;
				if (arr != null)
					return arr.Count;
				return 0;
			}
		}

		/// <summary>The field values of an object or the elements of an array, each wrapping the live child.</summary>
		public List<JSONObject> list
		{
			get
			{
				List<JSONObject> result = new List<JSONObject>();
				JObject obj = m_token as JObject;
				if (obj != null)
				{
					foreach (JProperty prop in obj.Properties())
						result.Add(new JSONObject(prop.Value));
				}
				JArray arr = m_token as JArray;
				if (arr != null)
				{
					foreach (JToken item in arr)
						result.Add(new JSONObject(item));
				}
				return result;
			}
		}

		/// <summary>The field's value, or null when this is not an object or has no such field.</summary>
		public JSONObject GetField(string name)
		{
			JToken value;
			if (!TryGetValue(name, out value))
				return null;
			return new JSONObject(value);
		}

		public bool GetField(ref string field, string name, FieldNotFound fail = null)
		{
			JToken value;
			if (TryGetValue(name, out value))
			{
				if (value.Type == JTokenType.Null)
					field = null;
				else if (value is JValue)
					field = Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture);
				else
					field = value.ToString(Formatting.None);
				return true;
			}
			return NotFound(name, fail);
		}

		public bool GetField(ref int field, string name, FieldNotFound fail = null)
		{
			double number;
			if (TryGetNumber(name, out number))
			{
				field = (int)number;
				return true;
			}
			return NotFound(name, fail);
		}

		public bool GetField(ref long field, string name, FieldNotFound fail = null)
		{
			JToken value;
			if (TryGetValue(name, out value) && value.Type == JTokenType.Integer)
			{
				field = value.Value<long>();
				return true;
			}
			double number;
			if (TryGetNumber(name, out number))
			{
				field = (long)number;
				return true;
			}
			return NotFound(name, fail);
		}

		public bool GetField(ref double field, string name, FieldNotFound fail = null)
		{
			double number;
			if (TryGetNumber(name, out number))
			{
				field = number;
				return true;
			}
			return NotFound(name, fail);
		}

		public bool GetField(ref bool field, string name, FieldNotFound fail = null)
		{
			JToken value;
			if (TryGetValue(name, out value) && value.Type == JTokenType.Boolean)
			{
				field = value.Value<bool>();
				return true;
			}
			return NotFound(name, fail);
		}

		public void AddField(string name, string value)
		{
			SetField(name, value == null ? JValue.CreateNull() : new JValue(value));
		}

		public void AddField(string name, int value)
		{
			SetField(name, new JValue(value));
		}

		public void AddField(string name, bool value)
		{
			SetField(name, new JValue(value));
		}

		public void AddField(string name, JSONObject value)
		{
			JToken token = (value == null || value.m_token == null) ? JValue.CreateNull() : value.m_token;
			JToken added = SetField(name, token);
			if (value != null && value.m_token != null)
				value.m_token = added;
		}

		/// <summary>Appends an element; a NULL object becomes an array first.</summary>
		public void Add(string value)
		{
			JArray arr = m_token as JArray;
			if (arr == null)
			{
				arr = new JArray();
				Become(arr);
			}
			arr.Add(value == null ? JValue.CreateNull() : new JValue(value));
		}

		/// <summary>The fields of an object whose values are strings, numbers or booleans, as text.</summary>
		public Dictionary<string, string> ToDictionary()
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			JObject obj = m_token as JObject;
			if (obj == null)
				return result;
			foreach (JProperty prop in obj.Properties())
			{
				JValue value = prop.Value as JValue;
				if (value == null)
					continue;
				switch (value.Type)
				{
					case JTokenType.String:
					case JTokenType.Integer:
					case JTokenType.Float:
					case JTokenType.Boolean:
						result[prop.Name] = Convert.ToString(value.Value, CultureInfo.InvariantCulture);
						break;
				}
			}
			return result;
		}

		public override string ToString()
		{
			if (m_token == null)
				return "null";
			return m_token.ToString(Formatting.None);
		}

		bool TryGetValue(string name, out JToken value)
		{
			value = null;
			JObject obj = m_token as JObject;
			if (obj == null || name == null)
				return false;
			return obj.TryGetValue(name, out value);
		}

		bool TryGetNumber(string name, out double number)
		{
			number = 0;
			JToken value;
			if (!TryGetValue(name, out value))
				return false;
			if (value.Type == JTokenType.Integer || value.Type == JTokenType.Float)
			{
				number = value.Value<double>();
				return true;
			}
			if (value.Type == JTokenType.String)
				return double.TryParse(value.Value<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			return false;
		}

		static bool NotFound(string name, FieldNotFound fail)
		{
			if (fail != null)
				fail(name);
			return false;
		}

		JToken SetField(string name, JToken value)
		{
			JObject obj = m_token as JObject;
			if (obj == null)
			{
				obj = new JObject();
				Become(obj);
			}
			obj[name] = value;
			return obj[name];
		}

		// Changes the kind of this object, keeping its place when it is a child of another.
		void Become(JToken token)
		{
			if (m_token != null && m_token.Parent != null)
				m_token.Replace(token);
			m_token = token;
		}
	}
}
