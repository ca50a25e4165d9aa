/*
 * Runs a Unity scene's lifecycle. It finds the scene's cameras and panels, locks and unlocks
 * input, swaps scene prefabs through a fade-out, unload and reload, and walks back through a
 * history of scenes and menus. ChangeScene runs the pre-check and locks input, then
 * WaitChangeScene runs the post-check, waits for close animations and records history before
 * handing off to yieldChangeScene on the AppSystem instance, which destroys the current scene
 * object and instantiates the newly loaded one. The active scene name, param, object, resource,
 * voice list and change flags are static, so the outgoing scene and its successor share them.
 * Menus live as SceneParam entries in the history, and opening, closing or going back first waits
 * for window animations. Voice prefabs carry a lock flag that keeps them loaded across scene
 * changes, and web textures are cached on disk under a hash of their URL.
 */
using DrariLia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using LantaTec;

/// <summary>
/// アプリケーションのシーンを扱う基本クラス
/// </summary>
public class AppScene : SceneBase
{
    /// <summary> メニューフラグ </summary>
    public enum EMenu
    {
        eTop = 0,  /// トップ画面
    }

    /// <summary>
    /// Chooses how ChangeBackHistory walks the history. DIFF_SCENE skips entries of the active
    /// scene, SAME_KEEP can go back to another menu inside the same scene, and BEFORE takes the
    /// next entry as it is.
    /// </summary>
    public enum HISTORY_TYPE
    {
        DIFF_SCENE,
        SAME_KEEP,
        BEFORE,
    }

    /// <summary>
    /// Stored boxed in history entries and in m_ActiveSceneParam. Being a struct, it is copied on
    /// unboxing, so a change to id, backEnable or param must be boxed back, as SetSceneParamCtrl
    /// does. lists is a reference shared by every copy, so AddMenu and CloseMenu change it in
    /// place.
    /// </summary>
    public struct SceneParam
    {
        public int id;
        /// <summary>
        /// Set on the copy that ChangeBackHistory passes on. WaitChangeScene then adds no history
        /// entry for it, and the new scene can read it through GetSceneParamBackEnable.
        /// </summary>
        public bool backEnable;
        /// <summary>
        /// Windows opened under this menu. WaitAnimation and ChangeBackHistory poll them for
        /// running animations, and CloseMenu closes and empties them.
        /// </summary>
        public List<WindowBase> lists;
        public CtrlParam param;

        /// <summary>
        /// Gives a non-null empty window list, so the new SceneParam(0, null) fallbacks in
        /// GetSceneParam and GetMenuSceneParam can be iterated.
        /// </summary>
        public SceneParam(int _id, CtrlParam _prm = null)
        {
            id = _id;
            backEnable = false;
            lists = new List<WindowBase>();
            param = _prm;
        }
    }

    /// <summary>
    /// Extra data that travels with a menu id inside SceneParam and comes back from
    /// GetSceneParamCtrl or as the ctrlParam of a reopened menu.
    /// </summary>
    public class CtrlParam
    {
        public RequestData_Base init_req_param = null;
        public string init_req = string.Empty;
    }

    /// <summary>
    /// Empty only until the first Awake in the process. Awake uses that to tell a level opened
    /// directly from a scene reached through yieldChangeScene, which sets this name before
    /// instantiating.
    /// </summary>
    protected static string m_ActiveSceneName = string.Empty;
    /// <summary>
    /// Awake reads this right after OnDirectStart. When it is non-empty, the scene loads the
    /// Startup level and skips the rest of its own setup.
    /// </summary>
    protected static string m_DirectStartLoadSceneName = string.Empty;

    /// <summary>有効シーンプレハブ名</summary>
    public static string ActiveSceneName
    {
        get { return m_ActiveSceneName; }
    }
    /// <summary>
    /// Boxed SceneParam of the active scene, or null. WaitChangeScene reuses it when asked to
    /// change to an empty scene name, which reloads the current scene.
    /// </summary>
    protected static object m_ActiveSceneParam = null;
    /// <summary>直前に指定したシーン</summary>
    public static string DirectStartLoadSceneName
    {
        get { return m_DirectStartLoadSceneName; }
    }

    /// <summary>
    /// Called at once inside ChangeScene with the target name and param. Returning false cancels
    /// the change and releases the duplicate guard.
    /// </summary>
    protected Func<string, object, bool> m_PreChangeSceneCheckFunc = null;
    /// <summary>
    /// Called in WaitChangeScene after any pending wait. Once it passes, both checks are cleared,
    /// so they apply to a single change only.
    /// </summary>
    protected Func<string, object, bool> m_PostChangeSceneCheckFunc = null;

    // シーン変更待ち中フラグ
    private bool m_isWaitChangeScene = false;
    /// <summary>
    /// While true, WaitChangeScene releases input and holds the pending change until it goes false.
    /// </summary>
    protected bool IsWaitChangeScene
    {
        set { m_isWaitChangeScene = value; }
        get { return m_isWaitChangeScene; }
    }

    // シーン変更中フラグ
    private static bool m_SceneChangeEnable = false;
    /// <summary>
    /// True from just before yieldChangeScene starts until its last step.
    /// </summary>
    public static bool IsChangingScene
    {
        get { return m_SceneChangeEnable; }
    }
    /// <summary>
    /// Rejects a second ChangeScene while one is in flight. It is set for every target except
    /// Startup and cleared when a check rejects or yieldChangeScene finishes.
    /// </summary>
    private static bool m_CheckChangeEnable = false;


    protected Camera m_BGCamera;
    protected Camera m_UICamera;
    protected Camera m_FrontCamera;

    protected GameObject m_BGPanel;
    protected GameObject m_UIPanel;
    protected GameObject m_FrontPanel;

    /// <summary>
    /// The instantiated scene prefab. yieldChangeScene destroys it and replaces it with the next
    /// scene's instance, so it outlives the component that made it.
    /// </summary>
    private static GameObject m_ActiveSceneObject = null;
    private static UnityEngine.Object m_ActiveSceneResource = null;

    /// <summary> 背景カメラ</summary>
    public override Camera BGCamera()
    {
        // Looked up lazily. yieldChangeScene nulls the three camera fields, so the next call finds
        // the camera of the scene loaded after it.
        if (m_BGCamera == null)
        {
            m_BGCamera = CMNUtil.FindCamera("BG Camera");
        }
        return m_BGCamera;
    }

    /// <summary> UIカメラ</summary>
    public override Camera UICamera()
    {
        if (m_UICamera == null)
        {
            m_UICamera = CMNUtil.FindCamera("UI Camera");
        }
        return m_UICamera;
    }

    /// <summary> 前面カメラ</summary>
    public override Camera FrontCamera()
    {
        if (m_FrontCamera == null)
        {
            m_FrontCamera = CMNUtil.FindCamera("Front Camera");
        }
        return m_FrontCamera;
    }

    public override GameObject BGPanel()
    {
        // Calling BGCamera() first resolves the camera if it is still null. The panel is then the
        // child named Panel under it.
        if (m_BGPanel == null && BGCamera() != null)
        {
            m_BGPanel = CMNUtil.SearchGroupChild("Panel", m_BGCamera.transform, 0);
        }
        return m_BGPanel;
    }

