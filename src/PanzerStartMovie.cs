using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// Opening of the tank gacha: the search background; for a top rarity draw the speaking
	/// character's icon comes up with her gacha line. Goes on to the first result by itself.
	/// </summary>
	public class PanzerStartMovie : GachaMovie
	{
		[SerializeField] private UITexture m_CenterBG = null;
		[SerializeField] private UITexture m_Icon = null;

		private PanzerStartMovieData m_Data = null;

		public PanzerStartMovie()
		{
			m_AutoSkip = true;
		}

		public override void SetData(GachaMovieData data)
		{
			m_Data = data as PanzerStartMovieData;
			if (m_Data == null)
			{
				return;
			}
			CMNUtil.SetTexture(m_CenterBG, m_Data.centerBGTex);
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
