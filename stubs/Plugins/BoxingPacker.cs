// Stand-in for the old MsgPack plug-in's BoxingPacker: packs and unpacks plain boxed values (maps, arrays, primitives) through the MessagePack package.
using MessagePack;

namespace MsgPack
{
	public class BoxingPacker
	{
		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize<object>(o, ObjectPacker.Options);
		}

		// A map comes back as Dictionary<object, object>, an array as object[], a value as its primitive.
		public object Unpack(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<object>(buf, ObjectPacker.Options);
		}
	}
}
