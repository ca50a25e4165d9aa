using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// A drawn tank: its picture, rank and new mark; at the highlight the rarity popup, if any.
	/// </summary>
	public class PanzerResultMovie : GachaMovie
	{
		[SerializeField] private UITexture m_MainTexture = null;
		[SerializeField] private GameObject m_ObjNew = null;
		[SerializeField] private UILabel m_LabelRank = null;
		[SerializeField] private GameObject m_ObjRarityPopup = null;

		private PanzerResultMovieData m_Data = null;

		public override void SetData(GachaMovieData data)
		{
			m_Data = data as PanzerResultMovieData;
			if (m_Data == null)
			{
				return;
			}
			CMNUtil.SetTexture(m_MainTexture, m_Data.mainTex);
			m_ObjNew.SafeActive(m_Data.isNew);
			m_LabelRank.SafeText(m_Data.rank);
			m_ObjRarityPopup.SafeActive(false);
		}

		public override void PlayAction()
		{
			if (m_Data != null)
			{
				m_ObjRarityPopup.SafeActive(m_Data.enable_rarity_popup);
			}
		}
	}
}
