/*
 * Base class for menu windows. A window records itself as the static Instance on Open and clears
 * it on Close only while it is still the current one, so closing an older window leaves a newer
 * one in place. SettingMenu applies the window's header and footer flags to FrontMenu when
 * FrontMenu exists, and replaces the title or telop only when one is set. The tutorial methods run
 * as coroutines on this window: the plain one marks the tutorial finished after it plays, and the
 * forced one points an arrow at the next target.
 */
using System.Collections;
using UnityEngine;
using DrariLia;

namespace LantaTec
{
	/// <summary>
	/// アプリのメニューウィンドウ基底クラス
	/// 開いている間はシーンのメニューとして扱い、ヘッダー・フッターの表示とチュートリアル再生を受け持つ。
	/// </summary>
	public class AppWindowBase : WindowBase
	{
		/// <summary>
		/// 最後に開いたメニュー（デバッグメニュー表示用）
		/// </summary>
		public static AppWindowBase Instance { get; private set; }

		[SerializeField, DisplayName("メニュータイトル")]
		protected MenuTitle m_MenuData = new MenuTitle(string.Empty);

		[SerializeField, DisplayName("テロップ")]
		protected MenuTitle m_TelopData = new MenuTitle(string.Empty);

		[SerializeField, DisplayName("ヘッダー見出し表示")]
		protected bool m_DispHeaderCaption = true;

		[SerializeField, DisplayName("ヘッダーユーザ情報表示")]
		protected bool m_DispHeaderUserInfo = true;

		[SerializeField, DisplayName("フッターメニュー表示")]
		protected bool m_DispFooterMenu = true;

		[SerializeField, DisplayName("フッターテロップ表示")]
		protected bool m_DispFooterTelop = true;

		public override void Open()
		{
			// Set before base.Open, so Instance already names this window while base.Open runs.
			Instance = this;
			base.Open();
		}

		public override void Close(bool deleteEnable = false)
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.Close(deleteEnable);
		}

		/// <summary>
		/// デバッグメニュー表示（各メニューで追加）
		/// </summary>
		public virtual void DrawMenuDebugMenu()
		{
		}

		/// <summary>
		/// ヘッダー・フッターをこのメニューの設定にする
		/// タイトル・テロップは設定のある時だけ書き換える
		/// </summary>
		public void SettingMenu()
		{
			if (!FrontMenu.IsExist)
			{
				return;
			}

			FrontMenu.SwitchDisplayHeader(m_DispHeaderCaption, m_DispHeaderUserInfo);
			FrontMenu.SwitchDisplayFooter(m_DispFooterMenu, m_DispFooterTelop);

			// A title counts as set when either its text or its textType is non-empty; otherwise
			// the header keeps the previous menu's title.
			if (m_MenuData != null && (!string.IsNullOrEmpty(m_MenuData.text) || !string.IsNullOrEmpty(m_MenuData.textType)))
			{
				FrontMenu.Instance.Header.Title = m_MenuData.Text;
			}
			if (m_TelopData != null && (!string.IsNullOrEmpty(m_TelopData.text) || !string.IsNullOrEmpty(m_TelopData.textType)))
			{
				FrontMenu.Instance.Footer.Telop.SetText(m_TelopData.Text);
			}
		}

		/// <summary>
		/// チュートリアルを再生し、終わったら既読にする
		/// </summary>
		public void PlayTutorial(int tutorialType, string tutorialName)
		{
			StartCoroutine(yieldPlayTutorial(tutorialType, tutorialName));
		}

		/// <summary>
		/// 強制チュートリアルを再生し、終わったら次に押す場所を矢印で示す
		/// </summary>
		public void PlayForcedTutorial(string tutorialName, GameObject target, TutorialTapArrow.EType arrowType)
		{
			StartCoroutine(yieldPlayForcedTutorial(tutorialName, target, arrowType));
		}

		IEnumerator yieldPlayTutorial(int tutorialType, string tutorialName)
		{
			TutorialManager mng = TutorialManager.Load();
			yield return StartCoroutine(mng.Play(tutorialName));
			// Runs only after Play's coroutine finishes; if this window is disabled or destroyed
			// first, the coroutine stops and the tutorial is not marked finished.
			AppUtil.TutorialFinish(tutorialType);
		}

		IEnumerator yieldPlayForcedTutorial(string tutorialName, GameObject target, TutorialTapArrow.EType arrowType)
		{
			TutorialManager mng = TutorialManager.Load();
			yield return StartCoroutine(mng.Play(tutorialName));
			if (target != null)
			{
				mng.DisplayClickArrow(target, arrowType);
			}
		}
	}
}
