/*
 * One row of the shop price list. On show, it fills the title, product name, formatted price and
 * an optional bonus line from its Data, then stores its index and the click callback. A click
 * sends that index back through the callback, which ShopListController sets to
 * OnClickButtonListItem, so the index must match the product's position there.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// ショップ金額リストアイテム.
/// </summary>
public class ShopPriceListItem : ListItemGeneric< ShopPriceListItem.Data > {
	//------------------------------.
	//	struct.
	//------------------------------.
	public struct Data {
		/// <summary>
		/// productData supplies every displayed text and the price. itemData may be null when no
		/// item matches, and onClickFunction receives the row index.
		/// </summary>
		public ShopStoneProduct productData;
		public ShopStoneItem itemData;
		public System.Action<int> onClickFunction;
	}

	[System.Serializable]
	public struct LabelData{
		[DisplayName("ItemTitle")]
		public UILabel ItemTitle ;
	}

	//------------------------------.
	//	SerializeField.
	//------------------------------.
	//--------------------------------.
	//-	各テキスト.
	//--------------------------------.
	[SerializeField, DisplayName("戦車魂テキスト")]
	private UILabel m_uiTextPanzerSoul;
	[SerializeField, DisplayName("価格テキスト")]
	private UILabel m_uiTextPrice;
	[SerializeField, DisplayName("値引きテキスト")]
	private UILabel m_uiTextPriceDown;

	//------------------------------.
	//	Field.
	//------------------------------.
	//--------------------------------.
	//-	itemId参照用.
	//--------------------------------.
	private int itemId;


	//--------------------------------.
	//-	ボタンが押下された場合の[複合]処理.
	//-	ListControllerに登録されている.
	//-	[商品選択]処理を呼び出します.
	//--------------------------------.
	private System.Action<int> m_ClickButtonFunction = null;

	//--------------------------------.
	//-	ラベル.
	//--------------------------------.
	[SerializeField, DisplayName("Labels")]
	private LabelData m_Labels;

	//--------------------------------.
	//-	ラベルセット.
	//--------------------------------.
	private void InitLabel(){
		// The title is a fixed localized text, set again each time the row is shown.
		m_Labels.ItemTitle.text = TextData.GetText("Common",24200);
	}

	//============================================.
	//	override.
	//============================================.
	//--------------------------------.
	//-	アイテム毎の表示設定.
	//-	ローカライズがアプリ内.
	//-	表記がMManualの表記とずれてる部分あり.
	//--------------------------------.
	protected override void OnItemShow (int index, Data item){

		// The stored index is what a click reports, so it is refreshed on every show along with
		// the texts.
		InitLabel();
		//--------------------------------.
		//-	選択IDはindexの値を入れておく.
		//--------------------------------.
		itemId = index;

		//--------------------------------.
		//-	戦車魂の名前がdataにない場合、0表示になるため.
		//-	戦車魂の表記.
		//--------------------------------.
		m_uiTextPanzerSoul.SafeText( item.productData.title_2 );

		//--------------------------------.
		//-	XXXを￥#,##0で購入.
		//-	表記がずれるため,保留.
		//--------------------------------.
		m_uiTextPrice.SafeText( CMNUtil.StrFormat ( TextData.GetText ("Shop",100910),new string[]{ item.productData.price.ToString() } ) );

		//--------------------------------.
		//-	値引きテキスト
		//--------------------------------.
		if( !string.IsNullOrEmpty(item.productData.bonus_text) ){
			// The bonus line is formatted and shown only when bonus_text is non-empty. Otherwise
			// it is hidden, so a row shown again for a product with no bonus does not keep old
			// text.
			m_uiTextPriceDown.SafeText(CMNUtil.StrFormat (TextData.GetText("Shop",100920),new string[]{ item.productData.bonus_text } ));
			m_uiTextPriceDown.gameObject.SetActive(true);
		}
		else{
			m_uiTextPriceDown.gameObject.SetActive(false);
		}



		//--------------------------------.
		//-	購入処理振り分け.
		//-	ListControllerの.
		//-	OnClickButtonListItemに渡す.
		//--------------------------------.
		m_ClickButtonFunction = item.onClickFunction;
	}	

	/// <summary>
	/// Hiding and releasing change nothing, so the last index and callback stay set.
	/// </summary>
	protected override void OnItemHide (int index, Data item){
	}	
	protected override void OnItemRelease (int index, Data item){
	}

	//============================================.
	//	Button(Function).
	//============================================.
	public void OnClickButton() {
		// Before the first OnItemShow the callback is null, and a click is ignored.
		if( m_ClickButtonFunction != null ) {
			m_ClickButtonFunction(itemId);
		}
	}

}
