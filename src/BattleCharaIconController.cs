using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------------------

public class BattleCharaIconController : WindowBase, IWindowController {

	[DisallowNullOrEmptyAttribute]
    [DisplayName("キャラアイコンプレハブ")]
	public GameObject	charaIconPrefab;

	[DisallowNullOrEmptyAttribute]
    [SerializeField]
    [DisplayName("アイコン可動範囲")]
    BoxCollider m_IconCollider;

    [DisallowNullOrEmptyAttribute]
    [SerializeField]
    [DisplayName("当たり判定を取らない範囲")]
    BoxCollider m_NoHitAreaCollider;

	List<BattleCharaIcon>				m_IconList;
	Camera								m_UICamera;
	Camera								m_BGCamera;

	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public override void Start()
	{
		base.Start();
		DrariLia.SceneBase baseScene = DrariLia.SceneBase.Instance;
		m_UICamera = baseScene.UICamera().GetComponent<Camera>();
		m_BGCamera = baseScene.BGCamera().GetComponent<Camera>();
#if UNITY_EDITOR
		if(null == m_UICamera)
		{
			Debug.LogError("BattleCharaIconController:無いの？");
		}
#endif
		m_IconCollider.enabled = false;
        m_NoHitAreaCollider.enabled = false;
    }

	public void Initialize(List<Battle.BattlePanzer> panzerList)
	{
		if(null == panzerList)
		{
			return;
		}

		m_IconList = new List<BattleCharaIcon>(panzerList.Count);
		foreach(Battle.BattlePanzer panzer in panzerList)
		{
			GameObject go = CMNUtil.InstantiatePrefub(charaIconPrefab,panzer.name + "_Icon",transform);
			go.transform.localPosition = charaIconPrefab.transform.localPosition;
			go.transform.localScale = charaIconPrefab.transform.localScale;
			BattleCharaIcon icon = go.GetComponent<BattleCharaIcon>();
			icon.SetParentPanzer(panzer);
			m_IconList.Add(icon);
			UpdateIconTransform(icon);
		}

	}

	void LateUpdate()
	{
		if(null != m_IconList)
		{
			m_IconCollider.enabled = true;
            m_NoHitAreaCollider.enabled = true;
            int count = m_IconList.Count;
			for(int i = 0; i < count ; i++)
			{
				if(!m_IconList[i].gameObject.activeSelf)
				{
					continue;
				}

				// 破壊済み
				if(m_IconList[i].parentPanzer.isDead)
				{
					m_IconList[i].gameObject.SetActive(false);
					m_IconList[i].colliderEnabled = false;
				}
				else {
					UpdateIconTransform(m_IconList[i]);
				}
			}
			m_IconCollider.enabled = false;
            m_NoHitAreaCollider.enabled = false;

            // 中心から遠い順に並び替え[遠い=値が大きい]
            m_IconList.Sort((BattleCharaIcon a, BattleCharaIcon b) => {
                return (int)(b.sqrMagnitude - a.sqrMagnitude);
            });
            for(int i = 0; i < count; i++)
            {
                if(!m_IconList[i].colliderEnabled)
                {
                    continue;
                }
                BattleCharaIcon iconA = m_IconList[i];
                for (int j = i+1; j < count; j++)
                {
                    if (!m_IconList[j].colliderEnabled)
                    {
                        continue;
                    }
                    BattleCharaIcon iconB = m_IconList[j];

                    // 当たり判定
                    if(HitTestIcon(iconA, iconB))
                    {
                        AdjustVelocity(iconA,iconB);
                        AdjustVelocity(iconB,iconA);
                    }

                }
            }

            float leftPos = m_IconCollider.center.x - m_IconCollider.size.x / 2.0f;
            float rightPos = m_IconCollider.center.x + m_IconCollider.size.x / 2.0f;
            float topPos = m_IconCollider.center.y + m_IconCollider.size.y / 2.0f;
            float bottomPos = m_IconCollider.center.y - m_IconCollider.size.y / 2.0f;

            for (int i = 0; i < count; i++)
            {
                if (m_IconList[i].colliderEnabled)
                {
                    // ターゲット位置に向かって移動する
                    Vector3 pos = m_IconList[i].targetLocalPos;

                    pos.x += m_IconList[i].velocity.x;
                    pos.y += m_IconList[i].velocity.y;

                    // 移動制限い範囲を限定する
                    if(pos.x > rightPos)
                    {
                        pos.x = rightPos;
                    }
                    else if(pos.x < leftPos)
                    {
                        pos.x = leftPos;
                    }
                    if (pos.y > topPos)
                    {
                        pos.y = topPos;
                    }
                    else if (pos.y < bottomPos)
                    {
                        pos.y = bottomPos;
                    }


                    // ターゲット位置に向かって移動する
                    Vector3 iconPos = m_IconList[i].transform.localPosition;
                    iconPos += (pos - iconPos)*(m_IconList[i].moveSpeedScale);
                    m_IconList[i].transform.localPosition = iconPos;
                }
            }

		}
	}

