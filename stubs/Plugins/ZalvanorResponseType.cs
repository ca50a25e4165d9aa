// Stand-in for the platform sign-in SDK's answer kinds.
namespace SelriTec
{
	public enum ZalvanorResponseType
	{
		LoginSucceeded,
		LoginFailed,
	}
}
