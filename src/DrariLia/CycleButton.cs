using UnityEngine;
using System;

namespace DrariLia
{
	/// <summary>
	/// A button that steps through a list of choices: each tap shows the next name (wrapping round)
	/// and reports the choice through OnChanged.
	/// </summary>
	public class CycleButton : MonoBehaviour
	{
		public struct CycleData
		{
			public int type;
			public string name;
		}

		public event Action<CycleData> OnChanged;

		[SerializeField] private UILabel m_Label = null;

		private CycleData[] m_Data = new CycleData[0];
		private int m_Index = 0;

		/// <summary>Sets the choices and shows the first one.</summary>
		public void SetData(CycleData[] data)
		{
			m_Data = data ?? new CycleData[0];
			m_Index = 0;
			UpdateLabel();
		}

		/// <summary>Shows the choice at index and reports it.</summary>
		public void SetIndex(int index)
		{
			if (index < 0 || index >= m_Data.Length)
			{
				return;
			}
			m_Index = index;
			UpdateLabel();
			if (OnChanged != null) OnChanged(m_Data[m_Index]);
		}

		/// <summary>Tap: the next choice.</summary>
		public void OnClick()
		{
			if (m_Data.Length > 0)
			{
				SetIndex((m_Index + 1) % m_Data.Length);
			}
		}

		private void UpdateLabel()
		{
			if (m_Label != null && m_Index < m_Data.Length)
			{
				m_Label.text = m_Data[m_Index].name;
			}
		}
	}
}
