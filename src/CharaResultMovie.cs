using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// A drawn character: her picture, rarity and new mark; at the highlight the rarity popup (if
	/// any) and her gacha line.
	/// </summary>
	public class CharaResultMovie : GachaMovie
	{
		[SerializeField] private UITexture m_MainTexture = null;
		[SerializeField] private GameObject m_ObjNew = null;
		[SerializeField] private CharaRarity m_Rarity = null;
		[SerializeField] private GameObject m_ObjRarityPopup = null;

		private CharaResultMovieData m_Data = null;

		public override void SetData(GachaMovieData data)
		{
			m_Data = data as CharaResultMovieData;
			if (m_Data == null)
			{
				return;
			}
			CMNUtil.SetTexture(m_MainTexture, m_Data.mainTex);
			m_ObjNew.SafeActive(m_Data.isNew);
			m_ObjRarityPopup.SafeActive(false);
		}

		protected override void OnPlay()
		{
			if (m_Data != null && m_Rarity != null)
			{
				m_Rarity.SetRarity(m_Data.rarity);
			}
		}

		public override void PlayAction()
		{
			if (m_Data == null)
			{
				return;
			}
			m_ObjRarityPopup.SafeActive(m_Data.enable_rarity_popup);
			if (m_Data.voice != null)
			{
				m_Data.voice.Play(CommonCharaVoiceList.EVoiceType.eGachaGet);
			}
		}
	}
}
