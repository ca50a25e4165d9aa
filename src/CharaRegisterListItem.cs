/*
 * Renders one row of the album list for an adapter that calls OnItemShow, OnItemHide and
 * OnItemRelease through the CmnUnloadListItem base. OnItemShow fills the name, rarity, level-max
 * marker and texture. Registered entries load their full texture by path; unregistered ones get
 * the default texture tinted black. OnItemShow also records the row index, the click callback and
 * a CharacterInfo, and the click handlers read these later. OnItemHide rebuilds the same texture
 * path and hands it back to the base. OnClickCharacter opens a character detail window through a
 * coroutine, but only for registered characters.
 */
using DrariLia;
using System.Collections;
using UnityEngine;

/// <summary>
/// Chara register list item.
/// </summary>
#region CharaRegisterListItem
public class CharaRegisterListItem : CmnUnloadListItem<CharaRegisterListItem.Data>
{
	/// <summary>
	/// Row payload kept by the adapter. Because it is a value type, any change to an element must
	/// be written back to the adapter to take effect, as SelectedItem does.
	/// </summary>
	public struct Data
	{
		//リストアイテムで使用したい変数を宣言できる
		public bool		selected;		// 選んだかどうか
		public int		selectNumber;	// 生徒画像の選択ID
		public LantaTec.AlbumCharaData data;	// データ
		public System.Action onClickFunction;		// クリックした時の処理
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	#region protected override void Awake()
	protected override void Awake()
	{
		// Assigned before base.Awake() runs, so the character texture is already in place when the
		// base class's Awake executes.
		m_MainTexture = m_TexChara;
		base.Awake();
	}
	#endregion

	// 生徒名
	[SerializeField]
	[DisplayName("生徒名")]
	private UILabel m_LabelName;

	// 生徒画像
	[DisplayName("生徒画像")]
	[SerializeField]
	private UITexture m_TexChara;

	// レア度
	[DisplayName("レア度")]
	[SerializeField]
	private CharaRarity	m_Rarity;

	// LVMAX
	[DisplayName("LVMAX")]
	[SerializeField]
	private GameObject m_ObjLevelMax;

	//　アイテムID
	private int itemId;

	// クリックした時の処理
	private System.Action m_ClickButtonFunction;

	// 生徒詳細ウインドウ
	LanriniaCharaViewController m_lanriniaCharaView;

	/// <summary>
	/// Display info handed to the detail window. It is rebuilt on every OnItemShow and read by
	/// OnClickCharacter.
	/// </summary>
	LanriniaCharaViewController.CharacterInfo m_charaInfo;

	/// <summary>
	/// 表示時(引数付き)
	/// </summary>
	#region protected override void OnItemShow(int index, Data item)
	/// <param name="index"> インデックス</param>
	/// <param name="item"> データ</param>
	protected override void OnItemShow(int index, Data item)
	{
		// Reset first so that a row shown with null data does not keep the previous row's
		// character info.
		m_charaInfo = LanriniaCharaViewController.CharacterInfo.def;

		// The row index is remembered so SelectedItem can tell which adapter element belongs to
		// this row.
		itemId = index;
		m_ClickButtonFunction = item.onClickFunction;

		LantaTec.AlbumCharaData data = item.data;
		if(data != null)
		{
			if (data.IsRegistration)
			{
				// Built from the resource name, the full texture type and the resource type.
				// OnItemHide builds the path from the same arguments, so both calls refer to the
				// same texture.
				string strPath = AppUtil.GetPathCharaTexture(data.resource, LantaTec.ECharaTextureType.eFull, data.resource_type);	// 生徒画像(フル)パス取得
				OnItemShowFunc(strPath);
			}
			else
			{
				//無登録の生徒は画像をデフォルトにする
				if(m_TexChara != null)
				{
					// Unregistered characters never request their own texture; the default texture
					// is shown in its place.
					m_TexChara.mainTexture = m_DefaultTexture;
				}
			}

			// The name and rarity are set for registered and unregistered entries alike. The white
			// tint below leaves registered images as they are, while the black tint turns
			// unregistered ones fully black.
			m_LabelName.SafeText(data.name);	// 生徒名表示
			m_Rarity.SetRarity(data.rarity);				// レアリティ設定

			//	レベル上限なら
			m_ObjLevelMax.SafeActive(data.IsReachingMaxLevel);
			
			// 画像の色表示
			m_TexChara.color = data.IsRegistration ? Color.white : Color.black;
			
			//キャラの表示情報
			m_charaInfo = new LanriniaCharaViewController.CharacterInfo()
			{
				Name = data.name,
				ResName = data.resource,
				ResType = data.resource_type,
				IsRegistration = data.IsRegistration,
			};
		}
	}
	#endregion

