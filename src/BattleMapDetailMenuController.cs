/*
 * Fills the map hex detail window: the hex's name as title and up to five stat modifier lines,
 * held in BattleMapDetailInfo rows that CreateMapDetailInfo adds one by one.
 */
using System.Collections.Generic;
using DrariLia;
using UnityEngine;

public class BattleMapDetailMenuController : WindowBase, IWindowController {
	[DisplayName("属性名のラベル")][SerializeField]
	private UILabel m_NameLabel = null;
	private List<BattleMapDetailInfo> m_ParamInfoList = new List<BattleMapDetailInfo>();
	private int[] m_ParamList;

	public void Enable() {
		gameObject.SetActive(true);
	}

	public void Disable() {
		gameObject.SetActive(false);
	}

	public void SetData(MEMap.MEMapHex _hex) {
		if(_hex == null){
			return;
		}

		CMNDebug.Log(_hex.id);

		m_NameLabel.text = TextData.GetText("BattleMap", _hex.id);

		// リスト形式に変更
		m_ParamList = new int[m_ParamInfoList.Count];
		m_ParamList[0] = _hex.prm_diff_attack;
		m_ParamList[1] = _hex.prm_diff_defense;
		m_ParamList[2] = _hex.prm_diff_speed;
		m_ParamList[3] = _hex.prm_diff_mobile;
		m_ParamList[4] = _hex.prm_diff_aim;

		int count = 0;
		for (int i = 0; i < m_ParamList.Length; i++) {
			m_ParamInfoList [i].Hide ();
			int value = m_ParamList[i];
			if (!_hex.no_entry) {
				if(value == 0) {
					count++;
				} else {
					// Zero values are skipped and later ones packed upward: values 0, 3, 0, -2, 0
					// put defense +3 in row 0 and mobile -2 in row 1.
					m_ParamInfoList[i-count].SetData(value, (BattleMapDetailInfo.ParamType)i);
				}
			} else {
				if(i == 0) {
					m_ParamInfoList[i].SetData(TextData.GetText("Battle", 50302));
				}
			}
		}

		//  1つも表示されていない場合はその旨を１行目に表示
		bool notVisible = true;
		foreach (var info in m_ParamInfoList) {
			if(info.IsVisible) {
				notVisible = false;
				break;
			}
		}
		if(notVisible) {
			m_ParamInfoList[0].SetData(TextData.GetText("Battle", 50303));
		}
	}

	public void OnClickCloseButton() {
		Close();
	}

	public void CreateMapDetailInfo(LinkPrefab.SendParam _param){
		m_ParamInfoList.Add(_param.gmo.GetComponent<BattleMapDetailInfo>());
	}
}
