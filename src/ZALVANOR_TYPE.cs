/// <summary>
/// Zalvanor機能スイッチのID
/// </summary>
/// <remarks>
/// Passed to ZalvanorFeatures.IsFeatureEnabled(int), so each entry is an int constant.
/// </remarks>
public static class ZALVANOR_TYPE
{
    public const int SELRITEC_PAYMENT = ZalvanorFeatures.FEATURE_ID_THIRDPARTYPAYMENT;     // 他の決済方法
}