	/// <summary>
	/// 非表示時
	/// </summary>
	#region protected override void OnItemHide()
	protected override void OnItemHide(int index, Data item)
	{
		// Recomputed with the same arguments as in OnItemShow, so OnItemHideFunc receives the
		// matching path. This also runs for unregistered rows, whose texture was never requested
		// through OnItemShowFunc.
		string strPath = AppUtil.GetPathCharaTexture(item.data.resource, LantaTec.ECharaTextureType.eFull, item.data.resource_type);
		OnItemHideFunc(strPath);
	}
	#endregion

	/// <summary>
	/// リリース時
	/// </summary>
	#region protected override void OnItemRelease()
	protected override void OnItemRelease(int index, Data item)
	{
	}
	#endregion

	#region プライベート関数

	/// <summary>
	/// アイテムが選択された時
	/// </summary>
	#region private void SelectedItem()
	private void SelectedItem()
	{
		// Each element is copied out of the adapter, its flag is updated and the copy is written
		// back, because Data is a struct. Afterwards only the element at itemId is selected. For
		// example, with 4 rows and itemId 2, only index 2 ends up true.
		for (int i = 0, iMax = parentAdapter.ItemCount; i < iMax; i++)
		{
			Data tmp = (Data)parentAdapter[i];
			tmp.selected = (i == itemId);
			parentAdapter[i] = tmp;
		}
	}
	#endregion

	/// <summary>
	/// 生徒詳細ページを開く
	/// </summary>
	#region private IEnumerator yieldOpenCharacterView()
	private IEnumerator yieldOpenCharacterView()
	{
		// The coroutine exits without opening anything when the current scene is not a
		// FormationScene.
		FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
		if (scene == null)
			yield break;

		//	生徒詳細プレハブ作成
		GameObject gmo = scene.CreateLinkPrefab("LanriniaCharaViewWindow");
		// The detail window receives its data and a half-transparent black background (alpha 0.5)
		// before Open is called.
		m_lanriniaCharaView = gmo.GetComponent<LanriniaCharaViewController>();
		//	情報渡し
		m_lanriniaCharaView.SetData(m_charaInfo);
		//	半透明ウインドウ
		m_lanriniaCharaView.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		//	詳細ウインドウオープン
		m_lanriniaCharaView.Open();
	}
	#endregion

	#endregion

	#region 処理

	/// <summary>
	/// ボタン押された処理
	/// </summary>
	#region public void OnClickButton()
	public void OnClickButton()
	{
		// Rows created by CharaRegisterController leave onClickFunction unset, so for them this
		// handler does nothing.
		if (m_ClickButtonFunction != null)
		{
			m_ClickButtonFunction();
		}
	}
	#endregion


	/// <summary>
	/// チーム生徒を押した
	/// </summary>
	#region public void OnClickCharacter() 
	public void OnClickCharacter()
	{
		// Uses the info from the last OnItemShow, so only rows showing a registered character open
		// the detail view.
		if (m_charaInfo.IsRegistration)
			StartCoroutine(yieldOpenCharacterView());
	}
	#endregion

	#endregion
}
#endregion