    public override GameObject UIPanel()
    {
        if (m_UIPanel == null && UICamera() != null)
        {
            m_UIPanel = CMNUtil.SearchGroupChild("Panel", m_UICamera.transform, 0);
        }

        return m_UIPanel;
    }

    public override GameObject FrontPanel()
    {
        if (m_FrontPanel == null && FrontCamera() != null)
        {
            m_FrontPanel = CMNUtil.SearchGroupChild("Panel", m_FrontCamera.transform, 0);
        }
        return m_FrontPanel;
    }

	/// <summary>
	/// Set only by FirstAwake. When true, Awake does not create or reuse the FrontMenu.
	/// </summary>
	private bool m_MasterScene = false;		// シーンを持つか

	/// <summary>
	/// True while a coroutine waits in WaitAnimation before closing or switching. ChangeBackHistory
	/// refuses to run while it is set, and WaitAnimation clears it once animations end.
	/// </summary>
	private bool m_CloseAnimationEnable;

    /// <summary>
    /// Shared by all scenes and kept across scene changes. Unlocked entries are unloaded on each
    /// change, locked ones stay loaded.
    /// </summary>
    private static List<VoiceLoadInfo> m_LoadVoiceInfoList = null;

    protected static TextData m_TextData = null;

    protected int m_MenuId;
    public int MenuId
    {
        get { return m_MenuId; }
    }

    /// <summary>ネットワーク要求チェック</summary>
    protected int m_requestCheck = 0;
    public static float m_ExitTimer;

    /// <summary> 起動時の初期化 </summary>
    protected override void Awake()
    {
        // First scene of the run. Its level name becomes the active name, and a subclass may
        // redirect through OnDirectStart; a redirect returns before base.Awake, so nothing below
        // runs in this object.
        if (string.IsNullOrEmpty(m_ActiveSceneName))
        {
            m_ActiveSceneName = Application.loadedLevelName;
            this.OnDirectStart();
            if (!string.IsNullOrEmpty(m_DirectStartLoadSceneName))
            {
                Application.LoadLevel("Startup");
                return;
            }
        }

        base.Awake();
        // AppSystem must exist before the fade, dialog and coroutine calls made here and during
        // scene changes.
        CMNBehaviour<AppSystem>.LoadInstance("AppSystem", "Prefabs/Common/CmnAppSystem");
        
        // The text table is loaded only once, when TextData has none yet.
        if (TextData.GetText() == null)
        {
            CMNBehaviour<TextData>.Instance.Load("Text/", "LantaTecText");
        }

        // フロントメニューを作成
        if (!m_MasterScene)
        {
			// FrontMenu persists between scenes, so it is created only when absent and otherwise
			// reused.
			if (!CMNBehaviour<FrontMenu>.IsExist)
			{
				CMNBehaviour<FrontMenu>.CreateInstance("ForntMenu");
			}
			else
			{
				CMNDebug.Log("Recycle Front Menu");
			}
        }
        
        CMNBehaviour<SoundManager>.Instance.Init();
        
        // マルチタッチ禁止
        var tempArray = this.gameObject.GetComponentsInChildren<UICamera>();
        foreach (var temp in tempArray)
        {
            temp.allowMultiTouch = false;
        }

        
        // Cameras and panels are resolved eagerly here; the accessor methods above look them up
        // again only if a field is null.
        m_BGCamera = CMNUtil.FindCamera("BG Camera");
        m_UICamera = CMNUtil.FindCamera("UI Camera");
		m_FrontCamera = CMNUtil.FindCamera("Front Camera");
        if (m_BGCamera != null)
        {
            m_BGPanel = CMNUtil.SearchGroupChild("Panel", m_BGCamera.transform, 0);
        }
        if (m_UICamera != null)
        {
            m_UIPanel = CMNUtil.SearchGroupChild("Panel", m_UICamera.transform, 0);
        }
        if (m_FrontCamera != null)
        {
            m_FrontPanel = CMNUtil.SearchGroupChild("Panel", m_FrontCamera.transform, 0);
        }     
        
        // Routes unhandled HTTP errors to this scene's DefaultErrorResponse; WaitChangeScene sets
        // it again before each scene change.
        HttpRequestManager.ErrorResponse = DefaultErrorResponse;
        if (CMNBehaviour<AppSystem>.Instance != null)
        {
            CMNBehaviour<AppSystem>.Instance.CreateFade();
        }
        
        // 評価促進条件ダイアログ管理クラス生成
        if(!CMNBehaviour<AskEvaluateManager>.IsExist)
        {
            // Created once; later scenes see IsExist true and reuse it.
            CMNBehaviour<AskEvaluateManager>.CreateInstance("AskEvaluateManager");
        }
    }

    /// <summary> 開始時の初期化 </summary>
    protected virtual void Start()
    {
		// フロントメニューをマスター持ちのシーンに連携させる
		FrontMenu.Attach((null != m_FrontCamera) ? m_UICamera.transform.Find("Panel") : null);

		// Starts with no close animation pending, so ChangeBackHistory is allowed right away.
		m_CloseAnimationEnable = false;
    }

    /// <summary> 更新 </summary>
    public override void Update()
    {
        base.Update();
    }

    /// <summary>デバッグ表示</summary>
    public virtual void DrawSceneDebugMenu()
    {
        if (AppWindowBase.Instance != null)
        {
            AppWindowBase.Instance.DrawMenuDebugMenu();
        }
    }

    protected virtual void OnDirectStart()
    { }

    /// <summary>
    /// Marks this object as the active scene object and as master. The FrontMenu check in Awake is
    /// affected only if this runs before that check.
    /// </summary>
    protected void FirstAwake()
    {
        m_ActiveSceneObject = this.gameObject;
        m_MasterScene = true;
    }

    /// <summary> 遅延開始処理 </summary>
    protected virtual IEnumerator AfterStart()
    {
        // Fades in, waits until AppSystem.IsFading is false, then releases input. This pairs with
        // the LockInput that yieldChangeScene applies to a freshly created scene.
        this.FadeStart();
        while (AppSystem.IsFading)
        {
            yield return 0;
        }
        UnLockInput();
        yield return null;
    }

    /// <summary>
    /// Event masks saved by LockInput in GetComponentsInChildren order. A non-empty list means
    /// input is locked.
    /// </summary>
    private List<LayerMask> m_TempEventReceiverMaskList = new List<LayerMask>();

    /// <summary>ユーザ操作禁止</summary>
    public virtual void LockInput()
    {
		// Each UICamera's mask is saved and set to 0 so it receives no events. A second call
		// appends again: with cameras A and B the list becomes [a, b, 0, 0], and UnLockInput still
		// restores a and b from the first two slots.
		var array = this.gameObject.GetComponentsInChildren<UICamera>();
        if (array != null)
        {
            foreach (var temp in array)
            {
                m_TempEventReceiverMaskList.Add(temp.eventReceiverMask);
                temp.eventReceiverMask = 0;
            }
        }
    }

