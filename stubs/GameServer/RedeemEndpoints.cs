// Stand-in of the game's server: the serial code (redeem) form and the PvS season result My Page shows.
using System.Collections.Specialized;
using System.Linq;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private const int SERIAL_CODE_UNKNOWN = 991001;
		private const int SERIAL_CODE_USED = 991002;

		/// <summary>
		/// The app menu posts the user's friend code and a serial code as a plain form and reads the
		/// JSON answer's data.result: a known code gives its reward once per user, into the present box.
		/// </summary>
		private void RegisterRedeem()
		{
			m_FormRoutes["app/zalvanor/SerialCode/"] = form => {
				SeedUser u = State.users.FirstOrDefault(x => !string.IsNullOrEmpty(x.friend_code) && x.friend_code == form["friend_code"]);
				string code = (form["serial_code"] ?? string.Empty).Trim();
				Seed.SeedSerialCode serial = State.serial_codes.FirstOrDefault(x => x.code == code);
				int result = SERIAL_CODE_UNKNOWN;
				if (u != null && serial != null)
				{
					result = SERIAL_CODE_USED;
					if (!u.serial_codes_used.Contains(code))
					{
						u.serial_codes_used = u.serial_codes_used.Append(code).ToArray();
						AddPresent(u, serial.subject, serial.reward);
						result = HttpResponseDefine.SERIAL_CODE_RESULT_SUCCESS;
					}
				}
				return "{\"data\":{\"result\":" + result + "}}";
			};
		}

		/// <summary>The season result waiting for the user, given once.</summary>
		private static PvSResultData PvsResult(SeedUser u)
		{
			PvSResultData result = u.pvs_result;
			u.pvs_result = null;
			return result;
		}
	}
}
