// Stand-in of the game's server: title, download, login and account transfer endpoints.
using System;
using System.Linq;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The longest user name accepted (CODE_FAILED_USER_NAME_MAXLEN past it).</summary>
		public const int NameMax = 10;

		private void RegisterTitle()
		{
			// The server addresses: one listener, the three servers told apart by the URL's first segment.
			On<RequestData_ZalvanorloginGetList>(HttpRequestDefine.ZALVANORLOGIN_GETLIST, (c, r) => new ResponseData_ZalvanorloginGetList {
				game_version = r.version,
				platform = r.platform,
				login = c.Root + "login/",
				app = c.Root + "app/",
				pvp = c.Root + "pvp/",
				res = c.Root,
			}, true, true);

			On<RequestData_TitleCheckMaintenance>(HttpRequestDefine.TITLE_CHECK_MAINTENANCE, (c, r) => new ResponseData_TitleCheckMaintenance {
				play_enable = !State.maintenance.enable,
				message = State.maintenance.enable ? State.maintenance.message : string.Empty,
				type = State.maintenance.type,
			}, true, true);

			On<RequestData_TitleInit>(HttpRequestDefine.FILELIST_ANDROID, FileList, true);
			On<RequestData_TitleInit>(HttpRequestDefine.FILELIST_IPHONE, FileList, true);

			On<RequestData_LoginStartup>(HttpRequestDefine.LOGIN_STARTUP, LoginStartup, true);
			On<RequestData_LoginAuth>(HttpRequestDefine.LOGIN_AUTH, LoginAuth, true);

			On<RequestData_LoginRegisterDevice>(HttpRequestDefine.LOGIN_REGISTER_DEVICE, (c, r) => {
				c.User.push_token = r.token;
				return new ResponseData_LoginRegisterDevice();
			});

			On<RequestData_LoginShopProductList>(HttpRequestDefine.LOGIN_SHOP_PRODUCT, (c, r) => new ResponseData_LoginShopProductList {
				productIds = State.product_ids,
			});

			On<RequestData_TitleGetTransferCode>(HttpRequestDefine.TITLE_GET_TRANSFER, (c, r) => {
				SeedUser user = State.users.FirstOrDefault(u => !string.IsNullOrEmpty(r.pass_phrase) && u.pass_phrase == r.pass_phrase);
				if (user == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_USER);
				}
				return new ResponseData_TitleGetTransferCode { transfer_code = TransferCode(user) };
			}, true);

			On<RequestData_TitleTransfer>(HttpRequestDefine.TITLE_TRANSFER, (c, r) => {
				SeedUser user = State.users.FirstOrDefault(u => !string.IsNullOrEmpty(r.transfer_code) && u.transfer_code == r.transfer_code);
				if (user == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TRANSFER_CODE_NOTFOUND);
				}
				// The code moves the account to the new pass phrase once; a new code replaces it.
				user.pass_phrase = r.pass_phrase;
				user.device_id = r.device_id;
				user.auth_token = Seed.NewToken();
				user.transfer_code = null;
				return new ResponseData_TitleTransfer {
					user_id = user.param.user_id,
					auth_token = user.auth_token,
					new_code = TransferCode(user),
					tutorial_state = user.tutorial_state,
				};
			}, true);

			On<RequestData_ZalvanorTransfer>(HttpRequestDefine.ZALVANOR_TRANSFER, (c, r) => {
				SeedUser user = State.users.FirstOrDefault(u => !string.IsNullOrEmpty(r.zalvanorUserId) && u.zalvanor_user_id == r.zalvanorUserId);
				if (user == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_ZALVANOR_USER_ID_INVALID);
				}
				user.pass_phrase = r.pass_phrase;
				user.device_id = r.device_id;
				user.auth_token = Seed.NewToken();
				return new ResponseData_ZalvanorTransfer {
					user_id = user.param.user_id,
					auth_token = user.auth_token,
					tutorial_state = user.tutorial_state,
				};
			}, true);
		}

		private ResponseData_Base FileList(Call c, RequestData_TitleInit r)
		{
			if (int.TryParse(r.ver, out int ver) && ver < State.min_master_version)
			{
				return Fail(HttpResponseDefine.CODE_VERSION_UP);
			}
			return new ResponseData_TitleInit {
				fileList = m_Bundles.FileListJson(r.ver),
				pre_enable = false,
				res_url = c.Root,
				app_pvp_url = c.Root + "pvp/",
			};
		}

		/// <summary>Creates an account: the name checked, the client's pass phrase kept, a new token.</summary>
		private ResponseData_Base LoginStartup(Call c, RequestData_LoginStartup r)
		{
			int code = CheckName(r.user_name);
			if (code != 0)
			{
				return Fail(code);
			}
			if (string.IsNullOrEmpty(r.pass_phrase) || State.users.Any(u => u.pass_phrase == r.pass_phrase))
			{
				return Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
			}
			SeedUser user = State.AddUser(NewUser(r.user_name.Trim()));
			user.pass_phrase = r.pass_phrase;
			user.device_id = r.device_id;
			user.zalvanor_user_id = r.userId;
			user.AddTutorial(TutorialType.BATTLE_DEMO); // an account is made after the demo battle
			return new ResponseData_LoginStartup {
				user_id = (uint)user.param.user_id,
				auth_token = user.auth_token,
				user_name = user.param.name,
			};
		}

		/// <summary>Logs in by pass phrase: a new token for the account saved on the device.</summary>
		private ResponseData_Base LoginAuth(Call c, RequestData_LoginAuth r)
		{
			SeedUser user = State.users.FirstOrDefault(u => !string.IsNullOrEmpty(r.pass_phrase) && u.pass_phrase == r.pass_phrase);
			if (user == null)
			{
				return Fail(HttpResponseDefine.CODE_FAILED_INVALID_USER);
			}
			if (c.Http.Headers["User-Id"] != user.param.user_id.ToString())
			{
				return Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
			}
			user.auth_token = Seed.NewToken();
			return new ResponseData_LoginAuth {
				db_version = State.min_master_version.ToString(),
				auth_token = user.auth_token,
				user_name = user.param.name,
			};
		}

		/// <summary>
		/// A new account: a copy of the first seed user's parameters and units, with its own id,
		/// name, token and friend code, and no friends, presents or tutorial progress.
		/// </summary>
		private SeedUser NewUser(string name)
		{
			SeedUser user = m_Packer.Unpack<SeedUser>(m_Packer.Pack(State.users[0]));
			user.param.user_id = State.users.Max(u => u.param.user_id) + 1;
			user.param.name = name;
			user.param.created = DateTime.Now.ToString("yyyy/MM/dd");
			user.auth_token = Seed.NewToken();
			user.friend_code = RandomDigits(9);
			user.transfer_code = null;
			user.push_token = null;
			user.tutorial_state = new int[0];
			user.presents = new PresentBoxData[0];
			user.friends = new int[0];
			user.friend_requests = new FriendRequest[0];
			user.stage_progress = new StageProgress[0];
			user.pvp_history = new PvpHistory[0];
			user.pvs_point = user.pvs_battle_count = user.pvs_win_count = 0;
			user.repairs = new Repair[0];
			user.packs_bought = new Purchase[0];
			user.verified_orders = new string[0];
			user.album = new int[0];
			user.events_done = new int[0];
			user.gacha_played = new int[0];
			user.login_day = 0;
			user.login_stamp_num = 0;
			return user;
		}

		private string RandomDigits(int length)
		{
			string code;
			do
			{
				code = new string(Enumerable.Range(0, length).Select(i => (char)('0' + s_Random.Next(10))).ToArray());
			}
			while (State.users.Any(u => u.friend_code == code));
			return code;
		}

		/// <summary>0 for a usable name, else the user-name error code.</summary>
		private static int CheckName(string name)
		{
			name = (name ?? string.Empty).Trim();
			if (name.Length == 0)
			{
				return HttpResponseDefine.CODE_FAILED_USER_NAME_EMPTY;
			}
			if (name.Length > NameMax)
			{
				return HttpResponseDefine.CODE_FAILED_USER_NAME_MAXLEN;
			}
			if (name.Any(ch => char.IsControl(ch) || char.IsSurrogate(ch)))
			{
				return HttpResponseDefine.CODE_FAILED_USER_NAME_CONTAIN_NGWORD;
			}
			return 0;
		}

		private string TransferCode(SeedUser user)
		{
			if (string.IsNullOrEmpty(user.transfer_code))
			{
				user.transfer_code = RandomCode(10);
			}
			return user.transfer_code;
		}

		private static readonly Random s_Random = new Random();

		private static string RandomCode(int length)
		{
			const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			return new string(Enumerable.Range(0, length).Select(i => chars[s_Random.Next(chars.Length)]).ToArray());
		}
	}
}
