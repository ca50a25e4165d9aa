// Part of the engine stand-in: builds prefabs and levels from the plain view files (<path>.prefab, JSON) and gives null component fields blank children.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	static class Views
	{
		/// <summary>Builds a view file as a prefab asset: a tree that runs no lifecycle until instantiated.</summary>
		internal static GameObject Build(string json, string path)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				var pending = new List<KeyValuePair<Component, JsonElement>>();
				var all = new List<Component>();
				string last = path.Substring(path.LastIndexOf('/') + 1);
				GameObject root = BuildNode(doc.RootElement, last, pending, all);
				Func<string, Type, Object> resolve = (p, t) => Resolve(root, p, t);
				foreach (var pair in pending) Serialization.Fill(pair.Key, pair.Value, resolve);
				foreach (Component c in all) Wiring.Wire(c, 0, null);
				return root;
			}
		}

		static GameObject BuildNode(JsonElement node, string defaultName, List<KeyValuePair<Component, JsonElement>> pending, List<Component> all)
		{
			GameObject go;
			if (node.TryGetProperty("prefab", out JsonElement prefab))
			{
				var asset = Resources.Load(prefab.GetString(), typeof(GameObject)) as GameObject;
				if (asset == null) throw new Exception("view '" + prefab.GetString() + "' not found");
				go = Cloner.Copy(asset, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
			}
			else go = new GameObject(defaultName, false);
			if (node.TryGetProperty("name", out JsonElement name)) go.name = name.GetString();
			if (node.TryGetProperty("active", out JsonElement active)) go.m_ActiveSelf = active.GetBoolean();
			if (node.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
			if (node.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement ce in comps.EnumerateArray())
				{
					string typeName = ce.ValueKind == JsonValueKind.String ? ce.GetString() : ce.GetProperty("type").GetString();
					Type type = TypeIndex.Find(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) throw new Exception("no component class '" + typeName + "'");
					Component c = go.GetComponent(type);
					if (c == null || c.GetType() != type)
					{
						var added = new List<Component>();
						c = Engine.CreateComponent(go, type, added);
						all.AddRange(added);
					}
					if (ce.ValueKind != JsonValueKind.Object) continue;
					if (ce.TryGetProperty("enabled", out JsonElement en) && c is Behaviour b) b.m_Enabled = en.GetBoolean();
					if (ce.TryGetProperty("fields", out JsonElement fields)) pending.Add(new KeyValuePair<Component, JsonElement>(c, fields));
				}
			if (node.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement ch in children.EnumerateArray())
					Cloner.Link(BuildNode(ch, "GameObject", pending, all), go);
			return go;
		}

		/// <summary>A reference written in a view: a path from the view's root ("" is the root, "A/B" a child), ":Class" picking a component;
		/// a path not in the view is loaded from Resources (a prefab or an asset).</summary>
		static Object Resolve(GameObject root, string path, Type type)
		{
			string className = null;
			int colon = path.LastIndexOf(':');
			if (colon >= 0) { className = path.Substring(colon + 1); path = path.Substring(0, colon); }
			Type want = className != null ? TypeIndex.Find(className) ?? type : type;
			if (type == typeof(Object))
			{
				// an Object field (an NGUI EventDelegate parameter): the object of the view, or with ":Class" its component
				Transform t0 = path == "" || path == "." ? root.transform : root.transform.Find(path);
				if (t0 != null) return className != null ? (Object)t0.gameObject.GetComponent(want) : t0.gameObject;
			}
			if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
			{
				Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
				if (t != null) return type == typeof(GameObject) ? t.gameObject : t.gameObject.GetComponent(want);
				if (type == typeof(GameObject)) return Resources.Load(path, typeof(GameObject));
				return (Resources.Load(path, typeof(GameObject)) as GameObject)?.GetComponent(want);
			}
			return Resources.Load(path, want);
		}

		/// <summary>Puts a level's view into the scene as a live root object (keeping the view's name).</summary>
		internal static GameObject Place(GameObject asset, string name)
		{
			GameObject go = Cloner.Copy(asset, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
			go.name = name;
			Engine.MakeLive(go);
			return go;
		}
	}

	/// <summary>A serialized Component field left null gets a blank child object of that type, named after the field, wired the same way a few levels down.</summary>
	static class Wiring
	{
		const int MaxDepth = 3;

		internal static void Wire(Component c, int depth, List<GameObject> created)
		{
			if (depth >= MaxDepth || c.m_Destroyed) return;
			foreach (FieldInfo f in Serialization.SerializedFields(c.GetType()))
			{
				Type t = f.FieldType;
				if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.ContainsGenericParameters) continue;
				if (f.IsDefined(typeof(HideInInspector), false)) continue; // not wired in the inspector: stays null, as the code sets it
				if ((Object)f.GetValue(c) != null) continue;
				var child = new GameObject(f.Name, false);
				Cloner.Link(child, c.gameObject);
				created?.Add(child);
				var added = new List<Component>();
				f.SetValue(c, t == typeof(Transform) ? child.transform : Engine.CreateComponent(child, t, added));
				foreach (Component a in added) Wire(a, depth + 1, null);
			}
		}
	}
}
