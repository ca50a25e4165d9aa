/*
 * Serializable view helpers that push values into UI widgets assigned in the inspector.
 * DisplayObjectGroup shows a title with a current value, optional max, separator and unit, and
 * turns an integer value/max pair into a gauge fill. DisplayObjectChange shows a before and after
 * pair, colouring the after label and toggling up or down markers from an integer comparison. Both
 * use the same title logic.
 */
using System;
using UnityEngine;

namespace LantaTec
{
	[Serializable]
	public class DisplayObjectGroup
	{
		[DisplayName("タイトル")]
		public GameObject m_ObjTitle;
		[DisplayName("最大値")]
		public UILabel m_LabelMax;
		[DisplayName("セパレータ")]
		public UILabel m_LabelSeparator;
		[DisplayName("現在値")]
		public UILabel m_LabelValue;
		[DisplayName("単位")]
		public UILabel m_LabelUnit;
		[DisplayName("ゲージ")]
		public UISlider m_Slider;

		/// <summary>
		/// The title object may carry a UILabel, a UISprite or both; one string becomes the label
		/// text and/or the sprite name, and a missing title object makes the setter do nothing.
		/// </summary>
		public string Title {
			set {
				if (m_ObjTitle == null) {
					return;
				}

				UILabel label = m_ObjTitle.GetComponent<UILabel>();
				if (label != null) {
					label.text = value;
				}

				UISprite spr = m_ObjTitle.GetComponent<UISprite>();
				if (spr != null) {
					spr.spriteName = value;
				}
			}
		}

		public string Value {
			set { m_LabelValue.SafeText(value); }
		}

		public string Max {
			set { m_LabelMax.SafeText(value); }
		}

		public string Separator {
			set { m_LabelSeparator.SafeText(value); }
		}

		public string Unit {
			set { m_LabelUnit.SafeText(value); }
		}

		public void SetTitleValue(string title, string value) {
			Title = title;
			Value = value;
		}

		public void SetTitleValue(string title, int value) {
			Title = title;
			Value = value.ToString();
		}

		public void SetTitleValueUnit(string title, int value, string unit) {
			SetTitleValue(title, value);
			Unit  = unit;
		}
		public void SetTitleValueUnit(string title, string value, string unit) {
			SetTitleValue(title, value);
			Unit  = unit;
		}

		public void SetTitleMaxValue(string title, int max, int value) {
			Title = title;

			SetMaxValue(max, value);
		}

		public void SetTitleMaxValue(string title, string max, string value) {
			Title = title;

			SetMaxValue(max, value);
		}

