// Stand-in of the game's server: friends, friend search by code, and friend requests.
using System.Linq;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterFriend()
		{
			On<RequestData_FriendInit>(HttpRequestDefine.FRIEND_INIT, (c, r) => {
				SeedUser u = c.User;
				OpenRequests(u);
				return new ResponseData_FriendInit {
					friend_num = u.friends.Length,
					friend_max = u.param.friend_max,
					friend_new = u.friend_new,
					friend_request_new = u.friend_request_new,
					friend_code = u.friend_code,
				};
			});

			On<RequestData_FriendList>(HttpRequestDefine.FRIEND_LIST, (c, r) => {
				c.User.friend_new = false;
				return new ResponseData_FriendList { friends = Friends(c.User) };
			});

			On<RequestData_FriendGetRequest>(HttpRequestDefine.FRIEND_GET_REQUEST, (c, r) => {
				c.User.friend_request_new = false;
				return new ResponseData_FriendGetRequest { friend_requests = OpenRequests(c.User) };
			});

			// A code that names nobody (or oneself) finds nothing: success without friend_info.
			On<RequestData_FriendSearch>(HttpRequestDefine.FRIEND_SEARCH, (c, r) => {
				SeedUser f = State.users.FirstOrDefault(x => x != c.User && !string.IsNullOrEmpty(r.code) && x.friend_code == r.code.Trim());
				FriendProfileInfoData info = null;
				if (f != null)
				{
					info = FriendProfile<FriendProfileInfoData>(f);
					info.is_friend = c.User.friends.Contains(f.param.user_id);
				}
				return new ResponseData_FriendSearch { friend_info = info };
			});

			On<RequestData_FriendSendRequest>(HttpRequestDefine.FRIEND_SEND_REQUEST, (c, r) => SendFriendRequest(c.User, r.target_user_id));

			On<RequestData_FriendAcceptRequest>(HttpRequestDefine.FRIEND_ACCEPT_REQUEST, (c, r) => {
				SeedUser u = c.User;
				SeedUser f = State.FindUser(r.request_user_id);
				if (f == null || !OpenRequests(u).Any(x => x.user_id == r.request_user_id))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_NOT_EXISTS);
				}
				if (u.friends.Length >= u.param.friend_max)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_OVER_MINE);
				}
				if (f.friends.Length >= f.param.friend_max)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_OVER_REQUESTER);
				}
				u.friend_requests = u.friend_requests.Where(x => x.user_id != f.param.user_id).ToArray();
				f.friend_requests = f.friend_requests.Where(x => x.user_id != u.param.user_id).ToArray();
				u.friends = u.friends.Append(f.param.user_id).ToArray();
				f.friends = f.friends.Append(u.param.user_id).ToArray();
				f.friend_new = true;
				return new ResponseData_FriendAcceptRequest { friend_requests = OpenRequests(u) };
			});

			On<RequestData_FriendDenyRequest>(HttpRequestDefine.FRIEND_DENY_REQUEST, (c, r) => {
				SeedUser u = c.User;
				if (!OpenRequests(u).Any(x => x.user_id == r.request_user_id))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_NOT_EXISTS);
				}
				u.friend_requests = u.friend_requests.Where(x => x.user_id != r.request_user_id).ToArray();
				return new ResponseData_FriendDenyRequest { friend_requests = OpenRequests(u) };
			});

			On<RequestData_FriendRemove>(HttpRequestDefine.FRIEND_REMOVE, (c, r) => {
				SeedUser u = c.User;
				if (!u.friends.Contains(r.remove_user_id))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_NOT_EXISTS);
				}
				u.friends = u.friends.Where(x => x != r.remove_user_id).ToArray();
				SeedUser f = State.FindUser(r.remove_user_id);
				if (f != null)
				{
					f.friends = f.friends.Where(x => x != u.param.user_id).ToArray();
				}
				return new ResponseData_FriendRemove { friends = Friends(u) };
			});
		}

		private FriendProfileData[] Friends(SeedUser u)
		{
			return u.friends.Select(State.FindUser).Where(f => f != null).Select(FriendProfile<FriendProfileData>).ToArray();
		}

		/// <summary>The requests still open (expired ones are dropped), newest first.</summary>
		private FriendProfileRequestData[] OpenRequests(SeedUser u)
		{
			int now = Seed.Now();
			u.friend_requests = u.friend_requests.Where(x => State.FindUser(x.user_id) != null && x.time + State.friend_request_valid_sec > now).ToArray();
			return u.friend_requests.OrderByDescending(x => x.time).Select(x => {
				FriendProfileRequestData d = FriendProfile<FriendProfileRequestData>(State.FindUser(x.user_id));
				d.valid_to_sec = x.time + State.friend_request_valid_sec - now;
				return d;
			}).ToArray();
		}

		/// <summary>Asks another user to be friends: the request waits in its list until accepted or denied.</summary>
		private ResponseData_Base SendFriendRequest(SeedUser u, int targetId)
		{
			SeedUser f = State.FindUser(targetId);
			if (f == u)
			{
				return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_MYSELF);
			}
			if (f == null)
			{
				return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_TARGET_INVALID);
			}
			if (u.friends.Contains(targetId))
			{
				return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_ALREADY_FRIEND);
			}
			OpenRequests(f);
			if (f.friend_requests.Any(x => x.user_id == u.param.user_id))
			{
				return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_EXISTS);
			}
			if (u.friends.Length >= u.param.friend_max)
			{
				return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_MAX);
			}
			f.friend_requests = f.friend_requests.Append(new FriendRequest { user_id = u.param.user_id, time = Seed.Now() }).ToArray();
			f.friend_request_new = true;
			return new ResponseData_FriendSendRequest {
				request_afters = State.users.Where(x => x.friend_requests.Any(q => q.user_id == u.param.user_id)).Select(x => new FriendRequestData()).ToArray(),
			};
		}
	}
}
