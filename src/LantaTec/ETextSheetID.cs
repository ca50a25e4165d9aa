namespace LantaTec
{
    /// <summary>
    /// テキストのシート名
    /// </summary>
    /// <remarks>
    /// Passed to TextData.GetText(string, int), so each entry is the sheet name itself.
    /// </remarks>
    public static class ETextSheetID
    {
        public const string SYSTEM = "System";
        public const string COMMON = "Common";
        public const string APP_MENU = "AppMenu";
        public const string FORMATION = "Formation";
        public const string PVP_MENU = "PvpMenu";
        public const string TUTORIAL = "Tutorial";
        public const string ZALVANOR = "Zalvanor";
    }
}
