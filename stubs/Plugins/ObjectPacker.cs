// Stand-in for the old MsgPack plug-in's ObjectPacker: packs a class's public members as a map keyed by name, through the MessagePack package.
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		// Contractless: [Serializable] classes without attributes, members keyed by their names; classes without a
		// parameterless constructor are made without one (FieldMapResolver).
		internal static readonly MessagePackSerializerOptions Options = ContractlessStandardResolver.Options.WithResolver(
			CompositeResolver.Create(FieldMapResolver.Instance, ContractlessStandardResolver.Instance));

		public byte[] Pack(object o)
		{
			if (o == null)
			{
				return MessagePackSerializer.Serialize<object>((object)null, Options);
			}
			return MessagePackSerializer.Serialize(o.GetType(), o, Options);
		}

		public T Unpack<T>(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<T>(buf, Options);
		}
	}
}
