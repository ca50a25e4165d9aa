// Part of the MsgPack stand-in: the old plug-in built classes without calling a constructor; this resolver does the same
// for classes that have no parameterless constructor (fields by name, as the contractless resolver writes them).
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using MessagePack;
using MessagePack.Formatters;

namespace MsgPack
{
	internal class FieldMapResolver : IFormatterResolver
	{
		public static readonly IFormatterResolver Instance = new FieldMapResolver();

		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			return Cache<T>.Formatter;
		}

		static class Cache<T>
		{
			public static readonly IMessagePackFormatter<T> Formatter = NeedsFieldMapFormatter(typeof(T)) ? new FieldMapFormatter<T>() : null;
		}

		static bool NeedsFieldMapFormatter(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsArray && t != typeof(string)
				&& !typeof(System.Collections.IEnumerable).IsAssignableFrom(t)
				&& t.GetConstructor(Type.EmptyTypes) == null;
		}
	}

	internal class FieldMapFormatter<T> : IMessagePackFormatter<T>
	{
		static readonly FieldInfo[] s_Fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);

		public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}
			writer.WriteMapHeader(s_Fields.Length);
			foreach (FieldInfo f in s_Fields)
			{
				writer.Write(f.Name);
				MessagePackSerializer.Serialize(f.FieldType, ref writer, f.GetValue(value), options);
			}
		}

		public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil())
			{
				return default(T);
			}
			object obj = RuntimeHelpers.GetUninitializedObject(typeof(T));
			int count = reader.ReadMapHeader();
			for (int i = 0; i < count; i++)
			{
				string name = reader.ReadString();
				FieldInfo f = Array.Find(s_Fields, x => x.Name == name);
				if (f == null)
				{
					reader.Skip();
					continue;
				}
				f.SetValue(obj, MessagePackSerializer.Deserialize(f.FieldType, ref reader, options));
			}
			return (T)obj;
		}
	}
}