    /// <summary>ユーザ操作制限解除</summary>
    public virtual void UnLockInput()
    {
        // Restores masks by position, so it relies on GetComponentsInChildren returning the same
        // cameras in the same order. Saved entries beyond the camera count are dropped by Clear,
        // and cameras beyond the saved count keep their current mask.
        var index = 0;
		var array = this.gameObject.GetComponentsInChildren<UICamera>();
        if (array != null)
        {
            foreach (var temp in array)
            {
                if (index < m_TempEventReceiverMaskList.Count)
                {
                    temp.eventReceiverMask = m_TempEventReceiverMaskList[index];
                }
                ++index;
            }
            m_TempEventReceiverMaskList.Clear();
        }
    }

    /// <summary>ユーザ操作禁止中か</summary>
    public virtual bool IsLockInput()
    {
        // Locked means at least one mask is still saved.
        if (m_TempEventReceiverMaskList == null)
        {
            return false;
        }
        return m_TempEventReceiverMaskList.Count > 0;
    }

    /// <summary> シーン暗転生成</summary>
    public void CreateFade()
    {
        if (CMNBehaviour<AppSystem>.Instance != null)
        {
            CMNBehaviour<AppSystem>.Instance.CreateFade();
        }
    }

    protected GameObject m_FadeObject;
    protected DrariLia.Fade m_Fade;
    protected bool m_isFadeing = false;
    /// <summary>
    /// isOut true fades out, as yieldChangeScene does before switching. Progress is followed
    /// through AppSystem.IsFading; m_isFadeing is only a local flag cleared by FadeEnd.
    /// </summary>
    public void FadeStart(bool isOut = false)
    {
        if (CMNBehaviour<AppSystem>.Instance != null)
        {
            CMNBehaviour<AppSystem>.Instance.FadeStart(isOut);
        }
        m_isFadeing = true;
    }
    public void FadeEnd()
    {
        m_isFadeing = false;
    }

    /// <summary>指定シーンに切り替え</summary>
    public override void ChangeScene(string sceneName, object param = null, bool fadeEnable = true, bool historyEnable = true)
    {
        // Steps: refuse duplicates, run the pre-check, lock input, then continue in
        // WaitChangeScene on this object.
        CMNDebug.Log("ChangeScene: " + sceneName);
        // ゲーム起動後の重複チェック
        if (m_CheckChangeEnable)
        {
            CMNDebug.Log("ChangeScene: Cancel");
            return;
        }

        // A change to Startup leaves the guard unset, so further ChangeScene calls are not blocked
        // by it.
        if (sceneName != "Startup")
        {
            m_CheckChangeEnable = true;
        }

        // chagne前 チェック実行
        if (null != m_PreChangeSceneCheckFunc)
        {
            // チェック中
            if (!m_PreChangeSceneCheckFunc(sceneName, param))
            {
                m_CheckChangeEnable = false;
                return;
            }
        }

        // Input stays locked for the whole change; the next scene is also locked when it is
        // created.
        this.LockInput();
        StartCoroutine(WaitChangeScene(sceneName, param, fadeEnable, historyEnable));
    }

    private IEnumerator WaitChangeScene(string sceneName, object param = null, bool fadeEnable = true, bool historyEnable = true)
    {
        // Input is released while another part holds the change with IsWaitChangeScene, and is
        // locked again further down.
        if (m_isWaitChangeScene)
        {
            UnLockInput();
            while (m_isWaitChangeScene)
            {
                yield return null;
            }
        }

        // 変更後 チェック実行
        if (null != m_PostChangeSceneCheckFunc)
        {
            // チェック中
            if (!m_PostChangeSceneCheckFunc(sceneName, param))
            {
                m_CheckChangeEnable = false;
                yield break;
            }
        }
        // Both checks are cleared so they do not apply to later changes.
        m_PostChangeSceneCheckFunc = null;
        m_PreChangeSceneCheckFunc = null;

        // Put back the default error handler before leaving the scene.
        HttpRequestManager.ErrorResponse = DefaultErrorResponse;

        this.LockInput();
        // Waits for PlayAnimationTrigger animations and the current menu's window animations
        // before leaving.
        m_CloseAnimationEnable = true;
        yield return StartCoroutine(WaitAnimation());

        // An empty name reloads the active scene with its stored param and adds no history entry.
        if (string.IsNullOrEmpty(sceneName))
        {
            sceneName = m_ActiveSceneName;
            param = m_ActiveSceneParam;
            historyEnable = false;
        }
        // A non-null param must be a SceneParam here, since it is unboxed without a type check.
        // Entries produced by going back carry backEnable and are not added again.
        if (historyEnable)
        {
            bool addHistoryEnable = true;
            if (param != null)
            {
                SceneParam prm = (SceneParam)param;
                addHistoryEnable = !prm.backEnable;
            }
            if (addHistoryEnable)
            {
                this.AddHistory(sceneName, param, HISTORY_MODE.SCENE);
            }
        }

        // The switch runs as a coroutine of AppSystem, because this scene's object is destroyed
        // along the way and yieldChangeScene also calls StopAllCoroutines on this component.
        AppSystem sys = CMNBehaviour<AppSystem>.Instance;
        m_SceneChangeEnable = true;
        yield return sys.StartCoroutine(yieldChangeScene(sceneName, param, fadeEnable));
    }

