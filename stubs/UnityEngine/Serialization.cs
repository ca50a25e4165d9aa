// Part of the engine stand-in: Unity's field serialization rules, field values read from JSON, and field copies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type; base classes' first.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] found)) return found;
			var list = new List<FieldInfo>();
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					// The backing fields of auto-properties are always skipped here, even when
					// marked [field: SerializeField], which Unity serializes.
					if (f.IsInitOnly || f.IsNotSerialized || f.Name.Contains("<")) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (IsSerializable(f.FieldType)) list.Add(f);
				}
			found = list.ToArray();
			s_Fields[type] = found;
			return found;
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType()) && !t.GetElementType().IsArray;
			// A List whose element is itself a List or an array passes this check, though Unity
			// serializes no nested collections.
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.ContainsGenericParameters) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsSerializable;
		}

		internal static object NewInstance(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			return t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// ---------------- JSON ----------------

		/// <summary>Sets the target's fields (any visibility) or settable properties named in a JSON object. A string given for a UnityEngine.Object member is passed to resolve(path, type).</summary>
		internal static void Fill(object target, JsonElement json, Func<string, Type, Object> resolve)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			Type type = target.GetType();
			foreach (JsonProperty p in json.EnumerateObject())
			{
				FieldInfo f = FindField(type, p.Name);
				if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, resolve)); continue; }
				PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (prop != null && prop.CanWrite) { prop.SetValue(target, Convert(p.Value, prop.PropertyType, resolve)); continue; }
				Debug.LogWarning("No field or property '" + p.Name + "' on " + type.Name);
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsInitOnly) return f;
			}
			return null;
		}

		internal static object Convert(JsonElement v, Type t, Func<string, Type, Object> resolve)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			Type nullable = Nullable.GetUnderlyingType(t);
			if (nullable != null) t = nullable;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(object)) return v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (t.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString(), true);
				return Enum.ToObject(t, v.GetInt64());
			}
			if (t.IsPrimitive || t == typeof(decimal))
			{
				string s = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
				if (t == typeof(char)) return s.Length > 0 ? s[0] : '\0';
				if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
					return System.Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
				return System.Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(t))
				return v.ValueKind == JsonValueKind.String ? resolve(v.GetString(), t) : null;
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				var items = new List<object>();
				foreach (JsonElement e in v.EnumerateArray()) items.Add(Convert(e, et, resolve));
				Array a = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, t.GetGenericArguments()[0], resolve));
				return list;
			}
			object obj = NewInstance(t);
			if (v.ValueKind == JsonValueKind.Array)
			{
				// [x, y, z] for Vector3, [r, g, b, a] for Color...: the public fields in order.
				FieldInfo[] fs = t.GetFields(BindingFlags.Public | BindingFlags.Instance);
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) { if (i < fs.Length) fs[i].SetValue(obj, Convert(e, fs[i].FieldType, resolve)); i++; }
			}
			else Fill(obj, v, resolve);
			if (obj is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
			return obj;
		}

		// ---------------- Instantiate ----------------

		/// <summary>Copies the serialized fields of src into dst; references to objects of the copied tree are mapped to their copies.</summary>
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field of a serializable plain class stays null in the copy, whereas Unity's
			// serializer gives such a field a new default instance.
			if (v == null) return null;
			Type t = v.GetType();
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (depth > 10) return null;
			if (v is Array a)
			{
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return c;
			}
			if (v is IList list)
			{
				var c = (IList)Activator.CreateInstance(t);
				foreach (object e in list) c.Add(Copy(e, map, depth + 1));
				return c;
			}
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return v;
			object copy = t.IsValueType ? v : NewInstance(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
