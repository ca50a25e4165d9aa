/*
 * Shop scene controller. On start it requests the shop's init data from the server and waits for
 * it. It then loads the BGM and, when the response names one, a top-screen voice list. Finally it
 * opens the menu id stored in the scene parameters. Menus are either the top screen or the list
 * screen, or the top screen with one of its dialog buttons triggered. Purchase and extension
 * requests update the shared m_ServerData init data and the header's currency display. Every
 * request raises m_requestCheck, and its response handler lowers it and stores the response in
 * m_SceneParam.
 */
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using UnityEngine;

using LitJson;
using LantaTec;

public class ShopScene : AppScene
{
	//////////////////////////////////////////////////////////////////////
	/// @name	定数を宣言する.
	//////////////////////////////////////////////////////////////////////
	public enum EMenu
	{
		/// <summary>
		/// eTop and eList open screens directly. Every later value opens the top screen and then
		/// runs one of its dialog button handlers.
		/// </summary>
		eTop = 0,
		eList,
		eChargeBullet,
		ePanzerEx,
		ePanzerPartsEx,
		eCharacterEx,
		eRepairEx,
	}

	//////////////////////////////////////////////////////////////////////
	/// @name	Mono.
	//////////////////////////////////////////////////////////////////////
	private ShopTopController m_CtrlTop;
	private ShopListController m_CtrlList;
	/// <summary>
	/// Start replaces this object with the control parameters already stored for the scene, when
	/// there are any.
	/// </summary>
	[HideInInspector]
	public ShopCtrlParam m_SceneParam = new ShopCtrlParam();											//!< シーン制御用データ.
	[HideInInspector]
	public ShopServerData m_ServerData = new ShopServerData();									//!< サーバー取得情報.
	
	public class ShopCtrlParam : AppScene.CtrlParam
	{
		/// <summary>
		/// Holds the last response received by any handler here, whether it succeeded or failed.
		/// </summary>
		public HttpMsgPackRequest m_Response;
		/// <summary>
		/// When set, a successful event-shop purchase increases this pack's buyCount.
		/// </summary>
		public ShopItemPackData m_TargetItemPack = null;
		public VoiceDataGroup m_TopVoice = null;										//!< トップ画面遷移用的ボイス.
		/// <summary>
		/// Set to true when the voice list loads, or when the init response arrives while a voice
		/// group is already held. Menus routed through the base OpenMenu clear it.
		/// </summary>
		public bool m_PlayTopVoice = false;
	}
	public class ShopServerData
	{
		public ResponseData_ShopInit m_ShopInitData;
		public LantaTec.SceneVoiceData topVoiceData = null;							//!< このシーンで使用するボイス情報(ダウンロード必要なし).
	}

	//----------------------------------------------------------------------
	// public 関数
	//----------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		CMNDebug.Log("Shop Start");

		// When no control parameters were stored, a fresh object is created and registered so that
		// later reads find the same instance.
		this.m_MenuId = this.GetSceneParamMenuId();
		this.m_SceneParam = this.GetSceneParamCtrl() as ShopCtrlParam;
		if ( this.m_SceneParam == null ) {
			this.m_SceneParam = new ShopCtrlParam();
			this.SetSceneParamCtrl( this.m_SceneParam );
		}

