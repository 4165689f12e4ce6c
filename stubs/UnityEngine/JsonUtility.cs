// Stands in for the Unity engine: JsonUtility on System.Text.Json. As Unity: public and [SerializeField]
// instance fields (no properties) of [Serializable] classes and of the root object, lists, arrays,
// enums as ints, engine structs (Vector3, Quaternion, Color...) by their fields (x, y, z, w...).
// FromJson fills a new instance field by field, so fields missing from the JSON keep the type's defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			return (T)read(JsonNode.Parse(json), typeof(T), null);
		}

		public static string ToJson(object obj)
		{
			// Unity serializes only a class or struct at the root, but here a primitive, string,
			// list or array is also written, as a bare JSON value or array.
			return obj == null ? "" : write(obj, obj.GetType()).ToJsonString(options);
		}

		static Type element(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static bool engineStruct(Type t) { return t.IsValueType && !t.IsPrimitive && t.Assembly == typeof(JsonUtility).Assembly; }

		static bool composite(Type t)
		{
			if (engineStruct(t)) return true;
			return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static bool supported(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			Type e = element(t);
			if (e != null) return element(e) == null && supported(e);
			return composite(t);
		}

		static List<FieldInfo> fields(Type t)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			bool all = engineStruct(t);
			for (; t != null && t != typeof(object); t = t.BaseType)
			{
				List<FieldInfo> own = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((all || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && supported(f.FieldType))
						own.Add(f);
				list.InsertRange(0, own);
			}
			return list;
		}

		static JsonNode write(object v, Type t)
		{
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
			if (t.IsPrimitive) return JsonSerializer.SerializeToNode(v, t);
			if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
			Type e = element(t);
			if (e != null)
			{
				JsonArray a = new JsonArray();
				if (v != null)
					foreach (object item in (IEnumerable)v)
						a.Add(write(item, e));
				return a;
			}
			// Unity writes a missing object as a default one.
			if (v == null) v = Activator.CreateInstance(t, true);
			JsonObject o = new JsonObject();
			// Fields nest here with no depth limit, while Unity stops serializing past 10 levels
			// of nesting and logs a warning.
			foreach (FieldInfo f in fields(t))
				o[f.Name] = write(f.GetValue(v), f.FieldType);
			return o;
		}

		static object read(JsonNode n, Type t, object existing)
		{
			if (n == null) return existing;
			if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
			if (t.IsPrimitive || t == typeof(string)) return n.Deserialize(t);
			Type e = element(t);
			if (e != null)
			{
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
				foreach (JsonNode item in n.AsArray())
					list.Add(read(item, e, null));
				if (!t.IsArray) return list;
				Array arr = Array.CreateInstance(e, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}
			object o = existing ?? Activator.CreateInstance(t, true);
			JsonObject obj = n.AsObject();
			foreach (FieldInfo f in fields(t))
			{
				JsonNode v;
				if (obj.TryGetPropertyValue(f.Name, out v))
					f.SetValue(o, read(v, f.FieldType, f.GetValue(o)));
			}
			return o;
		}
	}
}
