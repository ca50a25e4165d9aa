/*
 * Shows the student album window: a profile panel for one character plus a list with one row per
 * registered entry. SetData is the entry point. It calls SettingMenu and then stores the server
 * data and control parameter. It fills the name and the five title/value pairs from the control
 * parameter's album data, and last it rebuilds the list through CreateList. CreateList reads the
 * stored server data, so it must run after SetData has assigned it. Enable and Disable only toggle
 * the GameObject, and Close forwards to the base window.
 */
using UnityEngine;

/// <summary>
/// 生徒図鑑
/// ファイル名 : CharaRegisterController.cs
/// 概要       : 生徒図鑑を管理するクラス
/// 作成日     : 2018/06/20
/// </summary>
public class CharaRegisterController : AppWindowBase, LantaTec.IWindowController
{
	#region 構造体定義

	/// <summary>
	/// 生徒パラメータ用構造体
	/// </summary>
	[System.Serializable]
	public struct GroupLabel
	{
		/// <summary>
		/// One title label and one value label in the inspector. SetData writes both of them in one
		/// call.
		/// </summary>
		[DisplayName("タイトル")]
		public UILabel m_LabelTitle;	// タイトル
		[DisplayName("値")]
		public UILabel m_LabelValue;	// 値

		/// <summary>
		/// 表示するデータ設定
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="value">The value.</param>
		public void SetData(string title, string value)
		{
			// Title and value are set independently. In this file every title comes from a
			// text-table lookup, and the value is either album data or the shared placeholder.
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText(value);
		}
	}
	#endregion

	#region 変数

	// リストアイテム
	[DisplayName("ListItemAdapter")]
	[SerializeField]
	private ListItemAdapter m_Adapter;

	// 生徒名
	[SerializeField]
	[BeginGroup("生徒情報")]
	[DisplayName("生徒名")]
	private UILabel m_LabelName;

	// 学校
	[SerializeField]
	[DisplayName("学校")]
	private GroupLabel m_GroupSchool;

	// 身長
	[SerializeField]
	[DisplayName("身長")]
	private GroupLabel m_GroupHeight;

	// 血液型
	[SerializeField]
	[DisplayName("血液型")]
	private GroupLabel m_GroupBloodType;

	// 出身
	[SerializeField]
	[DisplayName("出身")]
	private GroupLabel m_GroupCountry;

	// 好きな戦車
	[SerializeField]
	[DisplayName("好きな戦車")]
	private GroupLabel m_GroupLikePanzer;

	// 錬度
	[SerializeField]
	[DisplayName("錬度")]
	[EndGroup]
	private GroupLabel m_GroupExperience;

	// サーバーデータ
	private FormationScene.FormationServerData m_ServerData;

	// コントロールパラメータ
	private FormationScene.FormationCtrlParam m_CtrlParam;

	#endregion

	#region 外部からの処理

	/// <summary>
	/// 有効化
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 無効化
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	#region public override void Close()
	/// <param name="deleteEnable">オブジェクトを削除するかどうか?.</param>
	public override void Close(bool deleteEnable = false)
	{
		base.Close(deleteEnable);
	}
	#endregion

	/// <summary>
	/// サーバーデータを設定
	/// </summary>
	#region public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">コントロールパラメータ.</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		// Runs before m_ServerData and m_CtrlParam are replaced. At this point those fields still
		// hold whatever an earlier call stored.
		SettingMenu();

		// Both fields must be set before CreateList at the end of this method, which reads
		// m_ServerData.m_RegisterArray.
		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		// Fetched once and reused for the name and every value in the branch where no album data
		// exists.
		string emptyString = DrariLia.TextData.GetText("Common", 20002);   // 「-」

		LantaTec.AlbumCharaData data = m_CtrlParam.m_AlbumData;
		// Without album data the titles are still filled, using the same text keys as the
		// populated branch, so the panel keeps its layout and only the values fall back to the
		// placeholder.
		if (data == null)
		{
			m_LabelName.SafeText(emptyString);
			m_GroupSchool.SetData(DrariLia.TextData.GetText("Chara", 73100), emptyString);
			m_GroupHeight.SetData(DrariLia.TextData.GetText("Chara", 73101), emptyString);
			m_GroupBloodType.SetData(DrariLia.TextData.GetText("Chara", 73102), emptyString);
			m_GroupCountry.SetData(DrariLia.TextData.GetText("Chara", 73103), emptyString);
			m_GroupLikePanzer.SetData(DrariLia.TextData.GetText("Chara", 73104), emptyString);
			m_GroupExperience.SetData(DrariLia.TextData.GetText("Common", 21306), emptyString);
		}
		else
		{
			m_LabelName.SafeText(data.name);
			m_GroupSchool.SetData(DrariLia.TextData.GetText("Chara", 73100), data.school_name);
			// Height is shown as a bare integer via ToString, with no unit appended here.
			m_GroupHeight.SetData(DrariLia.TextData.GetText("Chara", 73101), data.height.ToString());
			m_GroupBloodType.SetData(DrariLia.TextData.GetText("Chara", 73102), data.blood_type);
			m_GroupCountry.SetData(DrariLia.TextData.GetText("Chara", 73103), data.home_city);
			m_GroupLikePanzer.SetData(DrariLia.TextData.GetText("Chara", 73104), data.favorite_tank);

			// The three numbers are formatted into a text template in this order: current expert
			// level, maximum expert level and remaining expert points. For example, level 3,
			// maximum 5 and 120 points remaining pass "3", "5" and "120".
			string exp = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 21312),
				data.expert_level.ToString(), data.expert_level_max.ToString(), data.RestExpertPoint.ToString());
			m_GroupExperience.SetData(DrariLia.TextData.GetText("Common", 21306), exp);
		}
		// Runs after both branches, so the list is rebuilt even when the album data is null.
		CreateList();
	}
	#endregion

	/// <summary>
	/// リストを生成
	/// </summary>
	#region private void CreateList()
	private void CreateList()
	{
		// With no adapter assigned, nothing is cleared or created. Otherwise the old rows are
		// cleared first so entries from an earlier SetData do not remain.
		if (m_Adapter != null)
		{
			m_Adapter.Clear();

			// A null register array counts as zero entries. In that case the adapter stays empty
			// after Clear and Create is never called.
			int regiNum = m_ServerData.m_RegisterArray == null ? 0 : m_ServerData.m_RegisterArray.Length;
			if (regiNum > 0)
			{
				// Data is a struct, so each element starts at default values and only the data
				// field is filled. As a result selected is false, selectNumber is 0 and
				// onClickFunction is null for every row. For example, 3 register entries give 3
				// rows in the same order.
				CharaRegisterListItem.Data[] itemArray = new CharaRegisterListItem.Data[regiNum];
				for (int i = 0; i < regiNum; i++)
				{
					itemArray[i].data = m_ServerData.m_RegisterArray[i];
				}

				m_Adapter.Create(itemArray);
			}
		}
	}
	#endregion

	/// <summary>
	/// ボタン入力
	/// </summary>
	#region private void OnClickButton()
	private void OnClickButton()
	{
	}
	#endregion
	#endregion
}
