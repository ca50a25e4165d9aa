using System;
using System.Collections;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// The friend scene's list window: friends, received requests, or a search result. A tap on a row
/// asks what to do with that user (remove a friend, accept or deny a request, send a request to a
/// found user), sends it through FriendScene and shows the list the server returns.
/// </summary>
public class FriendListController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter = null;

	[SerializeField, DisplayName("フレンド数")]
	private UILabel m_LabelNum = null;

	[SerializeField, DisplayName("リストなし")]
	private GameObject m_ObjNothing = null;

	private FriendUserListItem.EDispMode m_Mode;
	private AppDialog m_DialogOk = null;
	private AppDialog m_DialogYesNo = null;
	private AppDialog m_DialogYesNoClose = null;

	/// <summary>Shows the users; num/max is the friend count, not shown for a search.</summary>
	public void SetData(FriendUserListItem.EDispMode mode, FriendProfileData[] list, int num, int max)
	{
		SettingMenu();
		m_Mode = mode;

		m_LabelNum.SafeText(mode == FriendUserListItem.EDispMode.eFriendSearch ? string.Empty : num + "/" + max);

		int count = list != null ? list.Length : 0;
		FriendUserListItem.Data[] data = new FriendUserListItem.Data[count];
		for (int i = 0; i < count; ++i)
		{
			FriendProfileInfoData info = list[i] as FriendProfileInfoData;
			data[i].mode = mode;
			data[i].friend = list[i];
			data[i].is_friend = mode == FriendUserListItem.EDispMode.eFriend || (info != null && info.is_friend);
			data[i].is_request = mode == FriendUserListItem.EDispMode.eFriendOffer;
			data[i].onClickFunction = OnClickFriend;
		}

		Comparison<FriendUserListItem.Data> compare = null;
		if (mode == FriendUserListItem.EDispMode.eFriend)
		{
			compare = FriendUserListItem.CompareFriend;
		}
		else if (mode == FriendUserListItem.EDispMode.eFriendOffer)
		{
			compare = FriendUserListItem.CompareRequest;
		}
		m_Adapter.Create(data, compare);
		m_ObjNothing.SafeActive(count == 0);
	}

	private void OnClickFriend(FriendProfileData friend)
	{
		if (m_Opening || m_Closing || friend == null)
		{
			return;
		}

		FriendScene scene = SceneBase.Instance as FriendScene;
		switch (m_Mode)
		{
		case FriendUserListItem.EDispMode.eFriendSearch:
			FriendProfileInfoData info = friend as FriendProfileInfoData;
			if (info != null && info.is_friend)
			{
				return;
			}
			// フレンド申請
			OpenDialog(ref m_DialogYesNo, AppDialog.EDialogType.eYesNo, TextData.GetText("Friend", 130300),
				CMNUtil.StrFormat(TextData.GetText("Friend", 130310), friend.name), result =>
				{
					if (result == AppDialog.YES)
					{
						StartCoroutine(yieldRequest(() => scene.RequestFriendSendRequest(friend.user_id, friend.name), friend.name));
					}
				});
			break;

		case FriendUserListItem.EDispMode.eFriendOffer:
			// 申請を承認 (YES) / 拒否 (NO)
			OpenDialog(ref m_DialogYesNoClose, AppDialog.EDialogType.eYesNoClose, TextData.GetText("Friend", 130400),
				CMNUtil.StrFormat(TextData.GetText("Friend", 130410), friend.name), result =>
				{
					if (result == AppDialog.YES)
					{
						StartCoroutine(yieldRequest(() => scene.RequestFriendAcceptRequest(friend.user_id), null));
					}
					else if (result == AppDialog.NO)
					{
						StartCoroutine(yieldRequest(() => scene.RequestFriendDenyRequest(friend.user_id), null));
					}
				});
			break;

		case FriendUserListItem.EDispMode.eFriend:
			// フレンド解除
			OpenDialog(ref m_DialogYesNo, AppDialog.EDialogType.eYesNo, TextData.GetText("Friend", 130420),
				CMNUtil.StrFormat(TextData.GetText("Friend", 130430), friend.name), result =>
				{
					if (result == AppDialog.YES)
					{
						StartCoroutine(yieldRequest(() => scene.RequestFriendRemove(friend.user_id), null));
					}
				});
			break;
		}
	}

	/// <summary>
	/// Sends one request and waits for it; on success a sent friend request is confirmed
	/// (sentName) and the other actions show the list the server returned.
	/// </summary>
	private IEnumerator yieldRequest(Action request, string sentName)
	{
		FriendScene scene = SceneBase.Instance as FriendScene;
		scene.LockInput();
		request();
		yield return StartCoroutine(scene.RequestWait());
		scene.UnLockInput();

		if (scene.m_SceneParam.m_Response == null || !scene.m_SceneParam.m_Response.isSuccess)
		{
			yield break;
		}
		if (sentName != null)
		{
			OpenDialog(ref m_DialogOk, AppDialog.EDialogType.eOk, TextData.GetText("Friend", 130320),
				CMNUtil.StrFormat(TextData.GetText("Friend", 130330), sentName), null);
		}
		else
		{
			SetData(m_Mode, scene.m_ServerData.m_FriendList, scene.m_ServerData.m_FriendNum, scene.m_ServerData.m_FriendMax);
		}
	}

	private void OpenDialog(ref AppDialog dialog, AppDialog.EDialogType type, string title, string mess, Action<int> func)
	{
		// Each dialog type is made once and reused.
		if (dialog == null)
		{
			Camera ui = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, type, "DialogWindowYesNo", ui != null ? ui.transform.Find("Panel") : null);
		}
		dialog.SetData(title, mess);
		dialog.ButtonFunction = func;
		dialog.Open();
	}
}