    /// <summary>指定シーンに切り替え</summary>
    public IEnumerator yieldChangeScene(string sceneName, object param, bool fadeEnable)
    {
        // フェードアウト
        if (fadeEnable)
        {
            // Fades out and waits until AppSystem.IsFading turns false before tearing anything
            // down.
            this.FadeStart(true);
            while (AppSystem.IsFading)
            {
                yield return 0;
            }
        }

        // window削除待ち
        yield return 0;

        // Loading indicator is shown here and hidden at the end of the switch.
        CMNBehaviour<AppSystem>.Instance.ShowLoading(false);

        // シーン情報を無効化
        m_ActiveSceneName = sceneName;
        // The name was set above and the param is recorded before loading. Camera fields are
        // nulled so the lazy accessors look up the next scene's cameras.
        m_ActiveSceneParam = param;
        m_BGCamera = null;
        m_UICamera = null;
        m_FrontCamera = null;

        // ウィンドウを消す
        WindowBase.ResetPopup(true);
		// Clears the header back button handler so it cannot call back into the scene being
		// removed.
		if (CMNBehaviour<FrontMenu>.IsExist)
		{
            CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;

			// SEフェーダー対象から外す
			FrontMenu.Detach();
		}

        // ダウンロード待ち
        yield return CMNBehaviour<AppSystem>.Instance.StartCoroutine(CMNResources.yieldWaitAssetBundleCreate());
        // Stops only this component's coroutines, such as WaitChangeScene. The switch itself keeps
        // running because it belongs to AppSystem.
        StopAllCoroutines();
        CMNResources.ResetLoading();

        // メモリ解放待ち
        CMNBehaviour<AppSystem>.Instance.IsErrorRetry = true;
        // Releases this scene's textures before the next scene's assets load.
        this.ClearUseTexture();
        this.ClearCacheTexture();

        // スタートアップシーンに切り替え
        bool changeSceneEnable = false;
        // Title is not a prefab; it skips resource loading and is opened as a Unity level with
        // Application.LoadLevel at the end.
        if (sceneName == "Title")
        {
            changeSceneEnable = true;
        }

        // ボイス解除
        UnloadSceneVoice();

        string sceneName_Tmp = null;
        Coroutine sceneLoadCor = null;
        Coroutine sceneTextureLoadCor = null;
        if (!changeSceneEnable)
        {
            // Quest_Limited loads the Quest prefab and its tx_quest textures. The original name is
            // restored further down, so the object is named Quest_Limited and that stays the
            // active name.
            if (sceneName == "Quest_Limited")
            {
                sceneName_Tmp = sceneName;
		        sceneName = "Quest";
            }
            // シーンロード
            sceneLoadCor = CMNBehaviour<AppSystem>.Instance.StartCoroutine(CMNResources.yieldLoad<UnityEngine.Object>(CMNBehaviour<AppSystem>.Instance, sceneName, (_obj) =>
            {
                m_ActiveSceneResource = _obj;
            }));

            // テクスチャロード
            sceneTextureLoadCor = CMNBehaviour<AppSystem>.Instance.StartCoroutine(CMNResources.yieldLoad<UnityEngine.Object>(CMNBehaviour<AppSystem>.Instance, "tx_" + sceneName, null));

            // Both loads are started before either is awaited, so they run in parallel.
            if (sceneLoadCor != null)
            {
                yield return sceneLoadCor;
            }
            if (sceneTextureLoadCor != null)
            {
                yield return sceneTextureLoadCor;
            }
        }

        // シーン削除
        if (m_ActiveSceneObject != null)
        {
            // Destroy takes effect only at the end of the frame, so the object is deactivated
            // first to stop it rendering and updating in the meantime.
            m_ActiveSceneObject.SetActive(false);
            Destroy(m_ActiveSceneObject);
        }
        // m_ActiveSceneName already holds the target set above, so these differ only after the
        // Quest_Limited swap. In that case quest_limited and tx_quest_limited are unloaded, and
        // the quest resources just loaded are left alone.
        if (sceneName != m_ActiveSceneName)
        {
            CMNResources.Unload(m_ActiveSceneName.ToLower());
            CMNResources.Unload("tx_" + m_ActiveSceneName.ToLower());
        }

        // Names passed to UnloadAllAppoint are lower case: the new scene's prefab and texture
        // names plus each locked voice's file name.
        List<string> name_list = new List<string>();
        name_list.Add(sceneName.ToLower());
        name_list.Add("tx_" + sceneName.ToLower());
        if(m_LoadVoiceInfoList != null)
        {
            foreach(VoiceLoadInfo info in m_LoadVoiceInfoList)
            {
                // Only locked voices are listed. The file name is taken without its directory or
                // extension, so a path ending in voice/v01.prefab adds v01, once.
                if(info.is_lock)
                {
                    string file_name = Path.GetFileNameWithoutExtension(info.path);
                    if(!string.IsNullOrEmpty(file_name) && !name_list.Contains(file_name))
                    {
                        name_list.Add(file_name);
                    }
                }
            }
        }
        CMNResources.UnloadAllAppoint(true, name_list.ToArray());

        // Puts back Quest_Limited after loading under Quest.
        if (sceneName_Tmp != null)
        {
            sceneName = sceneName_Tmp;
        }
        // シーンを生成
        m_ActiveSceneName = sceneName;
        // The new scene is instantiated from the resource loaded above and named after the
        // requested scene.
        if (m_ActiveSceneResource != null)
        {
            m_ActiveSceneObject = Instantiate(m_ActiveSceneResource) as GameObject;
            if (m_ActiveSceneObject != null)
            {
                m_ActiveSceneObject.name = sceneName;
            }
        }

		if( m_ActiveSceneObject != null )
		{
			// The new scene starts with input locked; it stays locked until that scene calls
			// UnLockInput, as AfterStart does.
			AppScene sys = m_ActiveSceneObject.GetComponent<AppScene>();
			sys.LockInput();	// 次シーンのステータスでは操作を開始しない
		}

		// 使用していないリソースを削除
		yield return Resources.UnloadUnusedAssets();

		// timescaleを1に変更
		Time.timeScale = 1f;

        // For Title the scene object is destroyed and the level is loaded directly.
        if (changeSceneEnable)
        {
            Destroy(m_ActiveSceneObject);
            Application.LoadLevel(sceneName);
        }

        // Both flags are cleared so the next ChangeScene is accepted.
        m_SceneChangeEnable = false;
        m_CheckChangeEnable = false;
        CMNBehaviour<AppSystem>.Instance.HideLoading(false);
    }

    /// <summary>1つ前のシーンに切り替え</summary>
    public override void ChangeBackScene(bool fadeEnable = true)
    {
        // Ignored while input is locked. Otherwise it goes back past every entry of the active
        // scene.
        if (IsLockInput())
            return;
        this.ChangeBackHistory(HISTORY_TYPE.DIFF_SCENE, fadeEnable);
    }

    /// <summary>
    /// Ignored while input is locked. It locks input, waits for close animations, then goes back
    /// with SAME_KEEP.
    /// </summary>
    public override void ChangeBackHistory(bool fadeEnable = true)
    {
        if (IsLockInput())
            return;

        this.LockInput();

        StartCoroutine(yieldChangeBackHistory(fadeEnable));
    }

    public virtual IEnumerator yieldChangeBackHistory(bool fadeEnable = true)
    {
        // Setting the flag before WaitAnimation marks a close in progress. WaitAnimation clears
        // it, so the SAME_KEEP call after it is not refused.
        this.m_CloseAnimationEnable = true;
        yield return StartCoroutine(WaitAnimation());

        ChangeBackHistory(AppScene.HISTORY_TYPE.SAME_KEEP, fadeEnable);
    }

