/*
 * Runs a panzer's destroy sequence as one coroutine. It adds matching drops to the header, moves
 * the camera to the target, plays the destroyed and destroyer voices, starts the destroy
 * animation, and shows two cut-ins unless effects are skipped. It then waits for the target object
 * to deactivate. The camera and final waits are time-capped, so a missed callback cannot stall the
 * sequence.
 */
using System.Collections;
using UnityEngine;
using DrariLia;

namespace Battle
{
	/// <summary>
	/// 戦車の撃破演出(ドロップ加算、撃破ボイス、撃破カットイン、大破アニメーション)。
	/// </summary>
	public class PanzerDestroyInvoke : CMNBehaviour
	{
		[SerializeField]
		[DisplayName("撃破宣言カットインプレハブ")]
		private GameObject m_CutinAnnouncePrefab = null;

		[SerializeField]
		[DisplayName("撃破セリフカットインプレハブ")]
		private GameObject m_CutinMessagePrefab = null;

		// 大破演出を待つ最大時間(秒)
		private const float DESTROY_WAIT_MAX = 5.0f;

		// カメラの移動を待つ最大時間(秒)
		private const float FOCUS_WAIT_MAX = 1.5f;

		public IEnumerator Play(BattlePanzer target, BattlePanzer attacker, BattleHeaderController header)
		{
			if (null == target) yield break;

			// 撃破した戦車のドロップアイテムを加算
			if (null != header)
			{
				foreach (var drop in BattleData.getDropItems)
				{
					// A drop counts only when both the user ID and the tank ID match the destroyed
					// panzer.
					if (drop.user_id == target.userID && drop.tank_id == target.panzerID)
					{
						header.AddDropItemNum(drop);
					}
				}
			}

			// カメラが撃破された戦車に着くのを待つ(最大待ち時間あり)
			bool focusFinished = false;
			float focusStart = Time.time;
			// The camera speed is 16 at double speed, 4 at slow speed and 8 otherwise; double
			// speed wins if both are set.
			BattleManager.mapControl.SetMoving(target.transform.localPosition, BattleData.doubleSpeed ? 16.0f : (BattleData.slowSpeed ? 4.0f : 8.0f), () => { focusFinished = true; });
			// The do-while always waits at least one frame, even if the move finishes at once.
			do
			{
				yield return null;
			}
			while (!focusFinished && Time.time - focusStart < FOCUS_WAIT_MAX);

			// 撃破された戦車と撃破した戦車のボイス
			BattleVoiceData voice = target.PlayVoice(VoiceType.BATTLE_PANZER_DESTROY_MY, BattleCharaVoiceList.EVoicePriority.ePhase);
			if (null != attacker && !attacker.isDead)
			{
				attacker.PlayVoice(VoiceType.BATTLE_PANZER_DESTROY_OP, BattleCharaVoiceList.EVoicePriority.eNormal);
			}

			target.StartDestroy();

			// The two cut-ins play one after the other; the second receives the destroyed panzer's
			// voice.
			if (!BattleData.skipEffect)
			{
				yield return StartCoroutine(PlayCutin(m_CutinAnnouncePrefab, go =>
				{
					var cutin = go.GetComponent<CutinDefeatAnnounce>();
					if (null != cutin) cutin.SetData(target);
				}));
				yield return StartCoroutine(PlayCutin(m_CutinMessagePrefab, go =>
				{
					var cutin = go.GetComponent<CutinDefeatMessage>();
					if (null != cutin) cutin.SetData(target, voice);
				}));
			}

			// 大破アニメーションが終わって戦車が消えるのを待つ
			float start = Time.time;
			// Stops when the target deactivates, or after 5 seconds.
			while (target.gameObject.activeSelf && Time.time - start < DESTROY_WAIT_MAX)
			{
				yield return null;
			}
		}

		private IEnumerator PlayCutin(GameObject prefab, System.Action<GameObject> setData)
		{
			if (null == prefab) yield break;

			GameObject go = CMNUtil.InstantiatePrefub(prefab, prefab.name);
			go.transform.parent = SceneBase.Instance.UIPanel().transform;
			go.transform.localPosition = prefab.transform.localPosition;
			go.transform.localScale = prefab.transform.localScale;
			setData(go);
			// Waits for pending texture changes before the animation starts.
			yield return StartCoroutine(SceneBase.Instance.WaitChangeTexture());

			Animation anim = go.GetComponent<Animation>();
			if (null != anim && null != anim.clip)
			{
				anim.Play();
				// The cut-in plays at the battle's animation speed. Without an Animation or a
				// clip, the object is destroyed at once.
				anim[anim.clip.name].speed = BattleData.animationSpeed;
				while (anim.isPlaying) yield return null;
			}
			Destroy(go);
		}
	}
}