		/// <summary>
		/// Writes both numbers, then fills the gauge with value/max, e.g. value 50 and max 200 give
		/// 0.25; the foreground widget is enabled only while the fill is above 0.
		/// </summary>
		public void SetMaxValue(int max, int value) {
			Value = value.ToString();
			Max   = max.ToString();

			if (m_Slider != null) {
				if (max > 0) {
					m_Slider.value = ((float)value / (float)max);
					if (m_Slider.foregroundWidget != null) {
						m_Slider.foregroundWidget.enabled = (m_Slider.value > 0);
					}
				} else {
					m_Slider.value = 0;
					if (m_Slider.foregroundWidget != null) {
						m_Slider.foregroundWidget.enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Text values are not turned into a ratio, so this overload only sets the labels and
		/// always leaves the gauge empty.
		/// </summary>
		public void SetMaxValue(string max, string value) {
			Value = value;
			Max   = max;

			if (m_Slider != null) {
				m_Slider.value = 0;
				if (m_Slider.foregroundWidget != null) {
					m_Slider.foregroundWidget.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Shows one stat before and after a change; m_viewZero decides whether an unchanged integer
	/// pair stays visible in the neutral colour or collapses to only the before value.
	/// </summary>
	[Serializable]
	public class DisplayObjectChange
	{
		public GameObject m_ObjTitle;
		public UILabel m_LabelBefore;
		public UILabel m_LabelSeparator;
		public UILabel m_LabelAfter;
		public GameObject m_ObjUp;
		public GameObject m_ObjDown;
		public bool m_viewZero;

		public string Title {
			set {
				if (m_ObjTitle == null) {
					return;
				}

				UILabel label = m_ObjTitle.GetComponent<UILabel>();
				if (label != null) {
					label.text = value;
				}

				UISprite spr = m_ObjTitle.GetComponent<UISprite>();
				if (spr != null) {
					spr.spriteName = value;
				}
			}
		}

		public void SetTitleValue(string title, string value) {
			Title = title;

			m_LabelBefore.SafeText(value);
			m_LabelSeparator.SafeText(string.Empty);
			m_LabelAfter.SafeText(string.Empty);

			if (m_ObjUp != null) {
				m_ObjUp.SetActive(false);
			}
			if (m_ObjDown != null) {
				m_ObjDown.SetActive(false);
			}
		}

		public void SetTitleValue(string title, int value) {
			Title = title;

			m_LabelBefore.SafeText(value.ToString());
			m_LabelSeparator.SafeText(string.Empty);
			m_LabelAfter.SafeText(string.Empty);

			if (m_ObjUp != null) {
				m_ObjUp.SetActive(false);
			}
			if (m_ObjDown != null) {
				m_ObjDown.SetActive(false);
			}
		}

		/// <summary>
		/// Strings are not compared, so both markers stay hidden and the after label keeps whatever
		/// colour an earlier call gave it.
		/// </summary>
		public void SetTitleChangeValue(string title, string before, string after, string sep = "→") {
			Title = title;

			m_LabelBefore.SafeText(before);
			m_LabelSeparator.SafeText(sep);
			m_LabelAfter.SafeText(after);

			if (m_ObjUp != null) {
				m_ObjUp.SetActive(false);
			}
			if (m_ObjDown != null) {
				m_ObjDown.SetActive(false);
			}
		}

		/// <summary>
		/// Always treated as an increase: the after label gets the same colour as the before &lt;
		/// after branch below and the up marker is shown, whatever the values are.
		/// </summary>
		public void SetTitleChangeValue(string title, string before, int after, string sep = "→") {
			Title = title;

			m_LabelBefore.SafeText(before.ToString());
			m_LabelSeparator.SafeText(sep);

			m_LabelAfter.color = new Color32(0xFF, 0x7E, 0xAB, 0xFF);
			m_LabelAfter.SafeText(after.ToString());

			if (m_ObjUp != null) {
				m_ObjUp.SetActive(true);
			}
			if (m_ObjDown != null) {
				m_ObjDown.SetActive(false);
			}
		}

		public void SetTitleChangeValue(string title, int before, int after, string sep = "→") {
			Title = title;

			m_LabelBefore.SafeText(before.ToString());
			m_LabelSeparator.SafeText(sep);
			m_LabelAfter.SafeText(after.ToString());

			// e.g. before 10, after 12 takes the increase colour and shows only the up marker; 12
			// then 10 takes the other colour and shows only the down marker.
			if (before > after) {
				m_LabelAfter.color = new Color32(0x45, 0xC6, 0xDF, 0xFF);
			} else if (before < after) {
				m_LabelAfter.color = new Color32(0xFF, 0x7E, 0xAB, 0xFF);
			} else {
				if (m_viewZero) {
					m_LabelAfter.color = new Color32(0x41, 0x41, 0x41, 0xFF);
				} else {
					m_LabelAfter.SafeText(string.Empty);
					m_LabelSeparator.SafeText(string.Empty);
				}
			}
			if (m_ObjUp != null) {
				m_ObjUp.SetActive(before < after);
			}
			if (m_ObjDown != null) {
				m_ObjDown.SetActive(before > after);
			}
		}
	}
}
