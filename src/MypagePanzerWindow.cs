/*
 * Shows a tank image and its shadow on the my page and plays named animations on them. SetData
 * loads the first entry's resource into both textures, or hides the tank when the list is null or
 * empty. PlayAnim looks through every Animation under this object and plays, on each one, the
 * first clip whose name ends with the given suffix.
 */
using UnityEngine;
using System;
using LantaTec;

/* ==========================================================================
 * 背景戦車ウィンドウ
 * ========================================================================== */
public class MypagePanzerWindow : WindowBase {

    #region プロパティ
	#region SerializeField
	[SerializeField, DisplayName("戦車")] private UITexture m_uiPanzer = null;
	[SerializeField, DisplayName("戦車(影)")] private UITexture m_uiPanzerShadow = null;
	#endregion
	#endregion

	#region メソッド
	
	public void SetData(PanzerData_Mypage[] panzerList) {
		if (panzerList != null && panzerList.Length > 0) {
			AppUtil.ChangePanzerTexture(m_uiPanzer, panzerList[0].resource, EPanzerTextureType.eFullL);
			AppUtil.ChangePanzerTexture(m_uiPanzerShadow, panzerList[0].resource, EPanzerTextureType.eFullL);
			m_uiPanzer.gameObject.SetActive(true);
			if (m_uiPanzerShadow != null) { m_uiPanzerShadow.gameObject.SetActive(true); }
		}
		else {
			m_uiPanzer.gameObject.SetActive(false);
			if (m_uiPanzerShadow != null) { m_uiPanzerShadow.gameObject.SetActive(true); }
		}
	}

	public void PlayAnim(string AnimName_Ends)
	{
		var Animations = this.GetComponentsInChildren<Animation>();
		
		foreach(Animation panzerAnim in Animations) 
		{
			int Index=0;
			foreach (AnimationState state in panzerAnim)
			{
				// The search stops at the first match for each Animation. If two clips share the
				// suffix, the one reached first in iteration plays.
				if(state.clip.name.EndsWith(AnimName_Ends)){
					panzerAnim.Play(state.clip.name);
					break;
				}
				Index++;
			}
		}
	}
    #endregion
}