    public void ChangeBackHistory(HISTORY_TYPE type, bool fadeEnable = true)
    {
        // hist is the entry being left and is used later to close its menus; the animation checks
        // cover it and the entry returned by GetBeforeHistory.
        SceneBase.HistoryData hist = GetHistory();
        bool animationEnable = this.CheckMenuAnimation(hist);
        bool before_animationEnable = this.CheckMenuAnimation(GetBeforeHistory());
        // Going back is refused while any of those menu windows animate or a close is pending.
        if (animationEnable || before_animationEnable || m_CloseAnimationEnable)
        {
            CMNDebug.Log("メニューの切り替え中は実行できません");
            return;
        }

        //戻る履歴を削除する。
		DeleteHistory();

        // After the current entry is deleted, data is the entry to return to.
        SceneBase.HistoryData data = GetHistory();
        switch (type)
        {
            case HISTORY_TYPE.DIFF_SCENE:
                data = ChangeBackHistory_DiffScene(data);
                break;
            case HISTORY_TYPE.SAME_KEEP:
                // Target is in the same scene. If the entry being left was recorded as SCENE, the
                // scene itself is left; otherwise only the menu changes.
                if (data.name == m_ActiveSceneName)
                {
                    if (hist.mode == SceneBase.HISTORY_MODE.SCENE)
                    {
                        data = ChangeBackHistory_DiffScene(data);
                    }
                    else
                    {
                        //同じシーンからの戻るメニュー有りへの場合はメニューの切り替え。
                        int data_id = 0;
                        CtrlParam data_ctrl = null;
                        if (data.param != null)
                        {
                            SceneParam tempWindow = (SceneParam)data.param;
                            data_id = tempWindow.id;
                            data_ctrl = tempWindow.param;
                        }

                        if(hist.param != null)
                        {
                            // Closes the windows of the menu being left; CloseMenu also locks
                            // input until they finish animating.
                            CloseMenu((SceneParam)hist.param);
                        }

                        // Reopens the target menu without adding history, since its entry is still
                        // there, and without closing again. It returns before ChangeScene, so the
                        // scene is not reloaded.
                        this.StartCoroutine(yieldOpenMenu(data_id, data_ctrl, false, false));
                        return;
                    }
                }
                else
                {
                    // Different scene: entries are dropped while the one returned by
                    // GetBeforeHistory has the same name, which reduces a run of same-named
                    // entries to one; an empty name stops the loop.
                    while (data.name == GetBeforeHistory().name)
                    {
                        DeleteHistory();
                        data = GetHistory();
                        if(string.IsNullOrEmpty(data.name))
                        {
                            break;
                        }
                    }
                }
                break;
            case HISTORY_TYPE.BEFORE:
                break;
        }
        // A copy is marked backEnable and reboxed. Since ChangeScene gets historyEnable false, the
        // flag matters to the new scene through GetSceneParamBackEnable.
        object prm = null;
        if (data.param != null)
        {
            SceneParam temp = (SceneParam)data.param;
            temp.backEnable = true;
            prm = temp;
        }
        // With no history left, the empty name makes WaitChangeScene reload the active scene, and
        // clearing the param makes that reload run without one.
        if(string.IsNullOrEmpty(data.name))
        {
            m_ActiveSceneParam = null;
        }
        this.ChangeScene(data.name, prm, fadeEnable, false);
    }

    /// <summary>
    /// Drops every entry of the active scene and then collapses same-named runs. For example, with
    /// the successive entries Shop(menu 2), Shop(menu 0), Home and Shop active, it returns Home. It
    /// returns an entry with an empty name when the history runs out.
    /// </summary>
    private HistoryData ChangeBackHistory_DiffScene(HistoryData hist)
    {
        while (hist.name == m_ActiveSceneName)
        {
            DeleteHistory();
            hist = GetHistory();
            if(string.IsNullOrEmpty(hist.name))
            {
                break;
            }
        }

        if (!string.IsNullOrEmpty(hist.name))
        {
            while (hist.name == GetBeforeHistory().name)
            {
                DeleteHistory();
                hist = GetHistory();
                if(string.IsNullOrEmpty(hist.name))
                {
                    break;
                }
            }
        }
        return hist;
    }

    // シーンのゲームオブジェクトを返す
    public override Transform GetSceneTransform()
    {
        // Reads the shared static scene object, so it is the object last instantiated by
        // yieldChangeScene or marked by FirstAwake.
        return m_ActiveSceneObject.transform;
    }

    /// <summary>リソースのボイスの読み込み</summary>
    public IEnumerator LoadVoiceList<T>(string _res, ECharaVoiceType _type, GameObject _parent, bool _lock = false, Action<T> _callback = null) where T : MonoBehaviour
    {
        // An empty path does nothing and never calls the callback.
        string path = AppUtil.GetPathCharaVoice(_res, _type);

        if (!string.IsNullOrEmpty(path))
        {
            UnityEngine.Object res = null;
            yield return StartCoroutine(CMNResources.yieldLoad<UnityEngine.Object>(this, path, (_obj) => { res = _obj; }));
            // The loaded prefab is instantiated under _parent and named _res. If that fails,
            // nothing is registered and the callback is skipped.
            GameObject obj = CMNUtil.InstantiatePrefub(res as GameObject, _res, _parent.transform);
            if (obj == null)
                yield break;

            var type = obj.GetComponent<T>();

            if (m_LoadVoiceInfoList == null)
            {
                m_LoadVoiceInfoList = new List<VoiceLoadInfo>();
            }

            // Returns false when the path is already registered; a true _lock is still raised on
            // the existing entry.
            bool is_contine = AddVoiceInfo(path, _lock);
            if (is_contine)
            {
                CMNDebug.Log("LoadVoice : " + path);
            }

            if (_callback != null)
            {
                // The callback gets the T component of the new object, which is null if it has
                // none.
                _callback(type);
            }
        }
    }
    /// <summary>
    /// Same as the single-type overload, but forwards _params unchanged to the callback along with
    /// the component.
    /// </summary>
    public IEnumerator LoadVoiceList<T1,P1>(string _res, ECharaVoiceType _type, GameObject _parent, bool _lock = false, Action<T1,P1[]> _callback = null, params P1[] _params) where T1 : MonoBehaviour
    {
        string path = AppUtil.GetPathCharaVoice(_res, _type);

        if (!string.IsNullOrEmpty(path))
        {
            UnityEngine.Object res = null;
            yield return StartCoroutine(CMNResources.yieldLoad<UnityEngine.Object>(this, path, (_obj) => { res = _obj; }));
            GameObject obj = CMNUtil.InstantiatePrefub(res as GameObject, _res, _parent.transform);
            if (obj == null)
                yield break;

            var type = obj.GetComponent<T1>();

            if (m_LoadVoiceInfoList == null)
            {
                m_LoadVoiceInfoList = new List<VoiceLoadInfo>();
            }

            bool is_contine = AddVoiceInfo(path, _lock);
            if (is_contine)
            {
                CMNDebug.Log("LoadVoice : " + path);
            }

            if (_callback != null)
            {
                _callback(type,_params);
            }
        }
    }

    /// <summary>リソースのボイスのアンロード</summary>
    public void UnLoadVoiceList(string _res, ECharaVoiceType _type)
    {
        // Only the first entry with this path is considered; a locked entry stays loaded and
        // registered.
        if (m_LoadVoiceInfoList == null)
            return;

        string path = AppUtil.GetPathCharaVoice(_res, _type);

        foreach (VoiceLoadInfo info in m_LoadVoiceInfoList)
        {
            if (info.path == path)
            {
                // ロック状態の際にアンロードしない
                if (!info.is_lock)
                {
                    CMNDebug.Log("UnLoadVoice : " + path);
		            CMNResources.UnloadPath( info.path, true );
                    // The break right after Remove stops the foreach from continuing over the list
                    // it just modified.
                    m_LoadVoiceInfoList.Remove(info);
                }
                break;
            }
        }
    }

