// Stand-in for the platform sign-in SDK's account kinds.
namespace SelriTec
{
	public enum ZalvanorOemType
	{
		GooglePlay,
		AnonymousAccount,
	}
}
