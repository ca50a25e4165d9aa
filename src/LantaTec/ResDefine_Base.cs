/*
 * Declares the payload classes exchanged with the game server: one request and one response for
 * each endpoint named in the summaries, covering shop, title screen, tutorial and Zalvanor-named
 * calls. Requests derive from RequestData_Base and responses from ResponseData_Base. Every class
 * is marked Serializable and keeps its data in public fields so a serializer can read and fill
 * them. Requests that declare no fields add nothing to what the base class carries.
 */
using System;

namespace LantaTec
{
    #region ShopInit

    /// <summary>
    /// API/shop/init
    [System.Serializable]
    public class ResponseData_ShopInit : ResponseData_Base
    {
        /// <summary>
        /// The shop's opening response bundles the user, virtual money, card and tank management
        /// snapshots with the prices and limits below, the item packs to list and the scene voice
        /// data.
        /// </summary>
        public LantaTec.UserParamData user_data;
		public LantaTec.ShopVMoneyData vmoney_data;
		public LantaTec.ShopCardManageData card_manage;
		public LantaTec.ShopTankManageData tank_manage;

        /// <summary>
        /// These are grouped by kind: a price in virtual money for each action, a maximum number of
        /// extensions and a current number of extensions, for cards, tanks, tank parts and repair
        /// slots.
        /// </summary>
        public int tank_repair_num_max;
        public int stamina_vmoney_value;
        public int card_extend_vmoney_value;
        public int tank_extend_vmoney_value;
        public int tank_parts_extend_vmoney_value;
        public int tank_repair_extend_vmoney_value;
        public int card_extend_max;
        public int tank_extend_max;
        public int tank_parts_extend_max;
        public int tank_repair_extend_max;
        public int card_extend_num;
        public int tank_extend_num;
        public int tank_parts_extend_num;
        
		public ShopItemPackData[] shop_list;
		public SceneVoiceData voice;

    }

	#endregion

    #region ShopList
    /// <summary> API/shop/list </summary>
    [System.Serializable]
    public class RequestData_ShopList : RequestData_Base
    {
        /// <summary>
        /// platform is a string here, as in the buy, transfer and login-list requests, while
        /// RequestData_TitleInit sends an int code.
        /// </summary>
        public string platform;
    }

    /// <summary> API/shop/list </summary>
    [System.Serializable]
    public class ResponseData_ShopList : ResponseData_Base
    {
        public LantaTec.ShopVMoneyData vmoney_data;
        /// <summary>
        /// Returns products and items as two lists; ResponseData_BuyStone returns ShopStoneItem
        /// entries as well.
        /// </summary>
        public ShopStoneProduct[] productList;
        public ShopStoneItem[] itemList;
    }
    #endregion

    #region BuyStone
    /// <summary> API/shop/buyStone </summary>
    [System.Serializable]
    public class RequestData_BuyStone : RequestData_Base
    {
        /// <summary>
        /// Carries the store purchase's product and order ids, its receipt and signature, and a
        /// family-share code as an int.
        /// </summary>
        public string platform;
        public string productId;
        public string orderId;
        public string receipt;
        public string signature;
        public int familyShareCode;
    }

    /// <summary> API/shop/buyStone </summary>
    [System.Serializable]
    public class ResponseData_BuyStone : ResponseData_Base
    {
        public ShopStoneItem[] item_list;
    }

    #endregion BuyStone

    #region Shop_UserRecoverStamina
    /// <summary> API/Shop/UserRecoverStamina </summary>
    [System.Serializable]
    public class RequestData_ShopUserRecoverStamina : RequestData_Base
    {
        /// <summary>
        /// The constructor is empty and the class declares no fields, so the request carries only
        /// base data.
        /// </summary>
        public RequestData_ShopUserRecoverStamina() { }
    }

    /// <summary> API/Shop/UserRecoverStamina </summary>
    [System.Serializable]
    public class ResponseData_ShopUserRecoverStamina : ResponseData_Base
    {
        /// <summary>
        /// Pairs the stamina before and after with the updated virtual money data, so the caller
        /// can show the change.
        /// </summary>
        public int stamina_before;
        public int stamina_after;
        public LantaTec.ShopVMoneyData vmoney_data;
    }
    #endregion Shop_UserRecoverStamina

    #region Shop_TankInventoryAdd
    /// <summary> API/shop/ExtendTankInventory </summary>
    [System.Serializable]
    public class RequestData_ShopExtendTankInventory : RequestData_Base
    {
        public RequestData_ShopExtendTankInventory() { }
    }

    /// <summary> API/shop/ExtendTankInventory </summary>
    [System.Serializable]
    public class ResponseData_ShopExtendTankInventory : ResponseData_Base
    {
        /// <summary>
        /// Like the other inventory extensions, this returns the old and new capacity with the
        /// updated virtual money data.
        /// </summary>
        public int tank_num_max_before;
        public int tank_num_max_after;
        public LantaTec.ShopVMoneyData vmoney_data;
    }
    #endregion

