/*
 * A battle map icon bound to one panzer. It shows a crew face texture, picks the left or right
 * teardrop frame by the panzer's group, and plays its animation when damage leaves the panzer's
 * life below its halfDamageRate percentage. BattleCharaIconController reads and writes the public
 * fields (hitRadius, the speed scales, sqrMagnitude, targetLocalPos, velocity, colliderEnabled)
 * every frame to place the icon and push overlapping icons apart. Clicks and long presses either
 * scroll the map to the panzer or, in the operation phase, act on it. SetParentPanzer must run
 * before input or damage events arrive, because the handlers dereference the panzer.
 */
using UnityEngine;

public class BattleCharaIcon : DrariLia.CMNBehaviour {

	[DisplayName("当たり判定半径")][BeginGroup("Parameter")]
	public float	hitRadius = 24.0f;

    /// <summary>
    /// The controller moves targetLocalPos this fraction of the way toward the clamped projected
    /// point each frame. With 0.8 and 10 units to go, it moves 8.
    /// </summary>
    public float iconTargetSpeedScale = 0.8f;

    [EndGroup]
	public float	moveSpeedScale = 0.4f;

    [DisallowNullOrEmptyAttribute]
    [SerializeField]
	[DisplayName("キャラテクスチャ")]
	UITexture				m_CharaTexture;

	[DisallowNullOrEmptyAttribute]
    [SerializeField]
	[DisplayName("自軍ティアドロップ")]
	UISprite				m_LeftFrameSprite;

    [DisallowNullOrEmptyAttribute]
    [SerializeField]
    [DisplayName("敵軍ティアドロップ")]
	UISprite				m_RightFrameSprite;

    [DisallowNullOrEmptyAttribute]
    [SerializeField]
    [DisplayName("回転対象のTransform")]
    Transform m_RotateRoot;

	Battle.BattlePanzer		m_ParentPanzer;

	public Battle.BattlePanzer parentPanzer {
		get {
			return m_ParentPanzer;
		}
	}

	/// <summary>
	/// Squared distance of the projected point from the controller's origin, which the controller
	/// uses to sort icons farthest first.
	/// </summary>
	public float sqrMagnitude;
	public Vector3 targetLocalPos;
	public Vector2 velocity;

    /// <summary>
    /// The controller sets this true when the icon lies outside the no-hit area; the same flag
    /// makes clicks scroll the map instead of selecting.
    /// </summary>
    bool m_FocusEnabled;
	public bool colliderEnabled {
		get { 
			return m_FocusEnabled;
		}
		set {
			m_FocusEnabled = value;
		}
	}

	/// <summary>
	/// Z rotation in degrees of m_RotateRoot, or 0 when there is no root. Reading goes through
	/// eulerAngles, so a value set as -30 reads back as 330.
	/// </summary>
	public float rotate {
		get {
			if (null != m_RotateRoot) {
				return m_RotateRoot.localRotation.eulerAngles.z;
			}
			return 0.0f;
		}
		set {
			if(null!= m_RotateRoot) {
				m_RotateRoot.localRotation = Quaternion.Euler(0.0f,0.0f,value);
			}
		}
	}

	Animation m_Animation = null;
	void Awake()
	{
		m_Animation = GetComponent<Animation>();
	}

	public void SetParentPanzer(Battle.BattlePanzer panzer, BattleVoiceData voice = null)
	{
		// Unsubscribe from the previous panzer so a reassigned icon stops reacting to that
		// panzer's damage.
		if(null != m_ParentPanzer)
		{
			m_ParentPanzer.onDamageEvent -= OnDamageParentPanzer;
		}
		m_ParentPanzer = panzer;
		if(null != m_ParentPanzer)
		{
            m_ParentPanzer.onDamageEvent += OnDamageParentPanzer;
			// A group other than Left or Right leaves both frames as they were.
			if (m_ParentPanzer.group == Battle.Group.Left) {
				m_LeftFrameSprite.enabled = true;
				m_RightFrameSprite.enabled = false;
			}
			else if (m_ParentPanzer.group == Battle.Group.Right) {
				m_LeftFrameSprite.enabled = false;
				m_RightFrameSprite.enabled = true;
			}

            BattleCrewData target_crew = null;
            if (voice!=null)
            {
                target_crew = voice.target_crew;
            }
            // Falls back to the leader when no voice is given or the voice has no target crew.
            if (target_crew == null)
            {
                target_crew = m_ParentPanzer.leaderChara;
            }
            if (target_crew!=null)
            {
                AppUtil.ChangeCharaTexture (m_CharaTexture, target_crew.resource, LantaTec.ECharaTextureType.eFIconL, target_crew.resource_type);
			}
		}
	}

	private void Update()
	{
		// While the animation plays, the texture widget is marked changed each frame so its
		// animated state is redrawn.
		if(m_Animation.isPlaying && null != m_CharaTexture)
		{
			m_CharaTexture.MarkAsChanged();
		}
	}

	// 自分の陣営のキャラならパネルを開く
	void OnClick()
	{
		if(m_FocusEnabled)
		{
			BattleManager.mapControl.SetMoving( m_ParentPanzer.transform.localPosition, 8.0f, null );
		}
		else if(BattleManager.isOperationPhase && m_ParentPanzer.operationEnabled) {
			// 選択中なら解除
			if(m_ParentPanzer.selected) {
				BattleManager.selection = null;
			}
			// ターン行動を行っていなければ選択登録する
			else {
				BattleManager.selection = m_ParentPanzer;
			}
		}
		else if(BattleManager.isOperationPhase && !m_ParentPanzer.operationEnabled)
		{
			// Forwards the click to the panzer's own OnClick handler.
			m_ParentPanzer.SendMessage("OnClick");
		}
	}

	// 自分の陣営のキャラならパネルを開く
	void OnLongPress()
	{
		if(m_FocusEnabled)
		{
			BattleManager.mapControl.SetMoving( m_ParentPanzer.transform.localPosition, 8.0f, null );
		}
		else if(BattleManager.isOperationPhase && m_ParentPanzer.operationEnabled) {
			BattleManager.Instance.OpenPanzerDetailMenu(m_ParentPanzer);
		}
	}

	// 被ダメージ演出
	void OnDamageParentPanzer( Battle.BattlePanzer target, Battle.BattlePanzer attacker )
	{
		// The damage event can name another target, so only this icon's panzer reacts.
		if(target == m_ParentPanzer)
		{
            if (m_Animation.isPlaying == false)
            {
                int current_hp = target.parameter.currentLife;
                int max_hp = target.parameter.maxLife;

                // With 30 of 100 life the ratio is 30, so the animation plays only if
                // halfDamageRate is above 30.
                if( ((float)current_hp/(float)max_hp*100.0f) < target.halfDamageRate ) {
                    m_Animation.Play();
                }
            }
        }
    }
}
