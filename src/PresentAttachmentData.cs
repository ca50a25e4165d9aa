using System;

/// <summary>
/// プレゼント・報酬の添付アイテム
/// </summary>
[Serializable]
public class PresentAttachmentData : LantaTec.ItemData
{
}
