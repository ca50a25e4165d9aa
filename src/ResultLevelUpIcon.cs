/// <summary>
/// レベルアップアイコン制御クラス
/// </summary>
using UnityEngine;
using LantaTec;

public class ResultLevelUpIcon : DrariLia.CMNBehaviour
{
	//
	[DisplayName("キャラアイコン")] [SerializeField] private CharaIcon m_CharaIcon;	//< アイコン

	//
	// ==========================================================
	//

	// 初期化済み
	bool				m_Initialized	= false;
	/// <summary>
	/// Cached by Init, which only SetData calls. IsPlaying and PlayAnim read it, so SetData must
	/// run first. It stays null if no Animation component exists.
	/// </summary>
	private Animation	m_Animation;		//< アニメーション
	//
	public bool IsPlaying{ get{ return m_Animation.isPlaying; } }

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
		if( !m_Initialized )
		{
			//
			m_Animation	= GetComponent<Animation>();
		} 
		// Marking the icon initialised keeps later SetData calls from searching for the component
		// again.
		m_Initialized = true;
	}


	/// <summary>
	/// データ設定
	/// </summary>
	public void SetData()
	{
		// 初期化
		Init();

		// 非表示から開始
		GameObjectExtension.SafeActive( base.gameObject, false );
	}

	/// <summary>
	/// レベルアップアニメーション再生
	/// </summary>
	public void PlayAnim( TeamCharaData _chara ,  LantaTec.SeatData _seat )
	{
		// キャラがいなければ非表示
		if( _chara == null )
		{
			// A null character hides the icon and skips both the icon data and the animation.
			base.gameObject.SetActive( false );
			return;
		}
		base.gameObject.SetActive( true );

		// アイコン表示
		m_CharaIcon.SetData( _seat, _chara.data,null);

		// アニメーション
		if( m_Animation.isPlaying ){ m_Animation.Stop(); }
		// Stopping first lets an animation already in progress restart from the beginning.
		m_Animation.Play();

	}

}
