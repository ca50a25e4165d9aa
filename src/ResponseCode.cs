/// <summary>
/// 課金アイテム購入の検証結果コード(RESPONSE-CODE)
/// </summary>
/// <remarks>
/// Compared with HttpMsgPackRequest.ResponseCode (an int), so each entry is an int constant. The
/// numbers are the server's; they follow the payment codes of HttpResponseDefine (1181xx/1182xx)
/// as 1183xx.
/// </remarks>
public static class ResponseCode
{
    public const int ITEM_BUY_VALID_PRODUCTS_SALE                      = 118301;   // 販売中の商品ではない
    public const int ITEM_BUY_VALID_ALREADY_STORE                      = 118302;   // 購入済み(レシート処理済み)
    public const int ITEM_BUY_VALID_VERIFY_SIGNITURE                   = 118303;   // 署名検証失敗
    public const int ITEM_BUY_VALID_PLATFORM                           = 118304;   // プラットフォーム不一致
    public const int ITEM_BUY_VALID_UNSUPRATED_CURRENCY                = 118305;   // 未対応の通貨
    public const int ITEM_BUY_VALID_TRANSPORTFAILED                    = 118306;   // ストアとの通信失敗
    public const int ITEM_BUY_VALID_TOTAL_HOLD_OVER                    = 118307;   // 所持上限超過
    public const int ITEM_BUY_VALID_NATIVE_TOTAL_HOLD_OVER             = 118308;   // 有償分の所持上限超過
    public const int ITEM_BUY_VALID_MONTHLY_LIMIT_HOLD_OVER            = 118309;   // 月間購入上限超過
    public const int ITEM_BUY_VALID_MONTHLY_PERSONAL_LIMIT_HOLD_OVER   = 118310;   // 個人の月間購入上限超過
    public const int ITEM_BUY_VALID_SHOP_ITEM_NOT_FOUND                = 118311;   // 商品が見つからない
    public const int ITEM_BUY_VALID_MONTHLY_PRODUCT_LIMIT_HOLD_OVER    = 118312;   // 商品の月間購入上限超過
    public const int ITEM_BUY_VALID_PRODUCTS_EXPIRED                   = 118313;   // 販売期間外
    public const int ITEM_BUY_VALID_LIMITED_BY_DAY_TYPE                = 118314;   // 曜日限定
    public const int ITEM_BUY_VALID_FIRST_APPEAL_OBJECT_NOT_FOUND      = 118315;   // 初回限定商品なし
    public const int ITEM_BUY_VALID_DALY_LIMIT_HOLD_OVER               = 118316;   // 日間購入上限超過
    public const int ITEM_BUY_VALID_FAMILY_SHARE_BALANCE_SHORTAGE      = 118317;   // ファミリー共有の残高不足
    public const int ITEM_BUY_VALID_FAMILY_SHARE_INITIAL_LIMIT         = 118318;   // ファミリー共有の初回上限
}
