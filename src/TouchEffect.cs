/*
 * Plays a touch particle at the screen position where the first finger starts touching. Init
 * creates m_InitNum hidden instances. Update does nothing until Init has created at least one and
 * no creation has failed. GetFreeEffect reuses an instance whose particles have finished and
 * creates an extra one when all are busy, so the pool only grows.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;

public class TouchEffect : MonoBehaviour
{
	[SerializeField,DisplayName("事前作成数")]
	private int m_InitNum = 5;

	private List<ParticleSystem> m_EffectList;

	private bool m_Initialized = false;

	void Start ()
	{
	}

	void Update ()
	{
		if( !m_Initialized )
		{
			return;
		}

		if( Input.touchCount > 0 )
		{
			if ( Input.GetTouch(0).phase == TouchPhase.Began)
			{
				// タッチ座標をとる
				Vector3 pos = Input.GetTouch(0).position;
				// Only touch index 0 in its Began phase triggers an effect. z is set to 0 before
				// the screen point is converted with the UI camera.
				pos.z = 0;

				// タッチ座標にエフェクトを設定
				ParticleSystem effect = GetFreeEffect();
				// The ParticleSystem sits below the instantiated object, so its parent is
				// activated and moved. Without a UI camera the parent is still activated, but
				// nothing is played.
				effect.gameObject.transform.parent.gameObject.SetActive(true);

				Camera uiCamera = SceneBase.Instance.UICamera();
				if( uiCamera != null )
				{
					effect.gameObject.transform.parent.position = uiCamera.ScreenToWorldPoint(pos);
					effect.Play(true);
				}
			}
		}
	}

	public void Init()
	{
		// Once initialization has succeeded, later calls return at once. After a failure, a later
		// call starts again with a new list.
		if( m_Initialized )
		{
			return;
		}
		m_EffectList = new List<ParticleSystem>();
		// If m_InitNum is 0 or less this loop never runs, m_Initialized stays false, and Update
		// keeps returning early.
		for(int i=0; i< m_InitNum; i ++)
		{
			GameObject obj = CMNUtil.InstantiatePrefub("Prefabs/Common/CmnEffectTouch", "TouchEffect",this.transform);
			
			//初期化が間違っていたら処理を終了する
			if( obj != null )
			{
				obj.transform.localScale = Vector3.one;
				m_EffectList.Add( obj.GetComponentInChildren<ParticleSystem>() );
				obj.SetActive(false);
				m_Initialized = true;
			}
			else
			{
				m_Initialized = false;
				break;
			}
		}
	}


	private ParticleSystem GetFreeEffect()
	{
		for(int i = 0; i< m_EffectList.Count; i ++)
		{
			// An instance is free once IsAlive(true) reports that it and its child systems have
			// finished.
			if( !m_EffectList[i].IsAlive(true) )
			{
				return m_EffectList[i];
			}
		}

		// 空きがない時は生成する
		GameObject obj = CMNUtil.InstantiatePrefub("Prefabs/Common/CmnEffectTouch", "TouchEffect",this.transform);
		ParticleSystem effect = obj.GetComponentInChildren<ParticleSystem>();
		m_EffectList.Add(effect);
		obj.SetActive(false);
			
		return effect;
	}
}
