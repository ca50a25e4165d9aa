/*
 * Base scene component that keeps a static, stack-like history of visited scenes or menus and
 * swaps textures on UITexture widgets and materials. A texture is first looked up in a name-keyed
 * cache and then loaded synchronously. Only when both fail is an asynchronous coroutine started,
 * and pending loads are tracked in a list that other code can poll or wait on. A second list
 * records which widgets still use each asset bundle, so the bundles behind list-item textures can
 * be unloaded once nothing needs them. Subclasses supply scene switching, cameras, panels and the
 * network wait, and Instance stays null until Awake runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;


namespace DrariLia
{
    /// <summary>
    /// シーン基底クラス
    /// </summary>
    public abstract class SceneBase : CMNBehaviour
    {
        /// <summary>
        /// Kind of a history entry; it is stored with each entry, and nothing here branches on it.
        /// </summary>
        public enum HISTORY_MODE
        {
            SCENE,
            MENU,
        }
        /// <summary>
        /// One history record holding the scene name, the argument the scene was opened with and
        /// its mode. The history getters return an entry with an empty name when the history is too
        /// short.
        /// </summary>
        public struct HistoryData
        {
            public string name;         // 名前
            public object param;        // 引数
            public HISTORY_MODE mode;   // モード
            
            public HistoryData(string _name,object _param,HISTORY_MODE _mode = HISTORY_MODE.SCENE)
            {
                name = _name;
                param = _param;
                mode = _mode;
            }
        }

        /// <summary>
        /// A pending asynchronous texture change: the target widget, the asset path and the object
        /// whose activity decides whether IsChangeTexture and GetChangeTextureNum still count the
        /// change as in progress.
        /// </summary>
        public class ChangeTextureData
        {
            public UITexture tex;
            public string path;
            public GameObject gmoCol;
            public ChangeTextureData(UITexture _tex,string _path,GameObject _gmo)
            {
                tex = _tex;
                path = _path;
                gmoCol = _gmo;
            }

            /// <summary>
            /// Path-only form used for material loads; tex and gmoCol stay null, so IsChangeTexture
            /// and GetChangeTextureNum never count these entries.
            /// </summary>
            public ChangeTextureData(string _path)
            {
                path = _path;
            }
        }

        /// <summary>
        /// Life cycle of a list-item texture: eWaitLoad while the staggered delay runs, eLoading
        /// during the asset load, eLoaded once the load is done, and eWaitUnload when the texture
        /// may be released.
        /// </summary>
        public enum UseTextureStatus
        {
            eWaitLoad,
            eLoading,
            eLoaded,
            eWaitUnload,
        }
        /// <summary>
        /// Tracks one widget's use of a texture so that the asset bundle holding it can be unloaded
        /// when no live entry shares that bundle.
        /// </summary>
        public class UseTextureData
        {
            public string path;
            public string bundle_name;
            public UITexture texture;

            public UseTextureStatus status;
            /// <summary>
            /// Set once a newer request for the same widget, or RemoveUseTextureList, supersedes
            /// this entry; the loading coroutine checks it after each of its waits.
            /// </summary>
            public bool unuse;


            public UseTextureData(UITexture _texture, string _path)
            {
                path = _path;
                texture = _texture;
                // Bundles are compared by this name, so two paths in one bundle share a single
                // unload decision.
                bundle_name = CMNResources.GetBundleName(_path);
                status = UseTextureStatus.eWaitLoad;
                unuse = false;
            }
        }

        // インスタンス
        private static SceneBase instance = null;
        /// <summary>
        /// Null until Awake runs; the most recently awakened scene replaces any earlier one.
        /// </summary>
        public static SceneBase Instance { get { return instance; } }

        // ゲーム終了フラグ
        protected static bool m_ExitEnable = false;

        // リスト読み込み時のトランジション用
        const int LIST_ITEM_LOAD_NUM = 5;
        /// <summary>
        /// List-item loads are delayed by up to this many seconds, scaled by how many loads are
        /// already in flight out of LIST_ITEM_LOAD_NUM.
        /// </summary>
        const float LIST_ITEM_WAIT_TIME = 0.4f;
        /// <summary>
        /// Number of list-item loads currently in flight; yieldChangeListItemTexture raises it
        /// before each load and lowers it afterwards.
        /// </summary>
        int m_ListItemLoadCount = 0;

        /// <summary>
        /// Only sets a static flag; the quit happens in the next Update of whichever scene is
        /// running.
        /// </summary>
        public static void goExit() { m_ExitEnable = true; }

        // UIRoot
        [HideInInspector]
        public UIRoot m_UIRoot;

        /// <summary>
        /// Keyed by texture name, which is the part of the path after the last slash, so two
        /// textures with the same file name in different folders share one slot.
        /// </summary>
        protected CMNCache m_TextureCache = new CMNCache();
        /// <summary>
        /// Pending asynchronous widget and material loads. A scene-hosted load also checks its own
        /// membership here to learn whether it has been superseded.
        /// </summary>
        List<ChangeTextureData> m_ChangeTextureList = new List<ChangeTextureData>();
        /// <summary>
        /// Per-widget bundle usage for list-item textures; see RegisterUseTextureList and
        /// UnloadUnuseTexture.
        /// </summary>
        List<UseTextureData> m_UseTextureList = new List<UseTextureData>();
        /// <summary>
        /// シーン切り替え
        /// </summary>
        /// <param name="sceneName">シーンの名前</param>
        /// <param name="sceneParam">シーンごとの関数(initialize,updateDisp,finalize)に渡す引数</param>
        /// <param name="fadeEnable">フェードするか</param>
        /// <param name="historyEnable">履歴に残す事ができるか</param>
        public abstract void ChangeScene(string sceneName, object sceneParam = null, bool fadeEnable=true, bool historyEnable=true);

        /// <summary>
        /// 1つ前のシーンへ
        /// </summary>
        /// <param name="fadeEnable">フェードするか?</param>
        public abstract void ChangeBackScene(bool fadeEnable = true);

        /// <summary>
        /// シーンの履歴を一つ戻る
        /// </summary>
        /// <param name="fadeEnable">フェードするか?</param>
        public abstract void ChangeBackHistory(bool fadeEnable = true);

        //--
        // シーンのTransformの取得
        //  - 継承した上で実装してください。
        public abstract Transform GetSceneTransform();

        //--
        // 各Cameraの取得
        //  - 継承した上で実装してください。
        public abstract Camera BGCamera();
        public abstract Camera UICamera();
        public abstract Camera FrontCamera();

        public abstract GameObject BGPanel();
        public abstract GameObject UIPanel();
        public abstract GameObject FrontPanel();

        // 通信中か
        public abstract IEnumerator RequestWait();


		// 履歴のリスト
        static List<HistoryData> m_HistoryList = new List<HistoryData>();


        /// <summary>
        /// 履歴に追加
        /// </summary>
        /// <param name="sceneName"></param>
        /// <param name="sceneParam"></param>
        protected void AddHistory(string sceneName, object sceneParam,HISTORY_MODE mode=HISTORY_MODE.SCENE)
        {
            // Entries are appended at the end, and GetHistory treats the last one as the newest.
            m_HistoryList.Add(new HistoryData(sceneName, sceneParam,mode));
        }

        /// <summary>
        /// 1つ前のシーンへ戻るために最新の履歴を削除
        /// </summary>
        protected void DeleteHistory()
        {
            // Calling this on an empty history does nothing.
            if (m_HistoryList.Count > 0)
            {
                m_HistoryList.RemoveAt(m_HistoryList.Count-1);
            }
        }
        

        /// <summary>
        /// 最新の履歴を獲得
        /// </summary>
        /// <returns></returns>
        protected HistoryData GetHistory()
        {
            if (m_HistoryList.Count > 0)
            {
                return m_HistoryList[m_HistoryList.Count-1];
            }

            // With no history, an entry with an empty name, null param and SCENE mode is returned
            // instead of throwing.
            return new HistoryData(string.Empty,null,HISTORY_MODE.SCENE);
        }

        
        /// <summary>
        /// 最新の履歴から一つ戻った履歴を獲得
        /// </summary>
        /// <returns></returns>
        protected HistoryData GetBeforeHistory()
        {
            // Needs at least two entries, because the newest one is the current scene; otherwise
            // the empty-name entry is returned.
            if (m_HistoryList.Count > 1)
            {
                return m_HistoryList[m_HistoryList.Count-2];
            }

            return new HistoryData(string.Empty, null,HISTORY_MODE.SCENE);
        }
        

        /// <summary>
        /// 履歴全体を削除
        /// </summary>
        protected void ClearHistory()
        {
            // The list is static, so this clears the history for every scene instance, not just
            // this one.
            m_HistoryList.Clear();
        }

        /// <summary>
        /// 履歴全体を獲得
        /// </summary>
        /// <returns></returns>
        protected List<HistoryData> GetAllHistory()
        {
            // Returns the live static list rather than a copy, so any change the caller makes
            // alters the history itself.
            return m_HistoryList;
        }

        virtual protected void Awake()
        {
            // Each new scene's Awake replaces the static instance.
            instance = this;
            // Searches this object and its children and keeps the first UIRoot found, or null if
            // there is none.
            m_UIRoot = GetComponentInChildren<UIRoot>();
        }

        /// <summary>
        /// Subclasses that override Update must call this base version to keep the exit check.
        /// </summary>
        virtual public void Update() 
        {
            // ゲーム終了
            if (m_ExitEnable) { Application.Quit(); }
        }

        /// <summary>
        /// キャッシュ済みテクスチャーの取得
        /// </summary>
        /// <param name="name">テクスチャーの名前</param>
        /// <returns></returns>
        public Texture2D GetTexture(string name)
        {
            // Returns null when no texture with that name is cached or when the cached object is
            // not a Texture2D.
            return m_TextureCache.Search(name) as Texture2D;
        }

        /// <summary>
        /// Forwards to the UITexture overload; for an object without a UITexture, the texture is
        /// only cached.
        /// </summary>
        public void SetTexture(GameObject gmo,Texture2D tex)
        {
            if (gmo != null)
            {
                SetTexture(gmo.GetComponent<UITexture>(),tex);
            }
        }

        /// <summary>
        /// テクスチャーの変更
        /// </summary>
        /// <param name="uITexture">ターゲットの UITexture</param>
        /// <param name="tex">Texture2D</param>
        /// <returns></returns>
        public void SetTexture(UITexture uiTexture, Texture2D tex)
        {
            if (uiTexture != null)
            {
                uiTexture.mainTexture = tex;
                if (uiTexture.material != null)
                {
                    uiTexture.material.mainTexture = tex;
                }
            }
            // A null texture clears the widget and is not cached. A non-null texture is stored
            // under its own name, which ChangeTexture sets to the file name beforehand so that
            // later lookups hit.
            if (tex != null)
            {
                m_TextureCache.Set(tex.name, tex);
            }
        }

        /// <summary>
        /// テクスチャーの変更
        /// </summary>
        /// <param name="mat">ターゲットの Material</param>
        /// <param name="tex">Texture2D</param>
        /// <returns></returns>
        public void SetTexture(Material mat, Texture2D tex)
        {
            if (mat != null)
            {
                mat.mainTexture = tex;
            }
            // Follows the same caching rule as the UITexture overload.
            if (tex != null)
            {
                m_TextureCache.Set(tex.name, tex);
            }
        }


        /// <summary>
        /// テクスチャーの変更
        /// </summary>
        /// <param name="gmo">ターゲットの GameObject</param>
        /// <param name="texName">テクスチャーのパス</param>
        /// <returns></returns>
        public bool ChangeTexture( GameObject gmo , string texName )
        {
            // A null object returns false. An object without a UITexture reaches the UITexture
            // overload with null, which also returns false for a non-empty path.
            if( gmo != null ) {
                return ChangeTexture(gmo.GetComponent<UITexture>(),texName);
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// テクスチャーの変更
        /// </summary>
        /// <param name="uiTexture">ターゲットの UITexture</param>
        /// <param name="path">テクスチャーのパス</param>
        /// <returns></returns>
        public bool ChangeTexture(UITexture uiTexture, string path)
        {
			// An empty or null path clears the texture and counts as success, even when the widget
			// is null.
			if( string.IsNullOrEmpty( path ) )
            {
                SetTexture(uiTexture, null);
                return true;
            }
			if(uiTexture != null)
			{
				bool bRet = true;
				Texture2D tex = null;

                // Drops any pending request for this widget. A scene-hosted coroutine still
                // loading an older path then finds its entry gone and leaves the widget alone.
                m_ChangeTextureList.RemoveAll(
                    delegate(ChangeTextureData s) { return s.tex == uiTexture; }
                );

                string texName;
                // The cache key is the file name after the last slash: "UI/Icons/item01" gives
                // index 8 and texName "item01". A path without a slash is used whole.
                int index = path.LastIndexOf("/");
                if (index >= 0)
                {
                    texName = path.Substring(index + 1, path.Length - (index + 1));
                }
                else
                {
                    texName = path;
                }
                tex = m_TextureCache.Search(texName) as Texture2D;

                if (tex == null)
                {
                    // On a cache miss a synchronous load is tried first; a null result means the
                    // asset must be fetched asynchronously.
                    tex = CMNResources.Load(path, typeof(Texture2D)) as Texture2D;
                    if (tex == null)
                    {
                        // Stopping the widget's coroutines cancels an older load hosted on the
                        // widget itself, so only the newest request can set its texture.
                        uiTexture.StopAllCoroutines();
                        m_ChangeTextureList.RemoveAll(
                            delegate(ChangeTextureData s) { return s.tex == uiTexture; }
                        );

                        // An active widget hosts its own load, so deactivating it stops the load
                        // and the onEnable hook restarts it. An inactive widget's load runs on the
                        // scene object, because Unity does not start coroutines on inactive
                        // objects.
                        if (uiTexture.gameObject.activeInHierarchy)
                        {
                            uiTexture.enabled = true;
                            uiTexture.StartCoroutine(yieldChangeTexture(uiTexture, path, uiTexture.gameObject));
                        }
                        else
                        {
                            StartCoroutine(yieldChangeTexture(uiTexture, path, gameObject));
                        }
                    }
                    else
                    {
                        // Naming the texture after its file name makes SetTexture cache it under
                        // the same key this method searches.
                        tex.name = texName;
                        SetTexture(uiTexture, tex);
                    }
                }
                else
                {
                    // On a cache hit, any load still pending for this widget is cancelled before
                    // the cached texture is applied, so a late load cannot overwrite it.
                    uiTexture.StopAllCoroutines();
                    m_ChangeTextureList.RemoveAll(
                        delegate(ChangeTextureData s) { return s.tex == uiTexture; }
                    );

                    SetTexture(uiTexture, tex);
                }

                // True both when the texture was applied now and when an asynchronous load was
                // started.
                return bRet;
            }

            // Reached only for a null widget with a non-empty path.
            return false;
        }

        /// <summary>
        /// テクスチャーの変更
        /// </summary>
        /// <param name="mat">ターゲットの Material</param>
        /// <param name="path">テクスチャーのパス</param>
        /// <returns></returns>
        public bool ChangeTexture(Material mat, string path)
        {
			// Same flow as the UITexture overload, except that pending loads for a material are
			// neither cancelled nor replaced, so whichever load completes last sets the texture.
			if( string.IsNullOrEmpty( path ) )
            {
                SetTexture(mat, null);
                return true;
            }
			if(mat != null)
			{
				bool bRet = true;
                Texture2D tex = null;
                string texName;
                int index = path.LastIndexOf("/");
                if (index >= 0)
                {
                    texName = path.Substring(index + 1, path.Length - (index + 1));
                }
                else
                {
                    texName = path;
                }
                tex = m_TextureCache.Search(texName) as Texture2D;

                if (tex == null)
                {
                    tex = CMNResources.Load(path, typeof(Texture2D)) as Texture2D;
                    if (tex == null)
                    {
                        // Material loads always run on the scene object.
                        StartCoroutine(yieldChangeTexture(mat,path));
                    }
                    else
                    {
                        tex.name = texName;
                        SetTexture(mat,tex);
                    }
                }
                else
                {
                    SetTexture(mat, tex);
                }


                return bRet;
            }

            return false;
        }



        /// <summary>
        /// キャッシュ済みのテクスチャを削除
        /// </summary>
        public void ClearCacheTexture()
        {
            // Clearing the pending list also makes scene-hosted widget loads drop their result
            // when they finish, because their entries are gone.
            m_TextureCache.Clear();
            ClearChangeTexture();
        }

        /// <summary>
        /// Removes one cached texture using the same file-name key as ChangeTexture; path must not
        /// be null.
        /// </summary>
        public void ClearCacheTexture(string path)
        {
            string texName;
            int index = path.LastIndexOf("/");
            if (index >= 0)
            {
                texName = path.Substring(index + 1, path.Length - (index + 1));
            }
            else
            {
                texName = path;
            }
            m_TextureCache.Remove(texName);
        }


        /// <summary>
        /// テクスチャーの変更処理コルーチン
        /// </summary>
        /// <param name="uiTexture">ターゲットの UITexture</param>
        /// <param name="path">テクスチャーのパス</param>
        /// <returns></returns>
        public IEnumerator yieldChangeTexture(UITexture uiTexture, string path,GameObject obj)
        {
			// A null path just clears the widget and ends the coroutine.
			if( null == path ) {
				SetTexture( uiTexture, null );
				yield break;
			}
			// obj is the object hosting this coroutine. It becomes gmoCol, which the progress
			// counters and the supersede check below both use.
			ChangeTextureData data = new ChangeTextureData(uiTexture,path,obj);
            // A widget-hosted coroutine stops when its object goes inactive. This hook lets
            // re-enabling the widget restart the newest pending request through
            // OnEnableChangeTexture.
            uiTexture.onEnable = OnEnableChangeTexture;
            uiTexture.onDisable = OnDisableChangeTexture;

			Texture2D tex = null;
			m_ChangeTextureList.Add(data);
			// CMNResources.yieldLoad hands the texture to the callback, so tex is only read after
			// the inner coroutine has finished.
			yield return StartCoroutine(CMNResources.yieldLoad<Texture2D>( this, path, delegate(Texture2D _tex){ tex = _tex; } ));
			// A scene-run load whose entry was replaced by a newer request leaves the widget alone.
			if (obj == gameObject && !m_ChangeTextureList.Contains(data))
			{
				yield break;
			}
				
			// A missing asset is only logged, and the widget keeps its previous texture.
			if(tex != null)
			{
				SetTexture(uiTexture, tex);
			} else {
				CMNDebug.Log( "Error Texture Change No File: " + path );
			}


            // The hooks are removed and every entry for this widget is dropped, whether or not the
            // load succeeded.
            uiTexture.onEnable = null;
            uiTexture.onDisable = null;

            m_ChangeTextureList.RemoveAll(
                delegate(ChangeTextureData s) { return s.tex == uiTexture; }
            );
        }

        /// <summary>
        /// Finds the newest pending path for the widget and calls ChangeTexture, which removes that
        /// entry, checks the cache and starts a fresh load if needed.
        /// </summary>
        private void OnEnableChangeTexture(UITexture uiTexture)
        {
            ChangeTextureData data = m_ChangeTextureList.FindLast(
                delegate(ChangeTextureData s) { return s.tex == uiTexture; }
            );

            if (data != null)
            {
                ChangeTexture(uiTexture, data.path);
            }
        }

        private void OnDisableChangeTexture(UITexture uiTexture)
        {

        }


        /// <summary>
        /// テクスチャーの変更処理コルーチン
        /// </summary>
        /// <param name="mat">ターゲットの Material</param>
        /// <param name="path">テクスチャーのパス</param>
        /// <returns></returns>
        public IEnumerator yieldChangeTexture(Material mat, string path)
        {
			if( null == path ) {
				SetTexture( mat, null );
				yield break;
			}

			// The entry has only a path, so IsChangeTexture never counts it.
			m_ChangeTextureList.Add(new ChangeTextureData(path));
			Texture2D tex = null;
			yield return StartCoroutine(CMNResources.yieldLoad<Texture2D>( this, path, delegate(Texture2D _tex){ tex = _tex; } ));
				
			if(tex != null)
			{
				SetTexture(mat,tex);
			} else {
				CMNDebug.Log( "Error Texture Change No File: " + path );
			}
            // Removal matches by path, so every pending entry with the same path is dropped,
            // including entries for other targets.
            m_ChangeTextureList.RemoveAll(
                delegate(ChangeTextureData s) { return s.path == path; }
            );
        }

        /// <summary>
        /// Marks every earlier entry for this widget as unused and moves loaded ones straight to
        /// eWaitUnload. Entries still waiting or loading keep their status, so their own coroutines
        /// release them later.
        /// </summary>
        public UseTextureData RegisterUseTextureList(UITexture _tex,string _path)
        {
            UseTextureData []uselistWK = m_UseTextureList.FindAll(
                delegate(UseTextureData x) { return x.texture == _tex; }
            ).ToArray();
            if (uselistWK != null && uselistWK.Length > 0)
            {
                foreach (UseTextureData item in uselistWK)
                {
                    item.unuse = true;
                    if (item.status == UseTextureStatus.eLoaded)
                    {
                        item.status = UseTextureStatus.eWaitUnload;
                    }
                }
            }
            UseTextureData data = new UseTextureData(_tex, _path);
            m_UseTextureList.Add(data);
            // Runs after the new entry is added, so a bundle shared by the old and new paths still
            // counts as in use and is not unloaded.
            UnloadUnuseTexture();

            return data;
        }

        /// <summary>
        /// Each bundle is unloaded at most once per call, and only for entries that are unused,
        /// waiting for unload and in a bundle no live entry still needs. For example, with two
        /// unused entries from bundle A and one live entry from bundle B, A is unloaded once and B
        /// stays.
        /// </summary>
        public void UnloadUnuseTexture()
        {
            List<string> bundleList = new List<string>();
            foreach (UseTextureData item in m_UseTextureList)
            {
                if (item.unuse
                    && item.status == UseTextureStatus.eWaitUnload
                    && CheckUseTexture(item.path) == false
                    && !bundleList.Contains(item.bundle_name))
                {
                    ClearCacheTexture(item.path);
                    CMNResources.UnloadPath(item.path,true);
                    bundleList.Add(item.bundle_name);
                }
            }
            // When at least one bundle was unloaded, every unused entry waiting for unload is
            // removed, including those skipped because their bundle was still in use.
            if (bundleList.Count > 0)
            {
                m_UseTextureList.RemoveAll(
                    delegate(UseTextureData x) { return x.unuse && x.status == UseTextureStatus.eWaitUnload; }
                );
            }
        }


        /// <summary>
        /// リストアイテムのテクスチャの変更処理
        /// </summary>
        /// <param name="_tex">UITexture</param>
        /// <param name="_path">テクスチャーのパス</param>
        public void ChangeListItemTexture(UITexture _tex, string _path)
        {
            // Registers first, so an earlier request for the same widget is marked unused before
            // the new load is scheduled.
            UseTextureData data = RegisterUseTextureList(_tex, _path);
            StartCoroutine(yieldChangeListItemTexture(data));
        }
        private IEnumerator yieldChangeListItemTexture(UseTextureData _data)
        {
            // The delay grows with the loads in flight: 0 gives no wait, 2 give 0.4 * 2/5 = 0.16
            // s, and 5 or more are clamped to the full 0.4 s.
            float rate = m_ListItemLoadCount / (float)LIST_ITEM_LOAD_NUM;
            rate = Mathf.Clamp(rate, 0, 1);
            CMNDebug.Log(LIST_ITEM_WAIT_TIME * rate);
            yield return new WaitForSeconds(LIST_ITEM_WAIT_TIME * rate);
            // If the entry was superseded during the delay, nothing has been loaded yet, so it is
            // released without touching the widget.
            if (_data.unuse)
            {
                _data.status = UseTextureStatus.eWaitUnload;
                UnloadUnuseTexture();
                yield break;
            }

            _data.status = UseTextureStatus.eLoading;
            // Counts only the load itself, not the delay, and is lowered again once the load
            // returns.
            m_ListItemLoadCount++;
            // Adding a pending entry hosted on the scene object makes IsChangeTexture and
            // WaitChangeTexture wait for this load while the scene is active.
            ChangeTextureData changeData = new ChangeTextureData(_data.texture, _data.path, gameObject);
            m_ChangeTextureList.Add(changeData);
            Texture2D tex = null;
            yield return StartCoroutine(CMNResources.yieldLoad<Texture2D>(this, _data.path, delegate(Texture2D _tex) { tex = _tex; }));
            m_ChangeTextureList.Remove(changeData);
            m_ListItemLoadCount--;
            _data.status = UseTextureStatus.eLoaded;
            // A newer request, or RemoveUseTextureList, leaves the status at eLoading during the
            // load, so the discard and release happen here.
            if (_data.unuse)
            {
                tex = null;
                _data.status = UseTextureStatus.eWaitUnload;
                UnloadUnuseTexture();
                yield break;
            }
            // A failed load leaves tex null, which clears the widget; a loaded texture is cached
            // under whatever name the loader gave it.
            SetTexture(_data.texture, tex);
            // Unloads the bundles that older requests released, now that this request holds its
            // own.
            UnloadUnuseTexture();
        }


        /// <summary>
        /// Matches by widget and bundle name rather than exact path, and marks only the first live
        /// entry.
        /// </summary>
        public void RemoveUseTextureList(UITexture _tex, string _path)
        {
            string bundle_name = CMNResources.GetBundleName(_path);


            UseTextureData data = m_UseTextureList.Find(
                    delegate(UseTextureData x) { return x.texture == _tex && x.bundle_name == bundle_name && x.unuse == false; }
                );

            if (data != null)
            {
                data.unuse = true;

                // An entry still loading keeps eLoading, and its coroutine sees unuse after the
                // load and releases it. Nothing is unloaded until the next UnloadUnuseTexture
                // call.
                if (data.status != UseTextureStatus.eLoading)
                {
                    data.status = UseTextureStatus.eWaitUnload;
                }
            }
        }

        /// <summary>
        /// True when any entry in the same bundle is still in use and not waiting for unload;
        /// waiting, loading and loaded entries all count.
        /// </summary>
        public bool CheckUseTexture(string path)
        {
            string bundle_name = CMNResources.GetBundleName(path);

            int data = m_UseTextureList.FindIndex(
                delegate(UseTextureData x)
                {
                    return x.bundle_name == bundle_name
                        && x.unuse == false
                        && x.status != UseTextureStatus.eWaitUnload;
                }
            );

            return data != -1;            
        }


        /// <summary>
        /// Drops all usage tracking without unloading any bundle, and resets the in-flight count
        /// used for the stagger delay.
        /// </summary>
        public void ClearUseTexture()
        {
            m_UseTextureList = null;
            m_UseTextureList = new List<UseTextureData>();

            m_ListItemLoadCount = 0;
        }

        /// <summary>
        /// 動的にテクスチャの変更が必要なオブジェクト数を返す
        /// </summary>
        /// <returns></returns>
        public int GetChangeTextureNum()
        {
            // Counts only widget entries whose host object is active in the hierarchy, so material
            // loads and loads hosted by inactive objects are left out.
            int cnt = 0;
            foreach (ChangeTextureData data in m_ChangeTextureList)
            {
                if (data.tex != null && data.gmoCol != null && data.gmoCol.activeInHierarchy)
                {
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// 動的にテクスチャの変更途中か
        /// </summary>
        /// <returns></returns>
        public bool IsChangeTexture()
        {
            // Applies the same test as GetChangeTextureNum but stops at the first match, logging
            // the host of each entry it checks.
            foreach (ChangeTextureData data in m_ChangeTextureList)
            {
                if (data.gmoCol != null)
                {
                    CMNDebug.Log("==============" + data.gmoCol.name);
                }
                if (data.tex != null && data.gmoCol != null && data.gmoCol.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 動的テクスチャ変更オブジェクトの情報クリア
        /// </summary>
        public void ClearChangeTexture()
        {
            m_ChangeTextureList.Clear();
        }

        /// <summary>
        /// Yields one frame per check until no counted load remains; loads hosted on an inactive
        /// object do not hold it back.
        /// </summary>
        public IEnumerator WaitChangeTexture()
        {
            while (IsChangeTexture())
            {
                yield return 0;
            }
        }
    }
}
