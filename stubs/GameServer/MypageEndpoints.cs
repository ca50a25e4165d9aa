// Stand-in of the game's server: My Page, the present box, the front menu and the platform switches.
using System.Collections.Generic;
using System.Linq;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterMypage()
		{
			On<RequestData_MypageInit>(HttpRequestDefine.MYPAGE_INIT, (c, r) => {
				SeedUser u = c.User;
				LoginBonusData bonus = LoginStamp(u);
				TeamData leader = LeaderTeam(u);
				return new ResponseData_MypageInit {
					userData = u.Param(),
					presentData = u.presents,
					characters = leader == null ? new CharaData_Mypage[0] : leader.charaArray.Where(x => !x.IsEmpty).Select(x => new CharaData_Mypage {
						position_no = x.seat_type,
						resource = x.data.resource,
						resource_type = x.data.resource_type,
						voice_resource = x.data.voice_resource,
					}).ToArray(),
					tanks = leader == null || leader.IsEmpty ? new PanzerData_Mypage[0] : new[] { new PanzerData_Mypage {
						item_id = leader.panzer.data.item_id,
						name = leader.panzer.data.name_model,
						resource = leader.panzer.data.resource,
					} },
					loginBonusData = bonus,
					bannerData = State.banners,
					pvsResultData = PvsResult(u),
					tutorial_state = u.tutorial_state,
					telop_text = State.telop_text,
					limited_quest_enable = LimitedQuestEnable(),
					quest_new_enable = QuestNewEnable(u),
					menuNewEnable = u.friend_request_new || u.friend_new,
					competition_enable = State.competition_enable,
					gacha_badge_data = GachaBadge(u),
					formation_badge_data = null,
				};
			});

			// The first start's demo battle asks for it before any account exists (no token): a blank front menu then.
			On<RequestData_FrontMenuInit>(HttpRequestDefine.FRONTMENU_INIT, (c, r) => c.User == null ? (string.IsNullOrEmpty(c.Http.Headers["Auth-Token"]) ? new ResponseData_FrontMenuInit { userData = new UserParamData() } : Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER)) : new ResponseData_FrontMenuInit {
				userData = c.User.Param(),
				limited_quest_enable = LimitedQuestEnable(),
				quest_new_enable = QuestNewEnable(c.User),
				menuNewEnable = c.User.friend_request_new || c.User.friend_new,
				competition_enable = State.competition_enable,
				gacha_badge_data = GachaBadge(c.User),
				formation_badge_data = null,
			}, true);

			On<RequestData_MypageGetPresentList>(HttpRequestDefine.MYPAGE_GET_PRESENT_LIST, (c, r) => new ResponseData_MypageGetPresentList {
				presentData = c.User.presents,
			});

			// Each mail asked for is received when all its attachments fit; the rest stay in the box.
			On<RequestData_MypageReceivePresent>(HttpRequestDefine.MYPAGE_RECEIVE_PRESENT, (c, r) => {
				SeedUser u = c.User;
				if (r.mail_id_list == null || r.mail_id_list.Length == 0)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_MAIL_INVALID_PARAM);
				}
				var success = new List<PresentBoxData>();
				foreach (int id in r.mail_id_list.Distinct())
				{
					PresentBoxData mail = u.presents.FirstOrDefault(m => m.mail_id == id);
					if (mail == null)
					{
						continue;
					}
					SeedUser before = Copy(u);
					if ((mail.attachment ?? new PresentAttachmentData[0]).All(a => Grant(u, a)))
					{
						success.Add(mail);
						u.presents = u.presents.Where(m => m != mail).ToArray();
					}
					else
					{
						Restore(u, before);
					}
				}
				if (success.Count == 0 && r.mail_id_list.Any(id => u.presents.Any(m => m.mail_id == id)))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_MAIL_INVENTORY_FULL);
				}
				return new ResponseData_MypageReceivePresent {
					mail_list_success = success.ToArray(),
					mail_list = u.presents,
					mail_num = u.presents.Length,
				};
			});

			On<RequestData_SwitchInfo>(HttpRequestDefine.ZALVANOR_SWITCH_INFO, (c, r) => new ResponseData_SwitchInfo {
				flags = State.switches.Select(s => new SwitchInfoData {
					app_id = s.app_id,
					flag = State.events.Any(e => e.feature_id == s.app_id && c.User.events_done.Contains(e.event_id)) ? 0 : s.flag,
				}).ToArray(),
			});

			// An event gives its reward once, into the present box.
			On<RequestData_ZalvanorEvent>(HttpRequestDefine.ZALVANOR_EVENT, (c, r) => {
				Seed.SeedEvent ev = State.events.FirstOrDefault(e => e.event_id == r.eventId);
				if (ev == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_ZALVANOR_EVENT_INVALID);
				}
				if (c.User.events_done.Contains(ev.event_id))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_ZALVANOR_EVENT_DUPLICATE);
				}
				c.User.events_done = c.User.events_done.Append(ev.event_id).ToArray();
				AddPresent(c.User, ev.subject, ev.reward);
				return new ResponseData_ZalvanorEvent();
			});
		}

		/// <summary>The leader team (team 1) of the selected platoon.</summary>
		private static TeamData LeaderTeam(SeedUser u)
		{
			PlatoonData platoon = u.Platoon(u.setting.select_platoon_no) ?? u.Platoon(1);
			return platoon == null ? null : platoon.teamArray.FirstOrDefault(t => t.IsLeader);
		}

		/// <summary>
		/// The first My Page of a server day presses the next stamp of the login card; its reward
		/// goes to the present box. Null on the other visits of that day.
		/// </summary>
		private LoginBonusData LoginStamp(SeedUser u)
		{
			int today = Seed.Now() / CMNUtil.SEC_24HOUR;
			if (State.login_stamps.Length == 0 || u.login_day == today)
			{
				return null;
			}
			u.login_day = today;
			u.login_stamp_num = u.login_stamp_num % State.login_stamps.Length + 1;
			ItemData[] reward = State.login_stamps[u.login_stamp_num - 1].reward ?? new ItemData[0];
			AddPresent(u, State.login_stamp_subject, reward.Select(As<PresentAttachmentData>).ToArray());
			return new LoginBonusData {
				login_stamp_num = u.login_stamp_num,
				login_stamp_num_max = State.login_stamps.Length,
				login_stamp_list = State.login_stamps,
			};
		}

		private void AddPresent(SeedUser u, string subject, PresentAttachmentData[] items)
		{
			u.next_mail_id = u.presents.Select(m => m.mail_id).Append(u.next_mail_id).Max() + 1;
			u.presents = u.presents.Append(new PresentBoxData {
				mail_id = u.next_mail_id,
				subject = subject,
				body = string.Join("\n", (items ?? new PresentAttachmentData[0]).Select(i => i.name + " × " + i.num)),
				sent_date = Seed.Now(),
				receive_limit_text = string.Empty,
				attachment = items,
			}).ToArray();
		}

		/// <summary>Puts back a user's holdings after a grant that did not fit.</summary>
		private static void Restore(SeedUser u, SeedUser before)
		{
			u.param = before.param;
			u.paid_money = before.paid_money;
			u.characters = before.characters;
			u.tanks = before.tanks;
			u.parts = before.parts;
			u.items = before.items;
		}
	}
}
