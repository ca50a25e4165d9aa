/// <summary>
/// ミッション報酬
/// </summary>
/// <remarks>
/// The reward item of a mission (MissionData.reward). It converts both ways with
/// LantaTec.ItemData, so the item can be held as a Reward and handed to RewardIcon.SetData.
/// </remarks>
public class Reward
{
    public LantaTec.ItemData item;     // 報酬アイテム

    public static implicit operator Reward(LantaTec.ItemData item)
    {
        return (item != null) ? new Reward { item = item } : null;
    }

    public static implicit operator LantaTec.ItemData(Reward reward)
    {
        return (reward != null) ? reward.item : null;
    }
}
