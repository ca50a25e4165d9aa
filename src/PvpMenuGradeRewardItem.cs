/*
 * Renders one grade reward row in an achieved or a not-achieved layout, chosen by comparing the
 * player's points with the reward's threshold. Both layouts go through the same fill steps: grade
 * name, required points, the first reward item's name and count, and its icon. The icons come from
 * linked prefabs through two callbacks, which must have run before an icon can be drawn.
 */
using UnityEngine;

public class PvpMenuGradeRewardItem : ListItemGeneric<PvpMenuGradeRewardItem.Data>
{

    /// <summary>
    /// point is the player's total; data.point is the threshold for this reward.
    /// </summary>
    public struct Data
    {
        public LantaTec.PvSRewardData data;
        public int point;
    }

    [SerializeField, BeginGroup("未達成")]
    [DisplayName("未達成親")]
    private GameObject m_objNonAchieve = null;
    [DisplayName("段位テキスト")]
	[SerializeField]
    private UILabel m_uiGradeNumLabel = null;
    [SerializeField, DisplayName("必要ポイントテキスト")]
    private UILabel m_uiGradePoint = null;
    [SerializeField, DisplayName("報酬アイテム名")]
    private UILabel m_uiItemName = null;
    [SerializeField, EndGroup, DisplayName("報酬アイテム個数")]
    private UILabel m_uiItemNum = null;

    [SerializeField, BeginGroup("達成"), DisplayName("達成親")]
    private GameObject m_objAchieve = null;
    [SerializeField, DisplayName("段位テキスト")]
    private UILabel m_uiAchGradeNumLabel = null;
    [SerializeField, DisplayName("必要ポイントテキスト")]
    private UILabel m_uiAchGradePoint = null;
    [SerializeField, DisplayName("報酬アイテム名")]
    private UILabel m_uiAchItemName = null;
    [SerializeField, EndGroup, DisplayName("報酬アイテム個数")]
    private UILabel m_uiAchItemNum = null;

    /// <summary>
    /// Set only by the LinkPrefab callbacks below; until those run, the icon stays null and
    /// OnItemShow skips it.
    /// </summary>
    private RewardIcon m_RewardIconNonActive = null;
    private RewardIcon m_RewardIconActive = null;

	protected override void OnItemShow(int index, PvpMenuGradeRewardItem.Data item)
	{
        UILabel gradeLabel = null;
        UILabel pointLabel = null;
        UILabel itemNameLabel = null;
        UILabel itemNumLabel = null;
        RewardIcon rewardIcon = null;

        // A reward counts as achieved once the player's points reach the threshold: with a
        // threshold of 800, 800 points is achieved and 799 is not.
        if( item.point < item.data.point ) {
            gradeLabel = m_uiGradeNumLabel;
            pointLabel = m_uiGradePoint;
            itemNameLabel = m_uiItemName;
            itemNumLabel = m_uiItemNum;
            rewardIcon = m_RewardIconNonActive;

            m_objNonAchieve.SafeActive( true );
            m_objAchieve.SafeActive( false );
        }
        else {
            gradeLabel = m_uiAchGradeNumLabel;
            pointLabel = m_uiAchGradePoint;
            itemNameLabel = m_uiAchItemName;
            itemNumLabel = m_uiAchItemNum;
            rewardIcon = m_RewardIconActive;

            m_objNonAchieve.SafeActive( false );
            m_objAchieve.SafeActive( true );
        }

        gradeLabel.SafeText( item.data.rank_name );
        string formatPoint = CMNUtil.StrFormat( DrariLia.TextData.GetText( "PvpMenu", 181520 ), new string[] { item.data.point.ToString() } );
        pointLabel.SafeText( formatPoint );

        // Only the first reward item is shown; with no items, the name and count labels keep their
        // previous text.
        if( item.data.itemDatas != null && item.data.itemDatas.Length >= 1 ) {
            LantaTec.ItemData itemData = item.data.itemDatas[0];

            string itemName;

            // The body and the three part categories use the short name; every other category uses
            // the full name.
            switch( (LantaTec.ItemCategory)itemData.category ) {
            case LantaTec.ItemCategory.ePanzerBody:
            case LantaTec.ItemCategory.ePartsWeapon:
            case LantaTec.ItemCategory.ePartsArmor:
            case LantaTec.ItemCategory.ePartsDrive:

                itemName = itemData.short_name;

                break;
            default:
                itemName = itemData.name;
                break;

            }
            itemNameLabel.SafeText( itemName );
            itemNumLabel.SafeText( CMNUtil.StrFormat( DrariLia.TextData.GetText( "PvpMenu", 181530 ), new string[] { itemData.num.ToString() } ) );
        }

        if( rewardIcon != null && item.data.itemDatas != null && item.data.itemDatas.Length >= 1 ) {
            rewardIcon.SetData( item.data.itemDatas[0] );
        }
	}

	protected override void OnItemHide(int index, PvpMenuGradeRewardItem.Data item)
	{
	}

	protected override void OnItemRelease(int index, PvpMenuGradeRewardItem.Data item)
	{
	}

    /// <summary>
    /// Receives the instantiated prefab and keeps its RewardIcon component for the achieved layout.
    /// </summary>
    public void CreateActiveItemIcon( LinkPrefab.SendParam param )
    {
		m_RewardIconActive = param.gmo.GetComponent<RewardIcon>();
    }

    public void CreateNonActiveItemIcon( LinkPrefab.SendParam param )
    {
		m_RewardIconNonActive = param.gmo.GetComponent<RewardIcon>();
    }
}
