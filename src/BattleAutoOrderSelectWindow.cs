/*
 * Provides the strategy picker window and its option buttons. Each option labels itself from its
 * StrategyType in Awake. The window disables the option that matches the unit's current strategy,
 * passes a tapped option's type to the single onSelectDelegate set by the caller, then closes,
 * which clears that delegate. Open and Close are ignored while a transition runs, and Open may
 * start a tutorial sequence that locks input until opening finishes.
 */
using UnityEngine;
using System.Collections;
using Battle;
using DrariLia; 

/// 作戦撰択ウィンドウのリストアイテム
public class BattleAutoOrderSelectListItem : CMNBehaviour
{
	[DisplayName("作戦タイプ")]
	public StrategyType strategyType;
	
	private void Awake()
	{
		UILabel label = GetComponentInChildren<UILabel>();
		// Uses the same 50200-plus-type text ID as the list row's order label.
		label.SafeText(DrariLia.TextData.GetText("Battle", (DrariLia.TextData.ETextType)(50200 + (int)strategyType)));
	}
}

/// 作戦撰択ウィンドウ
public class BattleAutoOrderSelectWindow : WindowBase
{
	// 作戦撰択ウィンドウ表示用の選択肢リストアイテム
	private BattleAutoOrderSelectListItem[] m_ListItems = null;
	
	// 作戦選択
	public delegate void OnSelectOrderDelegate(Battle.StrategyType type);
	private OnSelectOrderDelegate m_OnSelectDelegate = null;
	public OnSelectOrderDelegate onSelectDelegate {
		get{ return m_OnSelectDelegate; }
		set{ m_OnSelectDelegate = value; }
	}
	
	/// 開く
	public override void Open()
	{
		// Ignored during a transition, so a repeated open cannot restart the animation or the
		// tutorial.
		if(m_Opening || m_Closing){
			return;
		}
		base.Open();

		if(BattleData.IsTutorial(BattleExtBase.EKeyTiming.Battle_first_operatable))
		{
			StartCoroutine(PlayTutorial_First_Operation1_2());
		}
		else if(BattleData.IsTutorial(BattleExtBase.EKeyTiming.Battle_second_operatable))
		{
			StartCoroutine(PlayTutorial_Second_Operation1_2());
		}
	}
	
	/// 閉じる
	public override void Close(bool deleteEnable = false)
	{
		if(m_Opening || m_Closing){
			return;
		}
		// Cleared so a later tap cannot reach an earlier row's callback; callers must set
		// onSelectDelegate again before each open. An ignored Close keeps it.
		m_OnSelectDelegate = null;
		base.Close(deleteEnable);
	}
	
	/// 特定の選択肢を無効にする
	public void DisableListItem(Battle.StrategyType type)
	{
		// Options are looked up once, including inactive ones, and cached; GetListItem shares the
		// same cache.
		if(null == m_ListItems){
			// 探す
			m_ListItems = GetComponentsInChildren<BattleAutoOrderSelectListItem>(true);
		}
		
		if(null != m_ListItems){
			foreach(var each in m_ListItems){
				UIButton btn = each.GetComponent<UIButton>();
				if(null != btn){
					btn.isEnabled = (type != each.strategyType);
				}
			}
		}
	}
	
	// 選択肢のいずれかをタップしたら呼ばれるコールバック
	public void OnClickOrderListItem(GameObject select)
	{
		// 選んだストラテジを教えてもらう
		BattleAutoOrderSelectListItem item = select.GetComponent<BattleAutoOrderSelectListItem>();
		if(null != item){
			if(null != m_OnSelectDelegate){
				m_OnSelectDelegate(item.strategyType);
			}
		}
		// The delegate has already run, which matters because Close clears it.
		if(!IsClosing){
			Close();
		}
	}
	
	private IEnumerator PlayTutorial_First_Operation1_2()
	{
		// 開き終わるまで入力を止める
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if(null != scene)
		{
			scene.LockInput();
		}
		// Input stays locked until the opening transition ends; then the tutorial plays, an arrow
		// points at the Attack option, and the tutorial step advances.
		while(m_Opening)
		{
			yield return null;
		}
		if(null != scene)
		{
			scene.UnLockInput();
		}
		TutorialManager mng = TutorialManager.Load();
		yield return StartCoroutine(mng.Play("battle_first_operation1_2"));
		mng.DisplayClickArrow(GetListItem(Battle.StrategyType.Attack).gameObject, TutorialTapArrow.EType.eLeft);
		BattleData.NextTutorialStep();
	}
	
	private IEnumerator PlayTutorial_Second_Operation1_2()
	{
		// 開き終わるまで入力を止める
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if(null != scene)
		{
			scene.LockInput();
		}
		// Same sequence as the first tutorial, but the arrow points at the Defense option.
		while(m_Opening)
		{
			yield return null;
		}
		if(null != scene)
		{
			scene.UnLockInput();
		}
		TutorialManager mng = TutorialManager.Load();
		yield return StartCoroutine(mng.Play("battle_second_operation1_2"));
		mng.DisplayClickArrow(GetListItem(Battle.StrategyType.Defense).gameObject, TutorialTapArrow.EType.eLeft);
		BattleData.NextTutorialStep();
	}
	
	
	private BattleAutoOrderSelectListItem GetListItem(Battle.StrategyType type)
	{
		if(null == m_ListItems){
			// 探す
			m_ListItems = GetComponentsInChildren<BattleAutoOrderSelectListItem>(true);
		}
		
		if(null != m_ListItems){
			foreach(var each in m_ListItems){
				if(type == each.strategyType){
					return each;
				}
			}
		}
		return null;
	}
}