    public void UnloadSceneVoice()
    {
        if (m_LoadVoiceInfoList == null)
            return;

        // Walks backwards so removing an entry does not shift entries not yet visited.
        for (int i = m_LoadVoiceInfoList.Count - 1; i >= 0; i--)
        {
            // ロック状態の際にアンロードしない
            if (!m_LoadVoiceInfoList[i].is_lock)
            {
                CMNDebug.Log("UnLoadVoice : " + m_LoadVoiceInfoList[i].path);
                CMNResources.UnloadPath(m_LoadVoiceInfoList[i].path, true);
                m_LoadVoiceInfoList.Remove(m_LoadVoiceInfoList[i]);
            }
        }
    }

    /// <summary>ボイス情報の登録</summary>
    private bool AddVoiceInfo(string _path, bool _lock)
    {
        // VoiceLoadInfo must be a reference type, since is_lock is assigned through the foreach
        // variable. The lock is only raised here: an unlocked entry loaded again with _lock true
        // becomes locked, while a locked entry loaded with false stays locked.
        if (m_LoadVoiceInfoList == null)
        {
            m_LoadVoiceInfoList = new List<VoiceLoadInfo>();
        }
        
        foreach (VoiceLoadInfo info in m_LoadVoiceInfoList)
        {
            if (info.path == _path)
            {
                // ロック状態の際にアンロードしない
                if (_lock)
                {
                    info.is_lock = _lock;
                }

                return false;
            }
        }

        m_LoadVoiceInfoList.Add(new VoiceLoadInfo(_path, _lock));

        return true;
    }

    /// <summary>
    /// Only changes an existing entry. An unknown path changes nothing beyond creating an empty
    /// list.
    /// </summary>
    public void SetLockVoiceInfo(string _res, ECharaVoiceType _type, bool _lock)
    {
        if (m_LoadVoiceInfoList == null)
        {
            m_LoadVoiceInfoList = new List<VoiceLoadInfo>();
        }
        string path = AppUtil.GetPathCharaVoice(_res, _type);

        foreach (VoiceLoadInfo info in m_LoadVoiceInfoList)
        {
            if (info.path == path)
            {
                info.is_lock = _lock;
                string tmp = _lock ? "SetLockVoice" : "SetUnLockVoice";
                CMNDebug.Log(tmp +" : " + info.path);

				break;
            }
        }
    }

	/// <summary>
	/// After this, the next scene change unloads every registered voice, because UnloadSceneVoice
	/// skips only locked entries.
	/// </summary>
	public void UnLockAllVoiceInfo()
	{
		if (null == m_LoadVoiceInfoList)
			return;

		foreach( var info in m_LoadVoiceInfoList )
		{
			info.is_lock = false;
		}
	}

    /// <summary>
    /// m_LinkPrefab maps a prefab name to its LinkPrefab; m_Prefab holds the object created for
    /// each name.
    /// </summary>
    protected Hashtable m_LinkPrefab = new Hashtable();
    protected Hashtable m_Prefab = new Hashtable();

    protected virtual void AwakeLinkPrefab(LinkPrefab link)
    {
        m_LinkPrefab[link.GetPrefabName()] = link;
    }
    public virtual LinkPrefab GetLinkPrefab(string prefabName)
    {
        return m_LinkPrefab[prefabName] as LinkPrefab;
    }
    /// <summary>
    /// Builds the object once per name and returns the same object on later calls. The name must
    /// first have been registered by AwakeLinkPrefab.
    /// </summary>
    public virtual GameObject CreateLinkPrefab(string prefabName)
    {
        CMNDebug.Log("CreateLinkPrefab " + prefabName);
        GameObject com = m_Prefab[prefabName] as GameObject;
        if (com == null)
        {
            LinkPrefab link = m_LinkPrefab[prefabName] as LinkPrefab;
            com = link.Create();
            m_Prefab[prefabName] = com;
        }
        return com;
    }