		// Create gets the negation of GetSceneParamBackEnable as its history flag.
		StartCoroutine( this.Create( !this.GetSceneParamBackEnable() ) );
	}

	protected IEnumerator Create ( bool historyEnable = true ) {

		this.RequestShopInit();
		// RequestWait is awaited before the voice check reads topVoiceData, which only the init
		// response fills in.
		yield return StartCoroutine( this.RequestWait() );
		
		// ローディング表示.
		CMNBehaviour<AppSystem>.Instance.ShowLoading( false );

		// BGMデータ取得.
		yield return StartCoroutine( SoundManager.yieldGetSoundData( "everyday_theme", SoundType.BGM, FinishLoadBGM ) );

		// ボイスデータ取得.
		if( this.m_ServerData.topVoiceData != null && !string.IsNullOrEmpty( this.m_ServerData.topVoiceData.list_resource ) ) {
			// The voice group is built only when the list loads. Otherwise m_TopVoice keeps its
			// earlier value and this call queues no top voice.
			yield return StartCoroutine( LoadVoiceList <CommonCharaVoiceList> ( this.m_ServerData.topVoiceData.list_resource, ECharaVoiceType.eCommon, this.gameObject, false, ( CommonCharaVoiceList _voice ) => {
				if( _voice != null ) {
					this.m_SceneParam.m_TopVoice = new VoiceDataGroup();
					this.m_SceneParam.m_TopVoice.voice_data = this.m_ServerData.topVoiceData;
					this.m_SceneParam.m_TopVoice.voice_list = _voice;
					this.m_SceneParam.m_PlayTopVoice = true;
				}
			}));
		}

		// The menu opens after the voice load, so m_SceneParam already carries m_TopVoice and
		// m_PlayTopVoice when it is passed in.
		this.OpenMenu( this.m_MenuId, this.m_SceneParam, historyEnable );

		// ローディング表示を閉じる.
		CMNBehaviour<AppSystem>.Instance.HideLoading( false );

		StartCoroutine ( this.AfterStart() );
	}
	
	//////////////////////////////////////////////////////////////////////
	/// @name  BGM読み込み完了.
	//////////////////////////////////////////////////////////////////////
	private void FinishLoadBGM( SoundData data )
	{
		BGMPlayer.Play( data, true, 1f, 1f );
	}

	public override void OpenMenu( int menuId, AppScene.CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true )
	{
		// The dialog menus bypass base.OpenMenu: the top screen is opened and added, then the
		// matching button handler runs as if it had been clicked. Only the default branch calls
		// the base class and uses ctrlParam. It opens the top or list screen for eTop or eList,
		// while other ids reach only the base.
		EMenu menu = (EMenu)menuId;
		switch(menu)
		{
			case EMenu.eChargeBullet:
				this.AddMenu( this.OpenTop() );
				this.m_CtrlTop.OnClickButton_ChargeBullet();
				break;

			case EMenu.ePanzerEx:
				this.AddMenu( this.OpenTop() );
				this.m_CtrlTop.OnClickButton_PanzerEx();
				break;

			case EMenu.ePanzerPartsEx:
				this.AddMenu( this.OpenTop() );
				this.m_CtrlTop.OnClickButton_PanzerPartsEx();
				break;

			case EMenu.eCharacterEx:
				this.AddMenu( this.OpenTop() );
				this.m_CtrlTop.OnClickButton_CharacterEx();
				break;

			case EMenu.eRepairEx:
				this.AddMenu( this.OpenTop() );
				this.m_CtrlTop.OnClickButton_RepairEx();
				break;

			default:
				base.OpenMenu( menuId, ctrlParam, historyEnable, closeEnable );
				menu = (EMenu)menuId;
				switch(menu)
				{
					case EMenu.eTop:
						this.AddMenu( this.OpenTop() );
					break;

					case EMenu.eList:
						this.AddMenu( this.OpenList() );
					break;
				}
				// The dialog branches leave m_PlayTopVoice unchanged, but any menu routed here
				// clears it after opening.
				this.m_SceneParam.m_PlayTopVoice = false;
				break;
		}

	}

	public override void OpenMenu( int menuId, bool historyEnable = true, bool closeEnable = true )
	{
		// Always passes the scene's own m_SceneParam, whatever parameters the caller holds.
		this.OpenMenu( menuId, this.m_SceneParam, historyEnable, closeEnable );
	}


	public void OpenShopDialog ( int menuId ) {
		// Does nothing until the top screen exists. Unlike OpenMenu, it neither opens nor adds
		// that screen, and ids other than the dialog menus are ignored.
		if( this.m_CtrlTop == null ) { return; }

		EMenu eMenu = (EMenu)menuId;
		switch(eMenu)
		{
		case EMenu.eChargeBullet:
			this.m_CtrlTop.OnClickButton_ChargeBullet();
			break;
			
		case EMenu.ePanzerEx:
			this.m_CtrlTop.OnClickButton_PanzerEx();
			break;
			
		case EMenu.ePanzerPartsEx:
			this.m_CtrlTop.OnClickButton_PanzerPartsEx();
			break;
			
		case EMenu.eCharacterEx:
			this.m_CtrlTop.OnClickButton_CharacterEx();
			break;
			
		case EMenu.eRepairEx:
			this.m_CtrlTop.OnClickButton_RepairEx();
			break;
		}
	}

	public override void CloseMenu(AppScene.SceneParam prm)
	{
		base.CloseMenu(prm);
	}

	
	

	/// <summary>
	/// トップ画面を表示する.
	/// </summary>
	private WindowBase OpenTop()
	{
		// The top controller is created once from the "ShopTop" link prefab and then reused, while
		// Open and SetData run on every call. If the link is missing, null is returned and nothing
		// opens.
		if ( this.m_CtrlTop == null )
		{
			LinkPrefab lnk = this.GetLinkPrefab("ShopTop");
			if ( lnk != null ) {
				GameObject go = lnk.Create();
				this.m_CtrlTop = go.GetComponent<ShopTopController>();
			}
		}

		if ( this.m_CtrlTop != null )
		{
			this.m_CtrlTop.Open();
			this.m_CtrlTop.SetData();
		}

		return this.m_CtrlTop;
	}

	public WindowBase OpenList()
	{
		// Same lazy creation as OpenTop, from the "CmnShopPanzerSoul" link. The purchase callback
		// is assigned again on every open.
		if ( this.m_CtrlList == null )
		{
			LinkPrefab lnk = this.GetLinkPrefab("CmnShopPanzerSoul");
			if ( lnk != null ) {
				GameObject go = lnk.Create();
				this.m_CtrlList = go.GetComponent<ShopListController>();
			}
		}

		if ( this.m_CtrlList != null )
		{
			this.m_CtrlList.Open();
			this.m_CtrlList.SetData(ShopListController.SHOP_MODE.SHOP, null);
			this.m_CtrlList.BuyVMoneyFunc = BuyVMoneyFunc;
		}

		return this.m_CtrlList;
	}

	private void BuyVMoneyFunc(ShopVMoneyData _vmoney)
	{
		// A null result leaves the stored balance unchanged. Otherwise the init data's vmoney_data
		// is replaced, so later reads of m_ShopInitData see the new balance.
		if (_vmoney == null)
			return;

		this.m_ServerData.m_ShopInitData.vmoney_data = _vmoney;
	}

	//----------------------------------------------------------------------
	// リクエスト.
	//----------------------------------------------------------------------
	private void RequestShopInit() {
		// m_requestCheck is raised before each request and lowered at the end of its handler,
		// whether the request succeeded or not, so it counts requests still unanswered.
		++this.m_requestCheck;
		this.RequestSceneInit (
			HttpRequestDefine.SHOP_INIT,
			null,
			this.ResponseShopInit
		);
	}
	private void ResponseShopInit( HttpMsgPackRequest response ) {
		if( response.isSuccess ) {
			ResponseData_ShopInit responseData = response.GetResponseData<ResponseData_ShopInit>();
			this.m_ServerData.m_ShopInitData = responseData;
			// The user data is initialized and pushed to the front menu before the shop list
			// entries are prepared.
			responseData.user_data.Init();
			FrontMenu.SetUserParam(responseData.user_data);

			// 時間が文字列で来てるのでパースする.
			if( responseData.shop_list != null && responseData.shop_list.Length > 0 ) {
				// Null entries in shop_list are skipped.
				foreach( var item in responseData.shop_list ) {
					if( item != null ) {
						item.Init();
					}
				}
			}

			this.m_ServerData.topVoiceData = responseData.voice;
			// For fresh parameters m_TopVoice is still null here, because Create loads the voice
			// only after this response. It is non-null only when reused parameters already carry a
			// voice group.
			this.m_SceneParam.m_PlayTopVoice = !( this.m_SceneParam.m_TopVoice == null );
		}
		// Stored for success and failure alike, and the counter is lowered last so the outcome is
		// in place once the request no longer counts as pending.
		this.m_SceneParam.m_Response = response;
		--this.m_requestCheck;
	}


	public void RequestShopUserRecoverStamina() {
		++this.m_requestCheck;
		HttpRequestManager.Request (
			HttpRequestDefine.SHOP_USER_RECOVER_STAMINA,
			null,
			this.ResponseShopUserRecoverStamina
		);
	}
	private void ResponseShopUserRecoverStamina( HttpMsgPackRequest response ) {
		if( response.isSuccess ) {
			ResponseData_ShopUserRecoverStamina responseData = response.GetResponseData<ResponseData_ShopUserRecoverStamina>();
			// These handlers expect m_ShopInitData to have been loaded by the init request.
			// Stamina is set locally to stamina_max rather than read from the response, and the
			// header balance is refreshed from vmoney_total.
			this.m_ServerData.m_ShopInitData.vmoney_data = responseData.vmoney_data;
			this.m_ServerData.m_ShopInitData.user_data.stamina = this.m_ServerData.m_ShopInitData.user_data.stamina_max;
			UserInfoController uicontroller = FrontMenu.GetUserParamController();
			uicontroller.SetPanzerSoul(responseData.vmoney_data.vmoney_total, "panzersoul_consume");
		}
		this.m_SceneParam.m_Response = response;
		--this.m_requestCheck;
	}


	public void RequestShopExtendTankInventory() {
		++this.m_requestCheck;
		HttpRequestManager.Request (
			HttpRequestDefine.SHOP_EXTEND_TANK_INVENTORY,
			null,
			this.ResponseShopExtendTankInventory
		);
	}
	private void ResponseShopExtendTankInventory( HttpMsgPackRequest response ) {
		if( response.isSuccess ) {
			ResponseData_ShopExtendTankInventory responseData = response.GetResponseData<ResponseData_ShopExtendTankInventory>();
			this.m_ServerData.m_ShopInitData.vmoney_data = responseData.vmoney_data;
			// Only the new tank limit and the balance are applied; the rest of tank_manage keeps
			// its previous values.
			this.m_ServerData.m_ShopInitData.tank_manage.tank_num_max = responseData.tank_num_max_after;
			UserInfoController uicontroller = FrontMenu.GetUserParamController();
			uicontroller.SetPanzerSoul(responseData.vmoney_data.vmoney_total, "panzersoul_consume");
		}
		this.m_SceneParam.m_Response = response;
		--this.m_requestCheck;
	}


	public void RequestShopExtendTankPartsInventory() {
		++this.m_requestCheck;
		HttpRequestManager.Request (
			HttpRequestDefine.SHOP_EXTEND_PARTS_INVENTORY,
			null,
			this.ResponseShopExtendTankPartsInventory
		);
	}
	private void ResponseShopExtendTankPartsInventory( HttpMsgPackRequest response ) {
		if( response.isSuccess ) {
			ResponseData_ShopExtendTankPartsInventory responseData = response.GetResponseData<ResponseData_ShopExtendTankPartsInventory>();
			this.m_ServerData.m_ShopInitData.vmoney_data = responseData.vmoney_data;
			// Only the parts limit changes; the tank limit set by other purchases is left as it
			// was.
			this.m_ServerData.m_ShopInitData.tank_manage.parts_num_max = responseData.parts_num_max_after;
			UserInfoController uicontroller = FrontMenu.GetUserParamController();
			uicontroller.SetPanzerSoul(responseData.vmoney_data.vmoney_total, "panzersoul_consume");
		}
		this.m_SceneParam.m_Response = response;
		--this.m_requestCheck;
	}


	public void RequestShopExtendCharaInventory() {
		++this.m_requestCheck;
		HttpRequestManager.Request (
			HttpRequestDefine.SHOP_EXTEND_CHARA_INVENTORY,
			null,
			this.ResponseShopExtendCharaInventory
		);
	}
	private void ResponseShopExtendCharaInventory( HttpMsgPackRequest response ) {
		if( response.isSuccess ) {
			ResponseData_ShopExtendCharaInventory responseData = response.GetResponseData<ResponseData_ShopExtendCharaInventory>();
			this.m_ServerData.m_ShopInitData.vmoney_data = responseData.vmoney_data;
			// Applies the new card limit only, leaving the rest of card_manage as it was.
			this.m_ServerData.m_ShopInitData.card_manage.card_num_max = responseData.card_num_max_after;
			UserInfoController uicontroller = FrontMenu.GetUserParamController();
			uicontroller.SetPanzerSoul(responseData.vmoney_data.vmoney_total, "panzersoul_consume");
		}
		this.m_SceneParam.m_Response = response;
		--this.m_requestCheck;
	}

	public void RequestShopExtendTankRepairSlot() {
		++this.m_requestCheck;
		HttpRequestManager.Request (
			HttpRequestDefine.SHOP_EXTEND_TANK_REPAIR_SLOT,
			null,
			this.ResponseShopExtendTankRepairSlot
		);
	}
	void ResponseShopExtendTankRepairSlot( HttpMsgPackRequest response ) {
		if( response.isSuccess ) {
			ResponseData_ShopExtendTankRepairSlot responseData = response.GetResponseData<ResponseData_ShopExtendTankRepairSlot>();
			this.m_ServerData.m_ShopInitData.vmoney_data = responseData.vmoney_data;
			// Both the new slot limit and the price of the next extension come from the response.
			this.m_ServerData.m_ShopInitData.tank_repair_num_max = responseData.tank_repair_num_max;
			this.m_ServerData.m_ShopInitData.tank_repair_extend_vmoney_value = responseData.tank_repair_extend_vmoney_value;
			UserInfoController uicontroller = FrontMenu.GetUserParamController();
			uicontroller.SetPanzerSoul(responseData.vmoney_data.vmoney_total, "panzersoul_consume");
		}
		this.m_SceneParam.m_Response = response;
		--this.m_requestCheck;
	}


	public void RequestShopBuyEventShop( int _event_id ) {
		++this.m_requestCheck;
		// Only the event id is sent with the request.
		RequestData_ShopBuyEventShop requestData = new RequestData_ShopBuyEventShop();
		requestData.event_id = _event_id;

		HttpRequestManager.Request (
			HttpRequestDefine.SHOP_BUY_EVENT_SHOP,
				requestData,
			this.ResponseShopBuyEventShop
		);
	}
	void ResponseShopBuyEventShop( HttpMsgPackRequest response ) {
		if( response.isSuccess ) {
			ResponseData_ShopBuyEventShop responseData = response.GetResponseData<ResponseData_ShopBuyEventShop>();
			// The purchase replaces user_data, vmoney_data, card_manage and tank_manage as whole
			// objects, and the header is refreshed from the new user_data.
			this.m_ServerData.m_ShopInitData.user_data = responseData.user_data;
			this.m_ServerData.m_ShopInitData.vmoney_data = responseData.vmoney_data;
			this.m_ServerData.m_ShopInitData.card_manage = responseData.card_manage;
			this.m_ServerData.m_ShopInitData.tank_manage = responseData.tank_manage;
			UserInfoController uicontroller = FrontMenu.GetUserParamController();
			uicontroller.SetData(responseData.user_data);
			// buyCount is raised locally on the pack chosen before the request. With no target
			// pack set, nothing is counted.
			if(this.m_SceneParam.m_TargetItemPack!=null){
				this.m_SceneParam.m_TargetItemPack.buyCount++;
			}
			
		}
		this.m_SceneParam.m_Response = response;
		--this.m_requestCheck;
	}
}
