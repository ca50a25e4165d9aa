// Stand-in for UnityEngine.Object: names, instance ids, Instantiate/Destroy, and `== null` for destroyed objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		int m_InstanceID = ++s_NextId;
		string m_Name;
		internal bool m_Destroyed;

		public virtual string name { get => m_Name ?? ""; set => m_Name = value; }
		public int GetInstanceID() => m_InstanceID;
		internal Object CloneObject() { var o = (Object)MemberwiseClone(); o.m_InstanceID = ++s_NextId; return o; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : (o == null && IsNull(this));
		public override int GetHashCode() => m_InstanceID;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// ---- instantiation ----
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null, null);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, null, null);
		/// <summary>
		/// worldPositionStays is ignored in this stub, whereas in Unity false keeps the local
		/// transform under parent instead of the world one.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Cloner.Clone(original, parent, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null);

		// ---- destruction ----
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		/// <summary>
		/// Objects other than GameObjects and Components are marked destroyed at once here when t
		/// is not positive, whereas Unity delays every destruction until after the current Update
		/// loop.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject || obj is Component) Engine.ScheduleDestroy(obj, t);
			else if (t <= 0f) obj.m_Destroyed = true;
			else Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Only a root object is kept (a child goes with its root).
			if (go != null && go.transform.parent == null) go.m_DontDestroy = true;
		}

		// ---- search ----
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.LiveObjectsOfType(type))
				if ((o as GameObject ?? ((Component)o).gameObject).activeInHierarchy) return o;
			return null;
		}
	}
}