    #region Shop_TankPartsInventoryAdd
    /// <summary> API/shop/ExtendTankPartsInventory </summary>
    [System.Serializable]
    public class RequestData_ShopExtendTankPartsInventory : RequestData_Base
    {
        public RequestData_ShopExtendTankPartsInventory() { }
    }
    
    /// <summary> API/shop/ExtendTankPartsInventory </summary>
    [System.Serializable]
    public class ResponseData_ShopExtendTankPartsInventory : ResponseData_Base
    {
        public int parts_num_max_before;
        public int parts_num_max_after;
        public LantaTec.ShopVMoneyData vmoney_data;
    }
    #endregion


    #region Shop_CharacterInventoryAdd
    /// <summary> API/Shop/ExtendCharaInventory </summary>
    [System.Serializable]
    public class RequestData_ShopExtendCharaInventory : RequestData_Base
    {
        public RequestData_ShopExtendCharaInventory() { }
    }

    /// <summary> API/Shop/ExtendCharaInventory </summary>
    [System.Serializable]
    public class ResponseData_ShopExtendCharaInventory : ResponseData_Base
    {
        /// <summary>
        /// Card capacity before and after; the class name says Chara while the fields say card.
        /// </summary>
        public int card_num_max_before;
        public int card_num_max_after;
        public LantaTec.ShopVMoneyData vmoney_data;
    }
    #endregion Character_InventoryAdd

    #region ExtendRepairSlot
    /// <summary> API/Shop/ExtendRepairSlot </summary>
    [System.Serializable]
    public class RequestData_ShopExtendTankRepairSlot : RequestData_Base
    {
        public RequestData_ShopExtendTankRepairSlot() { }
    }

    /// <summary> API/Shop/ExtendRepairSlot </summary>
    [System.Serializable]
    public class ResponseData_ShopExtendTankRepairSlot : ResponseData_Base
    {
        /// <summary>
        /// Unlike the other extensions, this returns the new maximum and the repair-extension price
        /// instead of a before/after pair, matching the ResponseData_ShopInit fields of the same
        /// names.
        /// </summary>
        public int tank_repair_num_max;
        public int tank_repair_extend_vmoney_value;
        public LantaTec.ShopVMoneyData vmoney_data;
    }
    #endregion

    #region Shop_BuyEventShop
    /// <summary> API/Shop/BuyEventShop </summary>
    [System.Serializable]
    public class RequestData_ShopBuyEventShop : RequestData_Base
    {
        public int event_id;       // イベントID

        public RequestData_ShopBuyEventShop() { }
    }

    /// <summary> API/Shop/BuyEventShop </summary>
    [System.Serializable]
    public class ResponseData_ShopBuyEventShop : ResponseData_Base
    {
        /// <summary>
        /// Returns the same four snapshots that open ResponseData_ShopInit, without its prices,
        /// limits or item list.
        /// </summary>
        public LantaTec.UserParamData user_data;
        public LantaTec.ShopVMoneyData vmoney_data;
		public LantaTec.ShopCardManageData card_manage;
		public LantaTec.ShopTankManageData tank_manage;
    }
	#endregion Shop_BuyEventShop


    #region TitleInit
    /// <summary> API/title/init </summary>
    [System.Serializable]
    public class RequestData_TitleInit : RequestData_Base
    {
        /// <summary> 端末OS => 1:Android/2:iOS </summary>
        public int platform = 1;
        /// <summary>マスター バージョン</summary>
        public string ver;

        /// <summary>
        /// Each new request reports platform 1, which the field summary maps to Android, so other
        /// platforms must overwrite it after construction. ver is the master version from
        /// ApplicationSetting.MasterVersion, turned into text.
        /// </summary>
        public RequestData_TitleInit()
        {
            platform = 1;
            ver = ApplicationSetting.MasterVersion.ToString();
        }
    }

    /// <summary> API/title/init </summary>
    [System.Serializable]
    public class ResponseData_TitleInit : ResponseData_Base
    {
        /// <summary> マスターファイルリスト </summary>
        public string fileList;

        /// <summary> 事前機能が有効／無効 </summary>
        public bool pre_enable;

        /// <summary> リソースサーバーURL </summary>
        public string res_url;

        /// <summary>PVP用URL</summary>
        public string app_pvp_url;

        /// <summary>
        /// Until the response is filled in, fileList is an empty string rather than null and
        /// pre_enable is true.
        /// </summary>
        public ResponseData_TitleInit()
        {
            fileList = string.Empty;
            pre_enable = true;
        }
    }
    #endregion TitleInit

    #region TitleGetTransferCode
    /// <summary> API/title/GetTransferCode </summary>
    [System.Serializable]
    public class RequestData_TitleGetTransferCode : RequestData_Base
    {
        /// <summary>
        /// pass_phrase starts empty, so a request sent without setting it carries an empty string
        /// rather than null.
        /// </summary>
        public string pass_phrase = string.Empty;

    }

    /// <summary> API/title/GetTransferCode </summary>
    [System.Serializable]
    public class ResponseData_TitleGetTransferCode : ResponseData_Base
    {
        public string transfer_code;
    }
    #endregion TitleGetTransferCode

