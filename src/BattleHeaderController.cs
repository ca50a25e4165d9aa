/*
 * Drives the battle header: user and enemy names, the turn counter, surviving and maximum tank
 * counts for both sides, and per-rarity drop counts. Awake reads the starting survivor counts from
 * the label text and resets the three drop counters to "0", so later reads and increments parse
 * numbers. Survivor counts are cached in fields, but the maximum counts live only in their labels,
 * so their getters parse the label text back. AddDropItemNum routes each drop to a counter by the
 * same 3/2/other rarity split as BattleDropItem.
 */
using UnityEngine;

/// <summary>
/// 戦闘画面ヘッダー制御用
/// </summary>
public class BattleHeaderController : WindowBase, IWindowController
{
	/// <summary>
	/// ユーザ名
	/// </summary>
	[SerializeField][DisplayName("ユーザ名ラベル")]
	private UILabel	m_LabelUserName = null;
	/// <summary>
	/// 敵軍名
	/// </summary>
	[SerializeField][DisplayName("敵軍名ラベル")]
	private UILabel m_LabelEnemyName = null;
	/// <summary>
	/// 現在のターン数
	/// </summary>
	[SerializeField][DisplayName("経過ターンラベル1")]
	private UILabel m_LabelPassedTurn = null;
	[SerializeField][DisplayName("経過ターンラベル2")]
	private UILabel m_LabelPassedTurn2 = null;
	/// <summary>
	/// 自軍戦車数
	/// </summary>
	[SerializeField][DisplayName("自軍戦車数ラベル")]
	private UILabel m_LabelLeftPanzerNum = null;
	/// <summary>
	/// 自軍戦車最大数
	/// </summary>
	[SerializeField][DisplayName("自軍戦車最大数ラベル")]
	private UILabel m_LabelLeftPanzerMaxNum = null;
	/// <summary>
	/// 敵軍戦車数
	/// </summary>
	[SerializeField][DisplayName("敵軍戦車数ラベル")]
	private UILabel m_LabelRightPanzerNum = null;
	/// <summary>
	/// 敵軍戦車最大数
	/// </summary>
	[SerializeField][DisplayName("敵軍戦車最大数ラベル")]
	private UILabel m_LabelRightPanzerMaxNum = null;
	/// <summary>
	/// ドロップアイテム
	/// </summary>
	[SerializeField][DisplayName("ドロップアイテム関連ルートオブジェクト")]
	private GameObject	m_ObjDropItems = null;
	[SerializeField][DisplayName("ドロップアイテムラベルA")]
	private UILabel	m_LabelItemNumA = null;
	[SerializeField][DisplayName("ドロップアイテムラベルB")]
	private UILabel	m_LabelItemNumB = null;
	[SerializeField][DisplayName("ドロップアイテムラベルC")]
	private UILabel	m_LabelItemNumC = null;
	/// <summary>
	/// ターンの切り替えアニメーション
	/// </summary>
	[SerializeField][DisplayName("ターン切り替えアニメーション")]
	private Animation m_AnimationTurnChange = null;

	/// <summary>
	/// 自軍の生存数
	/// </summary>
	private int m_LeftPanzerNum = 0;
	/// <summary>
	/// 敵軍の生存数
	/// </summary>
	private int m_RightPanzerNum = 0;

