/*
 * Shows a character's name and level together with six team stats, either as plain values or as
 * before → after pairs. The up and down markers for each stat arrive through CreateUpObj and
 * CreateDownObj and are matched to stat groups by number.
 */
using DrariLia;
using UnityEngine;
using LantaTec;

public class FormationCharaCompositionInfo : CMNBehaviour
{
	public UILabel m_FullName;

	public LantaTec.DisplayObjectGroup m_GroupLevel;

	[DisplayName("攻撃[Attack]"), SerializeField]
	public DisplayObjectChange m_GroupAttack;

	[DisplayName("装甲[Armor]"), SerializeField]
	private DisplayObjectChange m_GroupArmor;

	[DisplayName("装填速度[Charge]"), SerializeField]
	private DisplayObjectChange m_GroupCharge;

	[DisplayName("照準[Sight]"), SerializeField]
	private DisplayObjectChange m_GroupSight;

	[DisplayName("機動[Mobile]"), SerializeField]
	private DisplayObjectChange m_GroupMobile;

	[DisplayName("移動[Move]"), SerializeField]
	private DisplayObjectChange m_GroupMove;

	/// <summary>
	/// before must not be null. When after is null only plain values are shown. Otherwise each stat
	/// shows before and after separated by an arrow. When chara is null, the same fallback text is
	/// used for both name and level.
	/// </summary>
	public void SetData(CharaData chara, TeamData before, TeamData after = null)
	{
		string NONAME = DrariLia.TextData.GetText("Common", 20002);
		m_FullName.SafeText( (chara != null) ? chara.name : NONAME );
		m_GroupLevel.SetTitleValue("Lv.", (chara != null) ? chara.level.ToString() : NONAME);

		if (after == null)
		{
			m_GroupAttack.SetTitleValue( DrariLia.TextData.GetText("Common", 21401), before.Attack);	// "攻撃" 
			m_GroupArmor.SetTitleValue(  DrariLia.TextData.GetText("Common", 21402), before.Defense);	// "装甲"
			m_GroupCharge.SetTitleValue( DrariLia.TextData.GetText("Common", 21406), before.LoadSpeed);	// "装填速度"
			m_GroupSight.SetTitleValue(	 DrariLia.TextData.GetText("Common", 21404), before.Hit);			// "命中" 
			m_GroupMobile.SetTitleValue( DrariLia.TextData.GetText("Common", 21403), before.Evade);		// "回避"
			m_GroupMove.SetTitleValue(	 DrariLia.TextData.GetText("Common", 21405), before.Move);			// "移動"
		}
		else
		{
			m_GroupAttack.SetTitleChangeValue( DrariLia.TextData.GetText("Common", 21401), before.Attack,	  after.Attack,		"→" );	// "攻撃" 
			m_GroupArmor.SetTitleChangeValue(  DrariLia.TextData.GetText("Common", 21402), before.Defense,	  after.Defense,	"→" );	// "装甲"
			m_GroupCharge.SetTitleChangeValue( DrariLia.TextData.GetText("Common", 21406), before.LoadSpeed, after.LoadSpeed, "→" );	// "装填速度"
			m_GroupSight.SetTitleChangeValue(  DrariLia.TextData.GetText("Common", 21404), before.Hit,       after.Hit,        "→" );	// "命中" 
			m_GroupMobile.SetTitleChangeValue( DrariLia.TextData.GetText("Common", 21403), before.Evade,     after.Evade,      "→" );	// "回避"
			m_GroupMove.SetTitleChangeValue(   DrariLia.TextData.GetText("Common", 21405), before.Move,      after.Move,       "→" );	// "移動"
		}
	}

	/// <summary>
	/// The incoming object is hidden even when its number matches no group. When it does match, it
	/// becomes that stat's "up" marker.
	/// </summary>
	public void CreateUpObj(LinkPrefab.SendParam _prm)
	{
		_prm.gmo.SetActive(false);
		DisplayObjectChange grp = GetObjGroup(_prm.number);
		if( grp != null ){
			grp.m_ObjUp = _prm.gmo;
		}
	}

	/// <summary>
	/// Same as CreateUpObj, but stores the object as the "down" marker.
	/// </summary>
	public void CreateDownObj(LinkPrefab.SendParam _prm)
	{
		_prm.gmo.SetActive(false);
		DisplayObjectChange grp = GetObjGroup(_prm.number);
		if( grp != null ){
			grp.m_ObjDown = _prm.gmo;
		}
	}

	/// <summary>
	/// Maps the numbers to stats: 1 Attack, 2 Sight, 3 Armor, 4 Move, 5 Mobile, 6 Charge. This
	/// order differs from the field order. Any other number returns null.
	/// </summary>
	private DisplayObjectChange GetObjGroup(int _num) {
		switch( _num ){
		case 1: return m_GroupAttack;
		case 2: return m_GroupSight;
		case 3: return m_GroupArmor;
		case 4: return m_GroupMove;
		case 5: return m_GroupMobile;
		case 6: return m_GroupCharge;
		}
		return null;
	}
}
