/// <summary>
/// リザルトアイテム一覧表示クラス
/// </summary>
using UnityEngine;
using DrariLia;
using LantaTec;
using System;

public class ResultItemListItem : ListItemGeneric<ResultItemListItem.Data>
{
	/// <summary>
	/// Can be replaced by CreateRewardIcon from a linked prefab; OnItemShow uses whichever icon was
	/// set most recently.
	/// </summary>
	[DisplayName("RewardIcon")] [SerializeField] private RewardIcon		m_RewardIcon;	//< アイテムクラス
	[SerializeField , DisplayName("アイテム名表示用ラベル")]	private UILabel	m_ItemNameLabel;
	[SerializeField , DisplayName("開封アニメーション制御")]	private ResultOpenDropItem m_AnimCtrl;
	//
	[SerializeField , DisplayName("スプライト") , BeginGroup("コンテナ")]	private UISprite	m_sprite;				//< 内容表示用のスプライト
	/// <summary>
	/// Rarity r selects entry r − 1.
	/// </summary>
	[SerializeField , DisplayName("スプライト名(レア度の低い順)"), EndGroup]	private string[]	m_SpriteNameList;	//< 内容表示用のスプライト名 ( ※配列の数字はレア度 )
	//
	// ==========================================================
	//
	
	/// <summary>
	/// 構造体データ
	/// </summary>
	public struct	Data
	{
		public LantaTec.DropItemData	itemData;		//< 報酬予定リス
		//
		public Func<ResultOpenDropItem, bool>	registerFunc;	//< 登録予定のパネル
		public Func<ResultOpenDropItem, bool>	checkNextFunc;	//< 表示チェックパネル
		public Func<ResultOpenDropItem, bool>	waitFunc;		//< 待機するパネル
		public Func<ResultOpenDropItem, bool>	openNextFunc;	//< 開けた時に呼ばれるパネル
		public Func<ResultOpenDropItem, bool>	endFunc;		//< 表示終了
	}


	/// <summary>
	/// サンプルリスト用アイテム初期化処理
	/// </summary>
	protected override void OnItemShow( int index, Data item )
	{
		//
		// レアリティによって
		//
		if( item.itemData.container_rarity > 0 && m_SpriteNameList.Length > item.itemData.container_rarity - 1 )
		{
			// Example: rarity 3 with a three-entry list uses index 2. A rarity of 0, or one beyond
			// the list, leaves the sprite from the previous use of this reused item.
			m_sprite.spriteName = m_SpriteNameList[ item.itemData.container_rarity - 1];
		}
		
		//
		m_AnimCtrl.RegisterFunc = item.registerFunc;
		// Callbacks are reassigned on every show so the opening animation reports to the current
		// item's handlers.
		m_AnimCtrl.CheckNextFunc = item.checkNextFunc;
		m_AnimCtrl.WaitFunc =  item.waitFunc;
		m_AnimCtrl.OpenNextFunc = item.openNextFunc; 

		// アイテムデータ保持
		m_RewardIcon.SetData( item.itemData );
		// The short name fits the list cell; the full item data goes to the icon.
		m_ItemNameLabel.text = item.itemData.short_name ;
	}

	/// <summary>
	/// サンプルリスト用アイテム降ろし処理
	/// </summary>
	protected override void OnItemHide( int index, Data item )
	{
	}

	/// <summary>
	/// サンプルリスト用アイテム破棄処理
	/// </summary>
	protected override void OnItemRelease( int index, Data item )
	{
	}

	/// <summary>
	/// サンプルリスト用アイテムの
	/// クリック処理
	/// </summary>
	private void OnClick()
	{
	}

	/// <summary>
	/// リンク
	/// </summary>	
	public void CreateRewardIcon(LinkPrefab.SendParam param)
	{	
		//RewardIcon
		m_RewardIcon = param.gmo.GetComponent<RewardIcon>();
	}

}