    #region TitleTransfer
    /// <summary> API/title/transfer </summary>
    [System.Serializable]
    public class RequestData_TitleTransfer : RequestData_Base
    {
        /// <summary>
        /// Identifies the account by transfer code and pass phrase, and names the device and
        /// platform it moves to.
        /// </summary>
        public string transfer_code;
        public string pass_phrase;
        public string device_id;
        public string platform;
    }

    /// <summary> API/title/transfer </summary>
    [System.Serializable]
    public class ResponseData_TitleTransfer : ResponseData_Base
    {
        /// <summary>
        /// Gives the account id and auth token, a new_code string, and the tutorial state as an int
        /// array.
        /// </summary>
        public int user_id;
        public string auth_token;
        public string new_code;
        public int[] tutorial_state;
    }
    #endregion TitleTransfer

    #region TitleCheckMaintenance
    /// <summary> API/title/checkMaintenance </summary>
    [System.Serializable]
    public class RequestData_TitleCheckMaintenance : RequestData_Base
    {
        public string pass_phrase = string.Empty;

    }

    /// <summary> API/title/checkMaintenance </summary>
    [System.Serializable]
    public class ResponseData_TitleCheckMaintenance : ResponseData_Base
    {
        /// <summary>
        /// Returns a bool, a message text and an int type; no meaning for the type values is
        /// declared here.
        /// </summary>
        public bool play_enable;
        public string message;
        public int type;

    }
    #endregion TitleCheckMaintenance

    #region TutorialUpdateStep
    /// <summary> Api/tutorial/UpdateStep </summary>
    [System.Serializable]
    public class RequestData_TutorialUpdateStep : RequestData_Base
    {
        /// <summary> /// チュートリアル種類 </summary>
        public int tutorial_type;
    }

    /// <summary> Api/tutorial/UpdateStep </summary>
    [System.Serializable]
    public class ResponseData_TutorialUpdateStep : ResponseData_Base
    { }
    #endregion

    #region TutorialCreateRoom
    /// <summary> Api/tutorial/CreateRoom </summary>
    [System.Serializable]
    public class RequestData_TutorialCreateRoom : RequestData_Base
    { }

    /// <summary> Api/tutorial/CreateRoom </summary>
    [System.Serializable]
    public class ResponseData_TutorialCreateRoom : ResponseData_Base
    {
        /// <summary> iバトルルームID </summary>
        public int battle_id;
    }

    #endregion

    #region ZalvanorEvent
    /// <summary>
    /// API/zalvanor/Event
    /// </summary>
    [System.Serializable]
    public class RequestData_ZalvanorEvent : RequestData_Base
    {
        /// <summary>
        /// eventId is camelCase, unlike event_id in RequestData_ShopBuyEventShop; the matching
        /// response declares no fields.
        /// </summary>
        public int eventId;
    }

    /// <summary>
    /// API/zalvanor/Event
    [System.Serializable]
    public class ResponseData_ZalvanorEvent : ResponseData_Base
    {
    }
    #endregion

    #region SwitchInfo
    /// <summary>
    /// API/title/SwitchInfo
    /// </summary>
    [System.Serializable]
    public class RequestData_SwitchInfo : RequestData_Base
    {
    }

    /// <summary>
    /// API/title/SwitchInfo
    [System.Serializable]
    public class ResponseData_SwitchInfo : ResponseData_Base
    {
        /// <summary>スイッチ情報</summary>
        public LantaTec.SwitchInfoData[] flags;
    }
    #endregion

    #region TitleTransfer
    /// <summary> API/zalvanor/transfer </summary>
    [System.Serializable]
    public class RequestData_ZalvanorTransfer : RequestData_Base
    {
        /// <summary>
        /// Unlike RequestData_TitleTransfer, this sends a zalvanorUserId and zalvanorKey pair and
        /// an oemType instead of a transfer code, all as strings.
        /// </summary>
        public string pass_phrase;
        public string device_id;
        public string platform;
        public string zalvanorUserId;
        public string zalvanorKey;
        public string oemType;
    }

    /// <summary> API/zalvanor/transfer </summary>
    [System.Serializable]
    public class ResponseData_ZalvanorTransfer : ResponseData_Base
    {
        /// <summary>
        /// Matches ResponseData_TitleTransfer without new_code.
        /// </summary>
        public int user_id;
        public string auth_token;
        public int[] tutorial_state;
    }
    #endregion TitleTransfer

    #region ZalvanorloginGetList
    /// <summary> API/zalvanor/loginGetList </summary>
    [System.Serializable]
    public class RequestData_ZalvanorloginGetList : RequestData_Base
    {
        /// <summary>
        /// Sends a version and a platform, both as strings.
        /// </summary>
        public string version;
        public string platform;
    }

    /// <summary> API/zalvanor/loginGetList </summary>
    [System.Serializable]
    public class ResponseData_ZalvanorloginGetList : ResponseData_Base
    {
        /// <summary>
        /// Returns game_version and platform plus four strings named login, app, pvp and res.
        /// </summary>
        public string game_version;
        public string platform;
        public string login;
        public string app;
        public string pvp;
        public string res;
    }
    #endregion ZalvanorloginGetList
}
