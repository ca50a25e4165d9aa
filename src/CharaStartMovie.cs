using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// Opening of the character gacha: the doors; for a top rarity draw the speaking character's
	/// icon comes up with her gacha line. Goes on to the first result by itself.
	/// </summary>
	public class CharaStartMovie : GachaMovie
	{
		[SerializeField] private UITexture m_LeftDoorFront = null;
		[SerializeField] private UITexture m_LeftDoorSide = null;
		[SerializeField] private UITexture m_RightDoorFront = null;
		[SerializeField] private UITexture m_RightDoorSide = null;
		[SerializeField] private UITexture m_Icon = null;

		private CharaStartMovieData m_Data = null;

		public CharaStartMovie()
		{
			m_AutoSkip = true;
		}

		public override void SetData(GachaMovieData data)
		{
			m_Data = data as CharaStartMovieData;
			if (m_Data == null)
			{
				return;
			}
			CMNUtil.SetTexture(m_LeftDoorFront, m_Data.leftDoorFrontTex);
			CMNUtil.SetTexture(m_LeftDoorSide, m_Data.leftDoorSideTex);
			CMNUtil.SetTexture(m_RightDoorFront, m_Data.rightDoorFrontTex);
			CMNUtil.SetTexture(m_RightDoorSide, m_Data.rightDoorSideTex);
			CMNUtil.SetTexture(m_Icon, m_Data.charaIconTex);
			if (m_Icon != null)
			{
				m_Icon.gameObject.SetActive(false);
			}
		}

		public override void PlayAction()
		{
			if (m_Data == null || !m_Data.enableIcon)
			{
				return;
			}
			if (m_Icon != null)
			{
				m_Icon.gameObject.SetActive(true);
			}
			if (m_Data.voiceGroup != null && m_Data.voiceGroup.voice_list != null)
			{
				m_Data.voiceGroup.voice_list.Play(CommonCharaVoiceList.EVoiceType.eGachaAction);
			}
		}
	}
}
