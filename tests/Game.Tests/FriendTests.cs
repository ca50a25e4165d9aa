/*
 * Drives the friend screens as the seed's player. ToFriend adds a stranger to the seed, reaches My
 * Page, and opens Friend through footer button 6 and the app menu. One test searches by friend
 * code and checks that the request lands on the server. The other accepts one pending request,
 * denies the other, then removes a friend and checks both players' lists.
 */
using System.Linq;
using GameServer;
using Xunit;
using static Game.Tests.MypageTests;

namespace Game.Tests
{
	/// <summary>Friends: from the app menu, the list, search by code, requests, removal.</summary>
	[Collection("game")]
	public class FriendTests
	{
		/// <summary>One more player, a stranger (the seed's Kestrel is a friend, Marten and Osprey have sent requests).</summary>
		static void AStranger(Seed s)
		{
			// Friend code 200000005 is the code the search test types, and user id 10005 is where
			// its request is looked up.
			s.AddUser(new SeedUser { friend_code = "200000005", param = new UserParamData { user_id = 10005, name = "Heron", level = 4, friend_max = 25 } });
		}

		static GameSession ToFriend()
		{
			GameSession game = ToMypage(AStranger);
			game.Run("call FooterController OnClickButton 6");
			Assert.True(game.WaitForScene("AppMenu", 600));
			WaitInput(game);
			Click(game, "01_AppMenuButton");
			Assert.True(game.WaitForScene("Friend", 600));
			WaitInput(game);
			Assert.Contains("FriendTop/Code/Value: 100000001", game.Labels());
			return game;
		}

		[Fact]
		public void SearchByCodeRefusesEmptyAndUnknownThenSendsARequest()
		{
			using (GameSession game = ToFriend())
			{
				// OK is pressed before any code is typed, so the dialog shows its empty-code
				// error.
				game.Run("call FriendTopController OnClickButton_FriendSearch\nwait 30\ncall FriendSearchDialog OnClickOK");
				Assert.Contains("FriendCodeSerch/Error: フレンドコードが入力されていません。", game.Labels());
				game.Run("call UIInput set_value \"999999999\"\ncall FriendSearchDialog OnClickOK\nwait 30");
				Assert.Contains("FriendCodeSerch/Error: 該当するユーザーが見つかりません。", game.Labels());

				game.Run("call UIInput set_value \"200000005\"\ncall FriendSearchDialog OnClickOK\nwait 60");
				Assert.Contains("FriendUserListItem0/Name: Heron", game.Labels());
				game.Run("call FriendUserListItem OnClickButton\nwait 30\ncall AppDialog OnClickButtonYes\nwait 30");
				// A request is stored on the recipient's record under the sender's id (10001).
				Assert.Contains(game.Server.State.FindUser(10005).friend_requests, r => r.user_id == 10001);
				Assert.Contains("Heronにフレンド申請を送りました。", game.Labels());
			}
		}

		[Fact]
		public void RequestsAreAcceptedOrDeniedAndAFriendRemoved()
		{
			using (GameSession game = ToFriend())
			{
				SeedUser me = game.Server.State.users[0];
				game.Run("call FriendTopController OnClickButton_FriendOfferList\nwait 60");
				string labels = game.Labels();
				Assert.Contains("Name: Marten", labels);
				Assert.Contains("Name: Osprey", labels);

				// Yes accepts (both sides become friends), No denies; the list shows the requests left.
				game.Run("call FriendUserListItem OnClickButton\nwait 30");
				// The test does not fix the order of the two requests, so the first item's name
				// decides which one Yes accepts.
				string first = Live<FriendUserListItem>().ItemData.friend.name;
				game.Run("call AppDialog OnClickButtonYes\nwait 30\ncall FriendUserListItem OnClickButton\nwait 30\ncall AppDialog OnClickButtonNo\nwait 30");
				// For example, if Marten is first, 10003 is accepted and 10004 is denied.
				int accepted = first == "Marten" ? 10003 : 10004, denied = first == "Marten" ? 10004 : 10003;
				Assert.Contains(accepted, me.friends);
				Assert.Contains(me.param.user_id, game.Server.State.FindUser(accepted).friends);
				Assert.DoesNotContain(denied, me.friends);
				Assert.Empty(me.friend_requests);
				Assert.Null(Live<FriendUserListItem>());

				game.Run("call HeaderController OnClickButtonBack 0\nwait 30\ncall FriendTopController OnClickButton_FriendList\nwait 60");
				// 2/25 counts the seeded friend plus the request just accepted.
				Assert.Contains("FriendList/Num: 2/25", game.Labels());
				Live<FriendUserListItem>(i => i.ItemData.friend.user_id == 10002).OnClickButton();
				game.Run("wait 30\ncall AppDialog OnClickButtonYes\nwait 30");
				Assert.Equal(new[] { accepted }, me.friends);
				// Removal takes the pair off both players' lists, not just this player's.
				Assert.Empty(game.Server.State.FindUser(10002).friends);
				Assert.Contains("FriendList/Num: 1/25", game.Labels());
			}
		}
	}
}