    private IEnumerator WaitAnimation()
    {
        // Triggers are collected once, so ones added while waiting are not polled. The first loop
        // waits until none is playing, checked once per frame.
        PlayAnimationTrigger[] triggers = this.gameObject.GetComponentsInChildren<PlayAnimationTrigger>();
        while (true)
        {
            bool animationEnable = false;
            if (triggers != null)
            {
                foreach (var trigger in triggers)
                {
                    if (trigger != null)
                    {
                        if (trigger.IsPlaying())
                        {
                            animationEnable = true;
                            break;
                        }
                    }
                }
            }
            if (!animationEnable)
            {
                break;
            }

            yield return null;
        }
        // Second phase: waits for the windows of the current history entry's menu to finish
        // animating, then clears the close flag.
        HistoryData hist = GetHistory();
        if (hist.param != null)
        {
            SceneParam prm = (SceneParam)hist.param;
            while (true)
            {
                bool animationEnable = this.CheckMenuAnimation(prm.lists);
                if (!animationEnable)
                {
                    break;
                }

                yield return null;
            }
        }
        this.m_CloseAnimationEnable = false;
    }
    private bool CheckMenuAnimation(List<WindowBase> lists)
    {
        foreach (var temp in lists)
        {
            if (temp != null)
            {
                if (temp.CheckAnimation())
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// An entry with no param has no menu windows, so it counts as not animating.
    /// </summary>
    private bool CheckMenuAnimation(HistoryData hist)
    {
        if (hist.param != null)
        {
            SceneParam prm = (SceneParam)hist.param;
            return CheckMenuAnimation(prm.lists);
        }
        return false;
    }
    /// <summary>
    /// Sets the close flag, waits for animations, then opens the menu; the flag makes
    /// ChangeBackHistory refuse to run during the wait.
    /// </summary>
    public virtual IEnumerator yieldOpenMenu(int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        this.m_CloseAnimationEnable = true;
        yield return StartCoroutine(WaitAnimation());
        this.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
    }

    public virtual IEnumerator yieldBackMenu()
    {
        this.m_CloseAnimationEnable = true;
        yield return StartCoroutine(WaitAnimation());
        this.ChangeBackHistory(HISTORY_TYPE.SAME_KEEP, false);
    }

    // @pram:menuId:開くメニューID。
    // @pram:historyEnable:履歴を扱う。
    // @pram:closeEnable:メニューを閉じる。

    /// <summary>メニューを開く（アニメーションウェイト）</summary>
    public virtual void OpenMenuAnimWait(int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        // Ignored while input is locked. The lock taken here is released later by yieldCloseMenu,
        // or at once in OpenMenu when closeEnable is false.
        if (IsLockInput())
            return;

        this.LockInput();
        this.StartCoroutine(yieldOpenMenu(menuId, ctrlParam, historyEnable, closeEnable));
    }
    /// <summary>メニューを開く（アニメーションウェイト）</summary>
    public virtual void OpenMenuAnimWait(int menuId, bool historyEnable = true, bool closeEnable = true)
    {
        if (IsLockInput())
            return;

        this.LockInput();
        this.StartCoroutine(yieldOpenMenu(menuId, null, historyEnable, closeEnable));
    }

    /// <summary>メニューを開く</summary>
    public virtual void OpenMenu(int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        // The current entry's menu windows are closed before the new menu is recorded.
        if (closeEnable)
        {
            var hist = this.GetHistory();
            if (hist.param != null)
            {
                SceneParam prm = (SceneParam)hist.param;
                this.CloseMenu(prm);
            }
        }
        else
        {
            UnLockInput();
        }

        // For example, with top entry (Home, menu 2), OpenMenu(3) appends (Home, menu 3) as MENU,
        // so SAME_KEEP back reopens menu 2. When the top entry is this scene's and has no param,
        // or menuId is 0, that entry is replaced by a SCENE entry instead.
        if (historyEnable)
        {
            var type = HISTORY_MODE.MENU;
            var hist = this.GetHistory();
            if (hist.name == m_ActiveSceneName)
            {
                if (hist.param == null
                    || (hist.param != null && menuId == 0))
                {
                    this.DeleteHistory();
                    type = HISTORY_MODE.SCENE;
                }
            }
            AddHistory(m_ActiveSceneName, new SceneParam(menuId, ctrlParam), type);
        }
        // Recorded even when history is off.
        m_MenuId = menuId;
    }

    /// <summary>メニューを開く</summary>
    public virtual void OpenMenu(int menuId, bool historyEnable = true, bool closeEnable = true)
    {
        this.OpenMenu(menuId, null, historyEnable, closeEnable);
    }

    /// <summary>現在のメニューを登録</summary>
    public virtual void OpenMenuId(int menuId)
    {
        // Only records the id; no history, windows or input change.
        m_MenuId = menuId;
    }

    /// <summary> メニューを閉じる </summary>
	public virtual void CloseMenu(SceneParam prm)
    {
        LockInput();
        // The coroutine copies prm.lists before its first yield, that is, before the Clear below,
        // so it still waits on these windows. Clearing empties the history entry's own list, since
        // lists is shared.
        this.StartCoroutine(yieldCloseMenu(prm));
		if( prm.lists != null )
		{
	        foreach (var temp in prm.lists)
	        {
	            if (temp != null)
	            {
	                temp.Close();
	            }
	        }
	        prm.lists.Clear();
		}
    }
    /// <summary>
    /// Copies the list because CloseMenu clears the original. It waits one frame so the Close calls
    /// can start their animations, then until none is animating, then one more frame before
    /// releasing input.
    /// </summary>
    protected virtual IEnumerator yieldCloseMenu(SceneParam prm)
    {
		var lists = (prm.lists != null) ? new List<WindowBase>(prm.lists) : new List<WindowBase>();

        // 次のVブランクまで待つ
        yield return null;
        // アニメーション終了まで待つ
        while (true)
        {
            bool animationEnable = this.CheckMenuAnimation(lists);
            if (!animationEnable)
            {
                break;
            }

            yield return null;
        }

        // 次のVブランクまで待つ
        yield return null;
        UnLockInput();
    }

    /// <summary>
    /// Adds the window to the current entry's shared list, so the change persists even though prm
    /// is a copy. Nothing happens when the top entry has no param.
    /// </summary>
    public virtual void AddMenu(WindowBase wnd)
    {
        var hist = this.GetHistory();
        if (hist.param != null)
        {
            SceneParam prm = (SceneParam)hist.param;
            prm.lists.Add(wnd);
        }
    }

    public SceneParam GetMenuSceneParam()
    {
        var hist = this.GetHistory();
        if (hist.param != null)
        {
            return (SceneParam)hist.param;
        }
        // Falls back to menu 0 with an empty window list when the top entry has no param.
        return new SceneParam(0, null);
    }

    // @pram:lockEnable:trueの場合はLockInput実行。

    /// <summary>メニューを戻る（アニメーションウェイト）</summary>
    public virtual void BackMenuAnimWait()
    {
        // Ignored while input is locked. Otherwise it locks input, waits for animations and then
        // goes back without a fade.
        if (IsLockInput())
            return;

        this.LockInput();
        this.StartCoroutine(yieldBackMenu());
    }

    /// <summary>メニューを戻る</summary>
    public virtual void BackMenu(bool lockEnable = true)
    {
        // With lockEnable false, the lock check is skipped and it goes back at once, without
        // waiting for animations.
        if (lockEnable && IsLockInput())
        {
            return;
        }

        ChangeBackHistory(AppScene.HISTORY_TYPE.SAME_KEEP, false);
    }

    /// <summary>戻る履歴を無くす</summary>
    public void BackHistory()
    {
        DeleteHistory();
    }

    /// <summary>
    /// Removes only the first entry whose name and menu id match. Entries with that name are
    /// unboxed as SceneParam, and the break right after Remove ends iteration over the modified
    /// list.
    /// </summary>
    public void DeleteHistory(string name, int id)
    {
        var hists = this.GetAllHistory();
        foreach (var hist in hists)
        {
            if (hist.name == name)
            {
                SceneParam param = (SceneParam)hist.param;
                if (param.id == id)
                {
                    hists.Remove(hist);
                    break;
                }
            }
        }
    }

    public bool IsHistory(string name, int id)
    {
        var hists = this.GetAllHistory();
        foreach (var hist in hists)
        {
            if (hist.name == name)
            {
                SceneParam param = (SceneParam)hist.param;
                if (param.id == id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the active scene's param; 0 when there is none.
    /// </summary>
    public int GetSceneParamMenuId()
    {
        if (m_ActiveSceneParam != null)
        {
            SceneParam param = (SceneParam)m_ActiveSceneParam;
            return param.id;
        }
        return 0;
    }

    public CtrlParam GetSceneParamCtrl()
    {
        if (m_ActiveSceneParam != null)
        {
            SceneParam param = (SceneParam)m_ActiveSceneParam;
            return param.param;
        }
        return null;
    }

    /// <summary>
    /// Creates a menu-0 param when none exists. The copy is unboxed, changed and boxed back,
    /// because SceneParam is a struct.
    /// </summary>
    public void SetSceneParamCtrl(CtrlParam ctrlParam)
    {
        if (m_ActiveSceneParam == null)
        {
            m_ActiveSceneParam = new SceneParam(0, ctrlParam);
        }
        SceneParam param = (SceneParam)m_ActiveSceneParam;
        param.param = ctrlParam;
        m_ActiveSceneParam = param;
    }

    public bool GetSceneParamBackEnable()
    {
        if (m_ActiveSceneParam != null)
        {
            SceneParam param = (SceneParam)m_ActiveSceneParam;
            return param.backEnable;
        }
        return false;
    }

    public SceneParam GetSceneParam()
    {
        if (m_ActiveSceneParam != null)
        {
            return (SceneParam)m_ActiveSceneParam;
        }
        return new SceneParam(0, null);
    }

    /// <summary> 全ての通信が終了するまで待つ </summary>
    public override IEnumerator RequestWait()
    {
        // リクエスト待ち
        while (m_requestCheck > 0)
        {
            // Polls once per frame.
            yield return 0;
        }
    }

    /// <summary> デフォルトエラー処理 </summary>
    public virtual bool DefaultErrorResponse(HttpMsgPackRequest response, Action<HttpMsgPackRequest> callback)
    {
        // false tells the caller there was no error; true means the error was handled here.
        if (response.isSuccess)
        {
            // エラーないのでなにもしない
            return false;
        }
        
        // With error dialogs enabled, the dialog receives the response, the callback and both
        // hooks, CloseErrorDialog and OnCkickErrorDialogCloseButton, which do nothing unless a
        // subclass overrides them.
        if (CMNBehaviour<AppSystem>.Instance.IsErrorResponseDialog)
        {
            var dlg = CMNBehaviour<AppSystem>.Instance.OpenDialog();
            if (dlg != null)
            {
                dlg.SetData(response, callback, CloseErrorDialog, OnCkickErrorDialogCloseButton);
            }
        }
        else
        {
            // Without a dialog, the callback gets the failed response at once and the requester is
            // released.
            callback(response);
            // 使用済みに登録
            HttpRequestManager.SetUnuseRequester(response);
        }

        return true;
    }

    /// <summary> エラーダイアログを閉じる </summary>
    protected virtual void CloseErrorDialog()
    { }

    /// <summary> エラーダイアログのCloseボタンをクリック </summary>
    protected virtual void OnCkickErrorDialogCloseButton()
    { }

    /// <summary> Web上のTextureを読み込む </summary>
    public void GetWWWFileTexture(string url, UITexture tex, Action<UITexture> callback = null)
    {
        if (string.IsNullOrEmpty(url) || tex == null)
        {
            return;
        }

        string searchName = string.Empty;
        // The memory cache key is the last URL segment: a/b/c.png gives c.png, and a URL without a
        // slash is used whole.
        int fileStartNum = url.LastIndexOf("/");
        if (fileStartNum >= 0)
        {
            searchName = url.Substring(fileStartNum + 1, url.Length - (fileStartNum + 1));
        }
        else
        {
            searchName = url;
        }

        Texture2D texData = m_TextureCache.Search(searchName) as Texture2D;
        if (texData == null)
        {
            // On a miss, the disk cache and then the network are tried in a coroutine; on a hit,
            // the texture is set and the callback runs at once.
            this.StartCoroutine(yieldGetWWWFileTexture(url, tex, callback));
        }
        else
        {
            SetTexture(tex, texData);
            if (callback != null)
            {
                callback(tex);
            }
        }
    }
    /// <summary> Web上のTextureを読み込む </summary>
    public IEnumerator yieldGetWWWFileTexture(string url, UITexture tex, Action<UITexture> callback = null)
    {
        if (string.IsNullOrEmpty(url) || tex == null)
            yield break;

        string searchName = string.Empty;
        int fileStartNum = url.LastIndexOf("/");
        if (fileStartNum >= 0)
        {
            searchName = url.Substring(fileStartNum + 1, url.Length - (fileStartNum + 1));
        }
        else
        {
            searchName = url;
        }

		// Checked again because this coroutine can also be started directly.
		Texture2D texData = m_TextureCache.Search( searchName ) as Texture2D;
        if (texData == null)
        {
            // Next, tries the disk copy saved under the hash of the full URL; the callback sets
            // texData only on success.
            yield return StartCoroutine(yieldLoadTextureBytes(url, (_texture) =>
            {
                if (_texture != null)
                {
                    texData = _texture;
                    texData.name = searchName;
                }
            }));
        }
        if (texData == null)
        {
            using (WWW www = new WWW(url))
            {
                yield return www;
                // Waits until the download completes or reports an error.
                while (!www.isDone && (www.error == null))
                {
                    yield return null;
                }
                // On a network error, it exits without setting the texture or calling the
                // callback.
                if (!string.IsNullOrEmpty(www.error))
                {
                    CMNDebug.Log("server read error : " + www.error);
                    www.Dispose();
                    yield break;
                }
                else
                {
                    texData = www.texture;
                    texData.name = searchName;
                    // Raw bytes are saved so a later request can load them from disk instead of
                    // the network.
                    SaveTextureBytes(url, www.bytes);
                }
                www.Dispose();
            }
        }
        this.SetTexture(tex, texData);

        if (callback != null)
        {
            callback(tex);
        }
    }

    private void SaveTextureBytes(string _path, byte[] _bytes)
    {
        // The file name is the hex hash of the full URL, so each distinct URL gets its own cache
        // file.
        var fileName = GetHash(_path);
        FileAccessor.SaveBytes(FileAccessor.CachePath + "/" + fileName, _bytes);
    }
    private IEnumerator yieldLoadTextureBytes(string _path, Action<Texture2D> _callback)
    {
        var fileName = GetHash(_path);
		string path = "file://" + FileAccessor.CachePath + "/" + fileName;
        using (WWW www = new WWW(path))
        {
            yield return www;
            while (!www.isDone && (www.error == null))
            {
                yield return null;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                CMNDebug.Log("cache read error (" + path + "): " + www.error + "\n" + _path);
            }
            else if (_callback != null)
            {
                _callback(www.texture);
            }
            www.Dispose();
        }
    }

    private string GetHash(string _text)
    {
        // MD5 of the UTF-8 bytes. BitConverter gives pairs like 0A-1B, which become 0a1b, so the
        // result is 32 lowercase hex characters.
        var bytes = Encoding.UTF8.GetBytes(_text);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(bytes);
        md5.Clear();

        return BitConverter.ToString(hash).ToLower().Replace("-", string.Empty);
    }

    protected void RequestSceneInit(HttpRequest request, object param, Action<HttpMsgPackRequest> callback = null)
    {
        // If AppSystem holds a response already, the callback gets it instead of a new request. It
        // is cleared either way, so it is used at most once, and it is dropped when callback is
        // null.
        if (CMNBehaviour<AppSystem>.Instance.SceneInitResponse == null)
        {
            HttpRequestManager.Request(request, param, callback);
        }
        else if (callback != null)
        {
            callback(CMNBehaviour<AppSystem>.Instance.SceneInitResponse);
        }
        CMNBehaviour<AppSystem>.Instance.SceneInitResponse = null;
    }

    /// <summary>
    /// One loading indicator is shared by all scenes.
    /// </summary>
    private static NowLoadingController m_NowLoading = null;
    public virtual void OpenNowLoading(Transform trans = null)
    {
        // Defaults to this scene's transform.
        if (trans == null)
        {
            trans = this.transform;
        }

        // Created once from the prefab with its scale set to one; later calls only move it under
        // the new parent.
        if (m_NowLoading == null)
        {
            var com = CMNUtil.InstantiatePrefub("Prefabs/Common/CmnNowLoading", "NowLoading", trans);
            m_NowLoading = com.GetComponent<NowLoadingController>();
            com.transform.localScale = UnityEngine.Vector3.one;
        }
        else
        {
            m_NowLoading.transform.parent = trans;
        }
        m_NowLoading.Open();
    }
    public virtual void CloseNowLoading()
    {
        if (m_NowLoading != null)
        {
            // Close keeps the instance so OpenNowLoading can reuse it.
            m_NowLoading.Close();
        }
    }
}