	private void UpdateIconTransform(BattleCharaIcon icon)
	{
		// 3D->2D->UIスクリーン
		Vector3 pos = icon.parentPanzer.iconWorldPos;
		pos = m_BGCamera.WorldToScreenPoint(pos);
		pos = m_UICamera.ScreenToWorldPoint(pos);

		// あたり判定範囲にクランプ
		Vector3 clampPos = m_IconCollider.ClosestPointOnBounds(pos);

		// クランプされてしまう時は自分の位置に戻す係け算で移動
		// あたり判定を無視して取り合えず移動しておく

		bool isIgnore = m_NoHitAreaCollider.bounds.Contains(clampPos);
		if(isIgnore)
		{
			icon.colliderEnabled = false;
			icon.transform.position = pos;
		}
		else {
			icon.colliderEnabled = true;
            // 中心
            icon.sqrMagnitude = transform.InverseTransformPoint(pos).sqrMagnitude;

			// あたり判定領域にクランプされた場合のローカル位置
			Vector3 localPoint = transform.InverseTransformPoint(clampPos);

            // ターゲット位置に向かって移動する
            Vector3 iconPos = icon.transform.localPosition;
            iconPos += (localPoint - iconPos) * (icon.iconTargetSpeedScale);

            // ターゲットポイント更新
            icon.targetLocalPos = iconPos;
            icon.velocity = Vector2.zero;

        }

		// 回転について計算する
		// アイコンの位置から見たパネルの位置を算出
		Vector3 srcPanzer = icon.parentPanzer.transform.position;
		srcPanzer = m_BGCamera.WorldToScreenPoint(srcPanzer);
		srcPanzer = m_UICamera.ScreenToWorldPoint(srcPanzer);
		Vector3 andgleOnPanzer = srcPanzer - clampPos;

		float rotate = Vector3.Angle(Vector3.down,andgleOnPanzer);
		Vector3 fromAndgleOnPanzer = Vector3.Cross(Vector3.down,andgleOnPanzer);
		if(0.0f > fromAndgleOnPanzer .z)
		{
			rotate = - rotate;
		}
		icon.rotate = rotate;
	}

    private bool HitTestIcon(BattleCharaIcon a, BattleCharaIcon b)
    {
        Vector3 posA = a.targetLocalPos;
        Vector3 posB = b.targetLocalPos;

        float dx = posB.x - posA.x;
        float dy = posB.y - posA.y;
        float r = a.hitRadius + b.hitRadius;
        if ((dx * dx + dy * dy) < (r * r))
        {
            return true;
        }
        return false;
    }

    private void AdjustVelocity(BattleCharaIcon my, BattleCharaIcon op)
    {
        Vector3 myPos = my.targetLocalPos;
        Vector3 opPos = op.targetLocalPos;

        Vector3 adjustPos = myPos;
        float radius = my.hitRadius + op.hitRadius;

        float leftPos =  m_NoHitAreaCollider.center.x - m_NoHitAreaCollider.size.x / 2.0f;
        float rightPos =  m_NoHitAreaCollider.center.x + m_NoHitAreaCollider.size.x / 2.0f;
        if(myPos.x > rightPos || myPos.x < leftPos)
        {
            // y軸をずらす
            float diffY = Mathf.Abs(myPos.y - opPos.y);
            float height = (radius - diffY);

            if (Mathf.Approximately(myPos.y,opPos.y))
            {
                if(myPos.x > opPos.x)
                {
                    adjustPos.y += height / 2.0f;
                }
                else
                {
                    adjustPos.y -= height / 2.0f;
                }
            }
            else if (myPos.y > opPos.y)
            {
                adjustPos.y += height / 2.0f;
            }
            else
            {
                adjustPos.y -= height / 2.0f;
            }
        }

        // y軸はどうやら有効デス
        float topPos = m_NoHitAreaCollider.center.y - m_NoHitAreaCollider.size.y / 2.0f;
        float bottomPos = m_NoHitAreaCollider.center.y + m_NoHitAreaCollider.size.y / 2.0f;
        if (myPos.y > bottomPos || myPos.y < topPos)
        {
            // x軸をずらす
            float diffX = Mathf.Abs(myPos.x - opPos.x);
            float width = (radius - diffX);
            if (Mathf.Approximately(myPos.x, opPos.x))
            {
                if (myPos.y > opPos.y)
                {
                    adjustPos.x += width / 2.0f;
                }
                else
                {
                    adjustPos.x -= width / 2.0f;
                }
            }
            else if (myPos.x > opPos.x)
            {
                adjustPos.x += width / 2.0f;
            }
            else
            {
                adjustPos.x -= width / 2.0f;
            }
        }
        // 修正位置ベクトル
        Vector2 addVelocity = adjustPos - myPos;

        my.velocity += addVelocity;

        return;
    }

}
