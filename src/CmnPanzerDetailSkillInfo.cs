/*
 * A popup that shows a crew member's team skill name and effect, with optional open and close
 * animations. Open activates the object and stops any close still in progress before it plays the
 * open clip. Close plays the close clip and deactivates the object once the clip has finished.
 * SetData uses placeholder texts when the data is null or its level is zero or below.
 */
using System.Collections;
using UnityEngine;
using LantaTec;

public class CmnPanzerDetailSkillInfo : DrariLia.CMNBehaviour
{
    [SerializeField,DisplayName("スキル名ラベル")]
    private UILabel m_SkillNameLabel = null;
    [SerializeField,DisplayName("スキル効果ラベル")]
    private UILabel m_SkillEffectLabel = null;

    [DisplayName("オープンアニメーション名"), SerializeField, CallFunction("DrawAnimationName", false)]
    private string m_OpenAnimName = string.Empty;
    [DisplayName("クローズアニメーション名"), SerializeField, CallFunction("DrawAnimationName", false)]
    private string m_CloseAnimName = string.Empty;

    /// <summary>
    /// Fetched in Awake and optional. Without it, Open and Close switch the object's visibility at
    /// once.
    /// </summary>
    private Animation m_Animation;

    [SerializeField, DisplayName("Labels")]
    private LabelData m_Labels;

    [System.Serializable]
    public struct LabelData
    {
        [DisplayName("SkillNameTitle")]
        public UILabel SkillNameTitle;
        [DisplayName("SkillEffectTitle")]
        public UILabel SkillEffectTitle;
    }

    private void InitLabel()
    {
        UILabelExtension.SafeText(m_Labels.SkillNameTitle, DrariLia.TextData.GetText("Chara", 71103));
        UILabelExtension.SafeText(m_Labels.SkillEffectTitle, DrariLia.TextData.GetText("Chara", 71104));
    }

    private void Awake()
    {
        m_Animation = GetComponent<Animation>();
        InitLabel();
    }

    public void SetData(SkillData data)
    {
        // A skill with level zero or below is shown with the same placeholder texts as no skill.
        if (data != null && 0 < data.level)
        {
            UILabelExtension.SafeText(m_SkillNameLabel, data.name);
            UILabelExtension.SafeText(m_SkillEffectLabel, data.description);
        }
        else
        {
            UILabelExtension.SafeText(
                              m_SkillNameLabel,
                              DrariLia.TextData.GetText(
                              "Battle",
                               51000));
            UILabelExtension.SafeText(m_SkillEffectLabel, 
                DrariLia.TextData.GetText("Battle", 51001));
        }
    }
    public void Open()
    {
        gameObject.SetActive(true);
        // Stops a running YieldClose, so reopening during the close animation is not followed by
        // that coroutine deactivating the popup.
        StopAllCoroutines();
        if (null != m_Animation)
        {
            m_Animation.Play(m_OpenAnimName);
        }
    }
    public void Close()
    {
        // Unity does not start coroutines on an inactive GameObject, so Close only works while the
        // popup is active.
        StartCoroutine(YieldClose());
    }

    private IEnumerator YieldClose()
    {
        if (null != m_Animation)
        {
            m_Animation.Play(m_CloseAnimName);
            // Checks once per frame until the close clip stops, and only then hides the object.
            while (m_Animation.isPlaying)
            {
                yield return 0;
            }
        }

        gameObject.SetActive(false);
    }
}
