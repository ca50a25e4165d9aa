// Stand-in of the game's server: the app menu (user name, support, transfer code) and the push option.
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterMenu()
		{
			On<RequestData_AppMenuChangeUserName>(HttpRequestDefine.MENU_CHANGE_USER_NAME, (c, r) => {
				int code = CheckName(r.user_name);
				if (code != 0)
				{
					return Fail(code);
				}
				c.User.param.name = r.user_name.Trim();
				return new ResponseData_AppMenuChangeUserName { user_name = c.User.param.name };
			});

			On<RequestData_AppMenuSupportInit>(HttpRequestDefine.MENU_SUPPORT_INIT, (c, r) => new ResponseData_AppMenuSupportInit {
				friend_code = c.User.friend_code,
			});

			On<RequestData_AppMenuTransferInit>(HttpRequestDefine.MENU_TRANSFER_INIT, (c, r) => new ResponseData_AppMenuTransferInit {
				transfer_code = TransferCode(c.User),
			});

			On<RequestData_OptionGetOption>(HttpRequestDefine.OPTION_GET_OPTION, (c, r) => new ResponseData_OptionGetOption {
				pn_suspend = c.User.pn_suspend,
			});

			On<RequestData_OptionSetOption>(HttpRequestDefine.OPTION_SET_OPTION, (c, r) => {
				c.User.pn_suspend = r.pn_suspend;
				return new ResponseData_OptionSetOption();
			});

			On<RequestData_TutorialUpdateStep>(HttpRequestDefine.TUTORIAL_UPDATE_STEP, (c, r) => {
				c.User.AddTutorial(r.tutorial_type);
				return new ResponseData_TutorialUpdateStep();
			});
		}
	}
}
