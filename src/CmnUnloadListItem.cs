/*
 * Base for struct-backed list items whose UITexture is loaded when the item is shown and released
 * when it is hidden. Awake caches the texture set in the scene as a default; the show and hide
 * helpers hand the texture and a path to the current AppScene, and hiding restores the default
 * first.
 */
using UnityEngine;
using LantaTec;

public class CmnUnloadListItem<T> : ListItemGeneric<T> where T : struct
{

    //! 使用テクスチャ
    protected UITexture m_MainTexture;

    //! 使用テクスチャデフォルト
    protected Texture m_DefaultTexture;

    protected virtual void Awake()
    {
        // Caches only when no default was set, so a subclass that assigns m_MainTexture before
        // calling base.Awake gets its starting texture remembered.
        if (m_MainTexture != null && m_DefaultTexture == null)
            m_DefaultTexture = m_MainTexture.mainTexture;
    }

    void OnDestroy()
    {
        m_DefaultTexture = null;
    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Requires the current scene to be an AppScene.
    /// </summary>
    protected void OnItemShowFunc(string path)
    {
        AppScene scene = DrariLia.SceneBase.Instance as AppScene;
        scene.ChangeListItemTexture(m_MainTexture, path);
	}

	protected void OnItemHideFunc(string path)
    {
        // The default is put back before the texture is removed from the scene's use list, so the
        // item never keeps showing the released texture.
        m_MainTexture.mainTexture = m_DefaultTexture;
        AppScene scene = DrariLia.SceneBase.Instance as AppScene;
        scene.RemoveUseTextureList(m_MainTexture, path);
	}

    /// <summary>
    /// The list hooks are left empty here; subclasses call the show and hide helpers from their own
    /// overrides.
    /// </summary>
    protected override void OnItemShow(int index, T item)
    {
    }

    protected override void OnItemHide(int index, T item)
    {
    }

    protected override void OnItemRelease(int index, T item)
    {    
    }
}
