// Part of the engine stand-in: finds game and plug-in classes by name across the loaded assemblies (the view files name components by class).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class TypeIndex
	{
		static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();
		static int s_AssemblyCount = -1;

		/// <summary>A UnityEngine.Object class by its name or full name; null if none.</summary>
		internal static Type Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (s_Cache.TryGetValue(name, out Type t)) return t;
			LoadReferenced();
			Type byName = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type x in types)
				{
					if (x == null || !typeof(Object).IsAssignableFrom(x)) continue;
					if (x.FullName == name) { byName = x; break; }
					if (byName == null && x.Name == name) byName = x;
				}
				if (byName != null && byName.FullName == name) break;
			}
			if (byName != null) s_Cache[name] = byName;
			return byName;
		}

		/// <summary>Loads the assemblies the loaded ones reference (the game's classes may not be loaded yet).</summary>
		static void LoadReferenced()
		{
			Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
			if (loaded.Length == s_AssemblyCount) return;
			var seen = new HashSet<string>();
			var queue = new Queue<Assembly>(loaded);
			foreach (Assembly a in loaded) seen.Add(a.GetName().Name);
			while (queue.Count > 0)
			{
				foreach (AssemblyName r in queue.Dequeue().GetReferencedAssemblies())
				{
					if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib" || !seen.Add(r.Name)) continue;
					try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
				}
			}
			s_AssemblyCount = AppDomain.CurrentDomain.GetAssemblies().Length;
		}
	}
}
