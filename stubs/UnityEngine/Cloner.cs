// Part of the engine stand-in: Object.Instantiate (copies an object tree with its serialized fields).
using System.Collections.Generic;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new System.ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy(src, map);
			root.name = src.name + "(Clone)";
			if (parent != null) Link(root, parent.gameObject);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (parent == null || parent.gameObject.m_Live) Engine.MakeLive(root);
			return map[original];
		}

		/// <summary>A copy of the tree that is not live yet (no lifecycle has run), its serialized fields copied.</summary>
		internal static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject root = CopyTree(src, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) Serialization.CopyFields(c, pair.Value, map, 0);
			// Only the copies get OnAfterDeserialize, and the originals get no OnBeforeSerialize,
			// whereas Unity serializes the original when it instantiates.
			foreach (Object o in map.Values) if (o is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
			return root;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name, false) { layer = src.layer };
			dst.m_ActiveSelf = src.m_ActiveSelf;
			Transform st = src.transform, dt = dst.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			map[src] = dst; map[st] = dt;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = Engine.CreateComponent(dst, c.GetType(), null, false);
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				map[c] = copy;
			}
			foreach (Transform child in st.m_Children) Link(CopyTree(child.gameObject, map), dst);
			return dst;
		}

		/// <summary>Puts a not yet live object under a parent without running any lifecycle method.</summary>
		internal static void Link(GameObject child, GameObject parent)
		{
			child.transform.m_Parent = parent.transform;
			parent.transform.m_Children.Add(child.transform);
		}
	}
}
