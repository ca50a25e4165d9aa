// Stand-in for NGUI's EventDelegate: a handler given as a delegate, or as a target component and method name called by reflection with its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// One argument of a method called by name: the value of obj's member `field`, or obj itself.
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public object value
		{
			get
			{
				if (obj != null && !string.IsNullOrEmpty(field))
				{
					Type type = obj.GetType();
					PropertyInfo prop = type.GetProperty(field);
					if (prop != null) return prop.GetValue(obj, null);
					FieldInfo fi = type.GetField(field);
					if (fi != null) return fi.GetValue(obj);
				}
				return obj;
			}
		}
	}

	public bool oneShot;

	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;
	[SerializeField] private Parameter[] mParameters;
	private Callback mCallback;
	private MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mMethod = null; mParameters = null; mCallback = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mMethod = null; mParameters = null; mCallback = null; }
	}

	// One per parameter of the target's method, made once the target and method name are known.
	public Parameter[] parameters
	{
		get
		{
			MethodInfo m = method;
			int n = (m != null) ? m.GetParameters().Length : 0;
			if (mParameters == null || mParameters.Length != n)
			{
				Parameter[] ps = new Parameter[n];
				for (int i = 0; i < n; ++i)
				{
					ps[i] = (mParameters != null && i < mParameters.Length && mParameters[i] != null) ? mParameters[i] : new Parameter();
				}
				mParameters = ps;
			}
			return mParameters;
		}
	}

	public bool isValid
	{
		get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	private MethodInfo method
	{
		get
		{
			if (mMethod == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
			{
				for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == mMethodName) { mMethod = m; break; }
					}
				}
			}
			return mMethod;
		}
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null) return false;
		MethodInfo m = method;
		if (m == null)
		{
			Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget.GetType().Name);
			return false;
		}
		Parameter[] ps = parameters;
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; ++i) args[i] = ps[i].value;
		m.Invoke(mTarget, args);
		return true;
	}

	private bool SameAs(EventDelegate del)
	{
		if (mCallback != null || del.mCallback != null) return mCallback == del.mCallback;
		return mTarget == del.mTarget && mMethodName == del.mMethodName;
	}

	// Runs each valid handler of the list; a one-shot handler is removed once run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.InnerException ?? ex);
				}
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
		{
			foreach (EventDelegate del in list)
			{
				if (del != null && del.isValid) return true;
			}
		}
		return false;
	}

	// Replaces every handler of the list with this one.
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		return Add(list, del, oneShot);
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		return Add(list, ev, ev.oneShot);
	}

	// A handler already in the list (same delegate, or same target and method) is not added twice.
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
		{
			if (del != null && del.SameAs(ev)) return del;
		}
		ev.oneShot = oneShot;
		list.Add(ev);
		return ev;
	}
}
