/*
 * Runs a shop list window in one of three modes, showing buyable products, the player's V-money
 * and related dialogs. SetData resets the labels and buttons, then sets the background and popup
 * by mode. It empties the list through CallSetData, opens the window and sends the shop-list
 * request. The response stores V-money, products and items and asks AppSystem to restore pending
 * purchases; the list is built only when RestoreOK calls CallSetData, which calls CreateList. A
 * row click starts a store purchase through OnClickButtonListItem, and OnPurchaseBuy adds the
 * bought amounts to m_VMoney and hands it to BuyVMoneyFunc.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// ショップ共通リストコントローラー.
/// </summary>
/// <description>
/// Mark1_ショップ振り分け.inddの
/// ・トップコントローラー(1024) > 公式情報パネル部分(682)
/// ・コイン購入部分(742)
/// ・ハテナアイコン購入ポップアップ部分(775)
/// を運用する共通コントローラー.
/// </description>
public class ShopListController : LantaTec.AppWindowBase, IWindowController {

	//------------------------------.
	//	Enum.
	//------------------------------.
	//==============================.
	//・ショップ用モード.
	//==============================.
	public enum SHOP_MODE {
		/// <summary>
		/// SHOP gets no background and hides the popup parent; the other two modes get a
		/// half-transparent black background and show it. In ResponseVMoney, SHOP refreshes the
		/// window in place, while the other modes close it and run the end callback.
		/// </summary>
		SHOP,		//公式情報パネル.
		BATTLE,		//コイン購入画面.
		QUEST,		//ハテナアイコン購入ポップアップ部分(775).
	}

	//------------------------------.
	//	Delegate.
	//------------------------------.
	public delegate void BuyVMoneyCallback( LantaTec.ShopVMoneyData _vmoney );

	//------------------------------.
	//	SerializeField.
	//------------------------------.
	//--------------------------------.
	//-	List.
	//--------------------------------.
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;

	//--------------------------------.
	//-	テキストデータ無し.
	//--------------------------------.
	[SerializeField, DisplayName("リストがない場合親オブジェクト")]
	private GameObject m_objNonData;
	[SerializeField, DisplayName("リストがない場合テキスト")]
	private UILabel m_uiNonDataText = null;
	[SerializeField, DisplayName("リストがない場合テキストシャドウ")]
	private UILabel m_uiNonDataShadowText = null;

	//--------------------------------.
	//-	ダイアログ用.
	//--------------------------------.
	[SerializeField, DisplayName("ポップアップウィンドウ用親オブジェクト")]
	private GameObject m_objPopupParent;

	//--------------------------------.
	//-	ボタン群.
	//--------------------------------.
	[SerializeField, DisplayName("Buttons")]
	private UITable m_buttonsTable;

	[SerializeField, DisplayName("Button 3rd payment")]
	private GameObject go_ButtonThirdPartyPayment;

	[SerializeField, DisplayName("ThirdPartyPaymentLabel")]
	private UILabel m_thirdPartyPaymentLabel;

	[SerializeField, DisplayName("ButtonASCT")]
	private GameObject go_ButtonASCT;

	[SerializeField, DisplayName("PanzerSoulHaveInfoLabel")]
	private UILabel m_panzerSoulHaveInfoLabel;

	//--------------------------------.
	//-	ボタン無しテキスト.
	//--------------------------------.
	[SerializeField, DisplayName("MessageDontSelect")]
	private UILabel m_messageDontSelect;
	[SerializeField, DisplayName("MessageDontSelectShadow")]
	private UILabel m_messageDontSelectShadow;

	//------------------------------.
	//	Field.
	//------------------------------.
	//--------------------------------.
	//-	SHOP MODE.
	//--------------------------------.
	private SHOP_MODE m_ShopMode;

	//--------------------------------.
	//-	Vコイン.
	//--------------------------------.
	private ShopVMoneyData m_VMoney = new ShopVMoneyData();

	//--------------------------------.
	//-	プロダクトリスト.
	//--------------------------------.
	private ShopStoneProduct[] m_ProductList;
	/// <summary>
	/// These getters return 0 while m_VMoney is null. SetData makes it null through
	/// CallSetData(null, …), and it stays null until a successful response sets it again.
	/// </summary>
	public int VMoneyFree { get { return m_VMoney != null ? m_VMoney.vmoney_free : 0; } }
	public int VMoneyCharge { get { return m_VMoney != null ? m_VMoney.vmoney_charge : 0; } }
	public int VMoneyTotal { get { return m_VMoney != null ? m_VMoney.vmoney_total : 0; } }
	/// <summary>
	/// The initial new ShopVMoneyData is replaced with null on every SetData, so this is true only
	/// after a response has supplied V-money data.
	/// </summary>
	public bool IsEnableVMoneyData { get { return m_VMoney == null ? false : true; } }
	private ShopStoneItem[] m_ItemList;

	//--------------------------------.
	//-	ダイアログ1〜参照用.
	//--------------------------------.
	private AppDialog m_DialogM1;
	private AppDialog m_DialogM2;
	private WebViewDialog m_DialogWebView;

	//--------------------------------.
	//-	年齢確認ダイアログ参照用.
	//--------------------------------.
	private ShopAgeDialog m_AgeDialog = null;

	//--------------------------------.
	//-	エラーダイアログ用.
	//--------------------------------.
	private AppDialog m_ErrorDialog;

	//--------------------------------.
	//-	終了時実行用.
	//--------------------------------.
	private System.Action m_EndFunc;
	/// <summary>
	/// Product ids in product-list order, passed with every purchase. They are rebuilt only when a
	/// non-null product list arrives, so a null list keeps the previous ids.
	/// </summary>
	private string[] m_ProductIds;
	private BuyVMoneyCallback m_BuyVMoneyFunc;
	/// <summary>
	/// Optional callback set by the caller. It runs after each successful purchase and receives the
	/// updated V-money object.
	/// </summary>
	public BuyVMoneyCallback BuyVMoneyFunc { get { return m_BuyVMoneyFunc; } set { m_BuyVMoneyFunc = value; } }

	//============================================.
	//	public.
	//============================================.
	//--------------------------------.
	//-	開く.
	//--------------------------------.
	public void Enable() {
		gameObject.SetActive( true );	
	}

	//--------------------------------.
	//-	閉じる.
	//--------------------------------.
	public void Disable() {
		gameObject.SetActive( false );	
	}

	//--------------------------------.
	//-	データセット.
	//--------------------------------.
	/// <summary>
	/// ショップデータセット.
	/// </summary>
	/// <param name="shopMode">ショップ用モード</param>
	/// <param name="func">ショップ終了時実行関数</param>
	public void SetData( SHOP_MODE shopMode, System.Action func ) {

		// UI
		go_ButtonThirdPartyPayment.SetActive(false);
		// Both extra buttons start hidden. The third-party payment button is shown again only if
		// the feature-switch reply at the end of this method enables it.
		go_ButtonASCT.SetActive(false);
		m_thirdPartyPaymentLabel.text = TextData.GetText("Zalvanor", 900077);		// 第三方支付
		m_panzerSoulHaveInfoLabel.text = TextData.GetText("Shop", 100500);			// 戦車魂の購入

		m_messageDontSelect.text = TextData.GetText("Zalvanor", 900070);
		m_messageDontSelectShadow.text = TextData.GetText("Zalvanor", 900070);

		m_ShopMode = shopMode;

		//--------------------------------.
		//-	終了時に実行したい関数登録.
		//--------------------------------.
		m_EndFunc = func;
	
		//--------------------------------------.
		//-	公式情報パネルは黒塗り・見栄えを白に.
		//-	それ以外はマニュアル表記に従いBG表示.
		//--------------------------------------.
		if( m_objPopupParent != null ) {
			if( m_ShopMode == SHOP_MODE.SHOP ) {
				// Setting m_PopupEnable matches the mode, false here and true in the other branch.
				BackGround = null;
				m_PopupEnable = false;

				//--------------------------------.
				//-	専用のウィンドウを非表示.
				//--------------------------------.
				m_objPopupParent.SetActive( false );
			}
			else {

				// The 50% black background is made under the window's parent object, not under the
				// window itself.
				BackGround = AppUtil.CreateBackGround( new Color( 0.0f,0.0f,0.0f,0.5f ), transform.parent.gameObject );
				m_PopupEnable = true; 
				
				//--------------------------------.
				//-	専用のウィンドウを表示.
				//--------------------------------.
				m_objPopupParent.SetActive( true );
			}
		}

		//--------------------------------.
		//-	画面表示判定を再起動.
		//-	リスト作成.
		//-	商品一覧取得データセット.
		//-	画面オープン.
		//--------------------------------.
		CallSetData( null, null, null, false );
		// The empty list is set with textEnable false, so the no-data text stays hidden while the
		// request is pending. The window opens before any network call, and the callbacks fill it
		// later.
		Open();

		//--------------------------------.
		//-	REST通信開始.
		//--------------------------------.
		RequestShopList();
		// The feature-switch query is independent of the shop-list request. Its callback shows or
		// hides the payment button, then repositions the button table so the visible buttons are
		// laid out again.
		CMNBehaviour<ZalvanorFeatures>.Instance.RequestSwitchInfo(() => {
			go_ButtonThirdPartyPayment.SetActive(CMNBehaviour<ZalvanorFeatures>.Instance.IsFeatureEnabled(ZALVANOR_TYPE.SELRITEC_PAYMENT));
			this.m_buttonsTable.Reposition();
		});

	}

	/// <summary>
	/// データセット.
	/// </summary>
	/// <param name="vmoney">Vコイン</param>
	/// <param name="productList">プロダクトリスト</param>
	/// <param name="itemList">商品リスト</param>
	/// <param name="textEnable">データ無し時文字表示</param>
	private void CallSetData( ShopVMoneyData vmoney, ShopStoneProduct[] productList, ShopStoneItem[] itemList, bool textEnable = true ) {

		// All three fields are replaced, even by null, before CreateList runs, because CreateList
		// reads the fields and not the parameters.
		m_VMoney = vmoney;
		m_ProductList = productList;
		m_ItemList = itemList;

		CreateList();

		if( productList != null ) {
			m_ProductIds = new string[productList.Length];
			for( int i = 0; i < productList.Length; i++ ) {
				m_ProductIds[i] = productList[i].product_id;
			}
		}

		//--------------------------------.
		//-	リスト表示後、データが無かった場合.
		//-	文言表示.
		//--------------------------------.
		if( ( m_ProductList == null || m_ProductList.Length <= 0 ) && textEnable ) {
			// The no-data text shows only for a null or empty product list with textEnable true.
			// SetData passes false, so nothing shows at first. RestoreOK uses the default true, so
			// an empty response shows the text.
			m_objNonData.SetActive( true );
			m_uiNonDataText.SafeText( TextData.GetText( "Shop", 100900 ) );	//データがありません.
			m_uiNonDataShadowText.SafeText( TextData.GetText( "Shop", 100900 ) ); //データがありません.
		}
		else {
			m_objNonData.SetActive( false );
		}

	}

	//--------------------------------.
	//-	リスト作成.
	//--------------------------------.
	private void CreateList() {

		//--------------------------------.
		//-	リスト生成.
		//--------------------------------.
		if( m_Adapter != null ) {

			//--------------------------------.
			//-	プロダクトがある場合.
			//--------------------------------.
			if( m_ProductList != null ) {
				// Each row gets its product, the item whose shop_goods_id matches (or null), and
				// the shared click handler. Data is a struct, so each array element is filled
				// field by field in place.
				var dataLength = m_ProductList.Length;

				//--------------------------------.
				//-	アイテム数分ループ.
				//--------------------------------.
				var listItemData = new ShopPriceListItem.Data[dataLength];
				for( var i = 0; i < dataLength; ++i ) {
					listItemData[i].productData = m_ProductList[i];
					listItemData[i].itemData = SearchItemData( m_ProductList[i].shop_goods_id );
					// A row reports its index, which OnClickButtonListItem uses to index
					// m_ProductList, so row order must stay equal to product order.
					listItemData[i].onClickFunction = OnClickButtonListItem;
				}
				m_Adapter.Create( listItemData, null );
			}
			else {
				// A null product list removes all rows.
				m_Adapter.Clear();
			}
		}
	}

	/// <summary>
	///	アイテムの指定検索.
	/// </summary>
	/// <param name="goods_id">ゲット対象の商品ID</param>
	private ShopStoneItem SearchItemData( int goods_id ) {
		// Linear search that returns the first item with a matching shop_goods_id. Later
		// duplicates are never returned, and null means no match.
		foreach( var v in m_ItemList ) {
			if( v.shop_goods_id == goods_id ) {
				return v;
			}
		}
		return null;
	}

	//--------------------------------.
	//-	年齢確認ダイアログを.
	//-	閉じた時のコールバック.
	//--------------------------------.
	private void OnCheckAgeResult( int result ) {
		// A result of 1 requests the full shop list again; any other value asks only for V-money
		// through RequestVMoney.
		if( result == 1 ) {
			//--------------------------------.
			//-	年齢確定パネル表示判定再起動.
			//--------------------------------.
			RequestShopList();
		} else {
			//--------------------------------.
			//-	年齢確認無しで商品選択.
			//--------------------------------.
			RequestVMoney();
		} // if-else.
	}

	//--------------------------------.
	//-	年齢確認ダイアログ生成.
	//--------------------------------.
	public void CreateAgeDialog() {

		// The age dialog object is created on first use and then reused.
		if( m_AgeDialog == null ) {
			m_AgeDialog = new ShopAgeDialog();
		}

		m_AgeDialog.CreateAgeDialog( SceneBase.Instance , m_DialogM2, OnCheckAgeResult);

	} // M70_年齢確認時の表示()



	//--------------------------------------------------.
	//-	M1-1 システムメッセージ確認部分. [ OK ]のみ.
	//--------------------------------------------------.
	public AppDialog OpenDialogM1( AppDialog dialog, string title, string mess1, string mess2 = "",string messNotice = "", string textButton = "" ,System.Action<int> func = null ) {

		//z-fighting対策.
		g_PopupZCount += 1;

		// Without a dialog to reuse, a medium OK-type dialog is created under the UI camera's
		// "Panel" child, or with no parent if there is no camera. Callers store the return value
		// and pass it back, as with m_ErrorDialog and m_DialogM1, so one dialog is reused.
		if( dialog == null ) {
			var uiroot = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", 
			                                                (uiroot != null ? uiroot.transform.Find( "Panel" ) : null) );
		}
		dialog.SetDataNotice( title, mess1, mess2, messNotice, null  );
		dialog.SetButtonText( textButton, null );
		dialog.ButtonFunction = func;

		dialog.Open();
		// The counter drops right after Open, so it is raised only while this dialog is created
		// and opened.
		g_PopupZCount -= 1;
		return dialog;
	}

	//--------------------------------------------------.
	//-	M1-2 システムメッセージ確認部分. [ はい/いいえ ]選択ダイアログ.
	//--------------------------------------------------.
	public AppDialog OpenDialogM2( AppDialog dialog, string title, string mess1, string mess2 = "",string messNotice = "", System.Action<int> func = null ) {

		// Same as OpenDialogM1 but yes/no type, with no custom button text and no z-count change.
		// ButtonFunction receives the chosen button as an int.
		if( dialog == null ) {
			var uiroot = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", 
			                                                (uiroot != null ? uiroot.transform.Find( "Panel" ) : null) );
		}
		dialog.SetDataNotice( title, mess1, mess2, messNotice, null  ) ;

		dialog.ButtonFunction = func;

		dialog.Open();

		return dialog;
	}
	//--------------------------------------------------.
	//--------------------------------------------------.
	//--------------------------------------------------.

	//--------------------------------.
	//-	購入ボタンの振り分け.
	//--------------------------------.
	private void OnClickButtonListItem( int id ) {
		// A row index at or past the end of m_ProductList is ignored.
		if( m_ProductList.Length <= id ) {
			return;
		}
		CMNDebug.Log( "Select Item = " + id + ": productId = " + m_ProductList[id].product_id );

		var sys = CMNBehaviour<AppSystem>.Instance;
		// PurchaseBuy returning false means the purchase could not start, and a reused error
		// dialog with one OK button is shown. Otherwise the result arrives later through
		// OnPurchaseBuy.
		if( !sys.PurchaseBuy( m_ProductList[id].product_id, m_ProductIds, OnPurchaseBuy ) ) {
			m_ErrorDialog = OpenDialogM1( m_ErrorDialog, TextData.GetText( "Shop", 100930 ),//ストア接続エラー.
			                                             TextData.GetText( "Shop", 100940 ),//ストア接続に失敗しました.
			                                             string.Empty, string.Empty, TextData.GetText( "System", 10101 ), null );//OK.
		}
	}
	//--------------------------------.
	//-	購入成功コールバック.
	//--------------------------------.
	private void OnPurchaseBuy( int num_charge, int num_free ) {
		//--------------------------------.
		//-	エラーモーダル表示中の場合、閉じる.
		//--------------------------------.
		if( m_ErrorDialog != null && m_ErrorDialog.gameObject.activeInHierarchy ) {
			// An error dialog still shown from an earlier failure is closed first.
			m_ErrorDialog.Close();
		}
		//--------------------------------.
		//-	Vコインデータ更新.
		//--------------------------------.
		m_VMoney.vmoney_charge += num_charge;
		m_VMoney.vmoney_free += num_free;
		// The total is recomputed from the two parts. For example, charge 100 and free 20, after a
		// purchase of 50 charged and 10 free, become 150 and 30 with total 180.
		m_VMoney.vmoney_total = m_VMoney.vmoney_charge + m_VMoney.vmoney_free;
		//--------------------------------.
		//-	戦車魂表示更新.
		//--------------------------------.
		if( m_BuyVMoneyFunc != null ) {
			m_BuyVMoneyFunc( m_VMoney );
		}
	}

	//--------------------------------.
	//-  第三方支付购买ButtonOnClick.
	//--------------------------------.
	public void OnClickButtonThirdPartyPayment () {
		// Opens a fixed external payment page in the system browser.
		Application.OpenURL ("http://www.payment.example/mobile/ctc/pay_login.aspx?srv=20161123");
	}

	//--------------------------------.
	//-	Shop Terms of Transaction ButtonOnClick.
	//--------------------------------.
	public void OnClickButtonASCT() {

		//z-fighting対策.
		g_PopupZCount += 1;

		// The web view dialog is loaded from its prefab on first click and reused afterwards. It
		// is placed under the window's parent and moved to the window's layer. If loading or
		// instantiation fails, nothing opens, but the counter is still lowered below.
		if( m_DialogWebView == null ) {
			string path = "Prefabs/Common/CmnWebInfo";
			GameObject src = CMNResources.Load( path, null ) as GameObject;
			if( src != null ) {
				GameObject go = CMNUtil.InstantiatePrefub( src, "WebViewDialog", transform.parent );
				if( go != null ) {
					go.SetLayer( transform.gameObject.layer );
					m_DialogWebView = go.GetComponent<WebViewDialog>();
				}
			}
		}
		if( m_DialogWebView != null ) {
			// Data is set on every open, and a new unparented background is created each time.
			m_DialogWebView.SetData( HttpMsgPackRequest.GetResourceUrl( "resource/sctl/" ), TextData.GetText( "Shop", 100690 ), null );//Shop取引条件.
			m_DialogWebView.BackGround = AppUtil.CreateBackGround( new Color( 0.0f, 0.0f, 0.0f, 0.5f ), null );
			m_DialogWebView.Open();
		}
		g_PopupZCount -= 1;
	}

	//--------------------------------.
	//-	ハテナボタン→戦車魂購入情報.
	//--------------------------------.
	public void OnClickButtonSoulInfo(){
		// Shows the soul-info OK dialog with the charged and free V-money counts inserted into the
		// format text, reusing m_DialogM1.
		m_DialogM1 = OpenDialogM1(
						m_DialogM1, 
						TextData.GetText( "Shop", 100500 ), 
						TextData.GetText( "Shop", 100510 ), 
						CMNUtil.StrFormat( TextData.GetText( "Shop", 100520 ), new string[] { m_VMoney.vmoney_charge.ToString(), m_VMoney.vmoney_free.ToString() } ), 
						TextData.GetText( "Shop", 100530 ),
						TextData.GetText( "System", 10101 ), //OK
			null );
	}

	//--------------------------------.
	//-	閉じるボタン.
	//--------------------------------.
	public void OnClickClose(){
		//--------------------------------.
		//-	画面を閉じる.
		//--------------------------------.
		Close();

		//--------------------------------.
		//-	終了時実行関数判定 =>実行.
		//--------------------------------.
		if( m_EndFunc != null ) {
			// The end callback runs after Close, so it sees the window already closing.
			m_EndFunc();
		}
	}

	//--------------------------------.
	//-	REST【ショップ一覧取得】.
	//--------------------------------.
	private void RequestShopList() {

		// The request carries the platform, and the reply goes to ResponseShopList.
		RequestData_ShopList request = new RequestData_ShopList();
		request.platform = AppUtil.GetPlatform();

		HttpRequestManager.Request( HttpRequestDefine.SHOP_LIST, request, ResponseShopList );
	}
	//--------------------------------.
	//-	ショップ一覧取得レスポンス 成功.
	//--------------------------------.
	private void ResponseShopList( HttpMsgPackRequest response ) {

		// A failed response leaves the stored data and the list unchanged.
		if( response.isSuccess ) {

			ResponseData_ShopList responseData = response.GetResponseData< ResponseData_ShopList >();
			
			//--------------------------------.
			//-	REST通信成功時,戦車魂表示を設定.
			//--------------------------------.
			m_VMoney = responseData.vmoney_data;

			//--------------------------------.
			//-	商品リストの取得.
			//--------------------------------.
			m_ProductList = responseData.productList ;
			m_ItemList = responseData.itemList ;

			//--------------------------------.
			//-	未納課金アイテムを回収.
			//-	レシート検証.
			//--------------------------------.
			var sys = CMNBehaviour<AppSystem>.Instance;
			// Error-response dialogs are switched off during Restore and back on in RestoreOK. The
			// list is built only in RestoreOK, so it stays empty until the restore finishes.
			sys.IsErrorResponseDialog = false;
			sys.Restore( RestoreOK );
			sys.ProductList = m_ProductList;

		}
	}

	//--------------------------------------------
	// Storeで復元に成功した時のコールバック
	//--------------------------------------------
	private void RestoreOK( bool success ) {
		var sys = CMNBehaviour<AppSystem>.Instance;
		// Whether or not the restore succeeded, the list is rebuilt from the stored response data
		// with the no-data text allowed.
		sys.IsErrorResponseDialog = true;

		if( success ) {
			CallSetData( m_VMoney, m_ProductList, m_ItemList );
		} else {
			CallSetData( m_VMoney, m_ProductList, m_ItemList );
		}

	}

	//--------------------------------.
	//-	REST【ショップ一覧取得】.
	//--------------------------------.
	private void RequestVMoney() {

		// Uses the same endpoint as RequestShopList but with a null body, and the reply goes to
		// ResponseVMoney.
		HttpRequestManager.Request( HttpRequestDefine.SHOP_LIST, null, ResponseVMoney );
	}
	//--------------------------------.
	//-	ショップ一覧取得レスポンス 成功.
	//--------------------------------.
	private void ResponseVMoney( HttpMsgPackRequest response ) {

		// In SHOP mode only the V-money is kept. Both lists are passed as null, so the rows are
		// cleared and the no-data text is shown.
		if( response.isSuccess ) {
			
			ResponseData_ShopList responseData = response.GetResponseData< ResponseData_ShopList >();
			
			//--------------------------------.
			//-	REST通信成功時.
			//-	ショップ呼び出し時の挙動で分ける.
			//--------------------------------.

			//--------------------------------.
			//-	公式情報パネルの場合.
			//--------------------------------.
			if( m_ShopMode == SHOP_MODE.SHOP ) {
				//--------------------------------.
				//-	戦車魂表示を設定.
				//-	商品リストの取得.
				//--------------------------------.
				CallSetData( responseData.vmoney_data, null, null, true );
			}
			//--------------------------------.
			//-	コイン購入部分か.
			//-	ハテナアイコン購入ポップアップ部分の場合.
			//--------------------------------.
			else {

				//--------------------------------.
				//-	画面を閉じる.
				//--------------------------------.
				Close();

				//--------------------------------.
				//-	終了時実行関数判定 =>実行.
				//--------------------------------.
				if( m_EndFunc != null ) {
					// In the other modes the window closes and the end callback runs, as in
					// OnClickClose.
					m_EndFunc();
				}
			}
		}
	}



}