	//---------------------------------------------------------------------.
	//-- 公開プロパティ.
	//---------------------------------------------------------------------.
	/// <summary>
	/// ユーザ名
	/// </summary>
	public string	userName {
		set {
			if(null != m_LabelUserName) {
				m_LabelUserName.text = value;
			}
		}
	}
	/// <summary>
	/// 敵軍名
	/// </summary>
	public string	enemyName {
		set {
			if(null != m_LabelEnemyName) {
				m_LabelEnemyName.text = value;
			}
		}
	}
	/// <summary>
	/// 現在のターン
	/// </summary>
	public int	currentTurn {
		set {
			// Both turn labels get the same value, and each assignment replays the turn-change
			// animation even when the number is unchanged.
			m_LabelPassedTurn.SafeText(value.ToString());
			m_LabelPassedTurn2.SafeText(value.ToString());
			// アニメーション再生
			if(null != m_AnimationTurnChange) {
				m_AnimationTurnChange.Play();
			}
		}
	}
	/// <summary>
	/// 自軍生存数
	/// </summary>
	public int	leftPanzerNum {
		get {
			return m_LeftPanzerNum;
		}
		set {
			// The label is rewritten only when the value differs from the cache, which Awake
			// seeded from the label itself so the two start in step.
			if(m_LeftPanzerNum != value) {
				m_LeftPanzerNum= value;
				if(null != m_LabelLeftPanzerNum) {
					m_LabelLeftPanzerNum.text = value.ToString();
				}
			}
		}
	}
	/// <summary>
	/// 自軍最大数
	/// </summary>
	public int	leftPanzerMaxNum {
		get
		{
			// The label text is the only stored copy of the maximum, so this parse throws
			// FormatException if the label holds non-numeric text; with no label assigned it
			// returns 0.
			return (null != m_LabelLeftPanzerMaxNum) ? int.Parse(m_LabelLeftPanzerMaxNum.text) : 0;
		}
		set {
			if(null != m_LabelLeftPanzerMaxNum) {
				m_LabelLeftPanzerMaxNum.text = value.ToString();
			}
		}
	}
	/// <summary>
	/// 敵軍生存数
	/// </summary>
	public int	rightPanzerNum {
		get {
			return m_RightPanzerNum;
		}
		set {
			if(m_RightPanzerNum != value) {
				m_RightPanzerNum = value;
				if(null != m_LabelRightPanzerNum) {
					m_LabelRightPanzerNum.text = value.ToString();
				}
			}
		}
	}
	/// <summary>
	/// 敵軍最大数
	/// </summary>
	public int  rightPanzerMaxNum {
		get
		{
			return (null != m_LabelRightPanzerMaxNum) ? int.Parse(m_LabelRightPanzerMaxNum.text) : 0;
		}
		set {
			if(null != m_LabelRightPanzerMaxNum) {
				m_LabelRightPanzerMaxNum.text = value.ToString();
			}
		}
	}
	/// <summary>
	/// ドロップアイテム取得数の表示フラグ
	/// </summary>
	public bool dropItemVisibled {
		get {
			// Reports activeSelf, so it can be true while a parent is inactive; with no root
			// object it reports false.
			return (null != m_ObjDropItems) ? m_ObjDropItems.activeSelf : false;
		}
		set {
			m_ObjDropItems.SafeActive(value);
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Awake() {
		base.Awake();

		// 参戦兵数の取得
		if(null != m_LabelLeftPanzerNum) {
			// int.Parse needs the label's design-time text to be an integer, otherwise Awake
			// throws.
			m_LeftPanzerNum = int.Parse(m_LabelLeftPanzerNum.text);
		}
		if(null != m_LabelRightPanzerNum) {
			m_RightPanzerNum = int.Parse(m_LabelRightPanzerNum.text);
		}

		// ドロップアイテム関連のラベル初期化
		m_LabelItemNumA.SafeText("0");
		m_LabelItemNumB.SafeText("0");
		m_LabelItemNumC.SafeText("0");
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void Enable() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public void Disable() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ドロップアイテム取得数の増加
	/// </summary>
	/// <param name="drop">ドロップアイテムのデータ.</param>
	public void AddDropItemNum(BattleDropItemData drop) {
		if(drop == null) {
			return;
		}

		// Rarity 3 counts into A, 2 into B and any other value into C; for example a rarity-1 drop
		// turns C's "4" into "5".
		switch(drop.rarity) {
		case 3:
			if(null != m_LabelItemNumA) {
				m_LabelItemNumA.text = (int.Parse(m_LabelItemNumA.text) + 1).ToString();
			}
			break;
		case 2:
			if(null != m_LabelItemNumB) {
				m_LabelItemNumB.text = (int.Parse(m_LabelItemNumB.text) + 1).ToString();
			}
			break;
		default:
			if(null != m_LabelItemNumC) {
				m_LabelItemNumC.text = (int.Parse(m_LabelItemNumC.text) + 1).ToString();
			}
			break;
		}
	}
}
