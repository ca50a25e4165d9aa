using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// アセットバンドルデータリストクラス
/// </summary>
[Serializable]
public class FILE_LIST
{
    /// <summary>リモートパス名  </summary>
    public string path;
    /// <summary>リモートファイル名 アセットバンドルのときは拡張子(.unity3d)含む</summary>
    public string name;
    /// <summary>種別 アセットバンドルかバイナリか</summary>
    public string type;
    /// <summary>バージョン </summary>
    public int ver;
    /// <summary>更新日</summary>
    public int date;
    /// <summary>更新時間</summary>
    public int time;
    /// <summary>ファイルサイズ </summary>
    public int size;
    /// <summary>ハッシュ値</summary>
    public string hash;
    /// <summary>CRC </summary>
    public string crc;

    public FILE_LIST()
    {
        path = string.Empty;
        name = string.Empty;
        type = string.Empty;
        ver = 0;
        date = 0;
        time = 0;
        size = 0;
        hash = string.Empty;
        crc = string.Empty;
    }
}

/// <summary>
/// アセットバンドルデータリスト全体
/// </summary>	
[Serializable]
public class FILE_LIST_DATA
{
	/// <summary>アプリケーション</summary>
    public string app;
	/// <summary>バージョン</summary>
    public string ver;
	/// <summary>プラットフォーム</summary>
    public string type;
	/// <summary>フォルダ</summary>
    public string folder;
	/// <summary>ディスクサイズ</summary>
    public string diskSize;
	/// <summary>アセットバンドルデータリスト</summary>
    public FILE_LIST[] files;

    public FILE_LIST_DATA()
    {
        app = string.Empty;
        ver = string.Empty;
        type = string.Empty;
        folder = string.Empty;
        diskSize = string.Empty;
    }
}

/// <summary>
/// アセットバンドル クラス
/// </summary>
public class CMNResources 
{
    /// <summary>再利用アセットバンドルデータ </summary>
    protected static CMNCache m_AssetBundleList = new CMNCache();
    /// <summary>一時保存用アセットバンドルマニフェスト </summary>
    protected static AssetBundleManifest m_AssetBundleManifest;
    /// <summary>アセットバンドルバージョンフォルダ</summary> 
    protected static string m_VersionFolder = string.Empty;


    //==============================================================================================
    //		バージョンフォルダ
    //==============================================================================================
    /// <summary>
    /// 読み込むアセットバンドルバージョンフォルダの設定
    /// </summary>
    /// <param name="verFolder">アセットバンドルバージョンフォルダ</param>
    public static void SetVersionFolder(string verFolder)
    {
        m_VersionFolder = verFolder;
    }
    /// <summary>
    /// 読み込んでいるアセットバンドルバージョンフォルダの取得
    /// </summary>
    /// <returns>アセットバンドルバージョンフォルダ</returns>
    public static string GetVersionFolder()
    {
        return m_VersionFolder;
    }
    /// <summary>
    /// BYNARY/AssetBundleManifest ファイルの読み込みとマニフェストファイルの展開
    /// </summary>
    /// <param name="beh">コルーチン実行用のインスタンス</param>
    /// <returns>なし</returns>
    public static IEnumerator InitializeAssetBundleManifest(MonoBehaviour beh)
    {
        string platformName = GetPlatformName();
        yield return beh.StartCoroutine(yieldAssetBundle(beh, platformName));
        string fullAssetName = platformName + "/" + typeof(AssetBundleManifest).Name;
        yield return beh.StartCoroutine(CMNResources.yieldLoad<AssetBundleManifest>(beh, fullAssetName, manifest =>
        {
            m_AssetBundleManifest = manifest;
        }, false));
    }
    /// <summary>
    /// 指定したアセットバンドル名が依存しているアセットバンドルファイル名一覧の取得
    /// </summary>
    /// <param name="assetBundleName">ターゲットを取得するアセットバンドル名</param>
    /// <returns>依存しているファイルのアセットバンドルファイル一覧</returns>
    public static string[] GetDependencies(string assetBundleName)
    {
        return (m_AssetBundleManifest == null) ? null : m_AssetBundleManifest.GetAllDependencies(assetBundleName);
    }
    /// <summary>
    /// 全アセットバンドルを参照カウントを0で初期化
    /// </summary>
    // <returns>なし</returns>
    public static void ResetAllReferencedCounts()
    {
        foreach(ResourcesData ard in m_AssetBundleList.Hash().Values)
        {
            ard.ResetReferencedCount();
        }
    }

    //==============================================================================================
    //		メモリ上でのアセットバンドル情報の管理
    //==============================================================================================
    /// <summary>
    /// メモリ上で管理しているアセットバンドル情報の追加
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    /// <param name="fileData">アセットバンドル情報</param>
    /// <param name="bundle">アセットバンドルデータ</param>
    public static void Add(string name, FILE_LIST fileData, AssetBundle bundle)
    {
        if(null != m_AssetBundleList.Search(name))
            return;

        ResourcesData resData = new ResourcesData(bundle, fileData);
        m_AssetBundleList.Set(name, resData);
    }
    /// <summary>
    /// メモリ上で管理しているアセットバンドル情報の追加
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    /// <param name="fileData">アセットバンドル情報</param>
    /// <param name="type">ファイル種別</param>
    public static void Add(string name, FILE_LIST fileData, ResourcesData.TYPE type)
    {
        if(null != m_AssetBundleList.Search(name))
            return;

        ResourcesData resData = new ResourcesData(type, fileData);
        m_AssetBundleList.Set(name, resData);
    }
    /// <summary>
    /// メモリ上で管理しているアセットバンドル情報の追加
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    /// <param name="fileData">アセットバンドル情報</param>
    /// <param name="bytes">読み込んだバイナリデータ</param>
    /// <param name="type">ファイル種別</param>
    public static void Add(string name, FILE_LIST fileData, byte[] bytes, ResourcesData.TYPE type = ResourcesData.TYPE.BINARY)
    {
        if(null != m_AssetBundleList.Search(name))
            return;

        string filePath = LantaTec.Constant.AssetBundlePath + fileData.ver.ToString() + "/" + name + ResourceUtil.FormatFileExtension(fileData.type);
        FileAccessor.SaveBytes(filePath, bytes);
        SetNoBackupFlag();

        ResourcesData resData = new ResourcesData(bytes, fileData, type);
        m_AssetBundleList.Set(name, resData);
    }
	
	/// <summary>
	/// 保存してあるデータが最新バージョンかどうかの確認
	/// </summary>
	/// <param name="filename">ファイル名</param>
	/// <param name="version">バージョン</param>
	/// <returns>最新バージョンであればtrue</returns>
	public static bool IsVersionCached( string filename, int version )
	{
		string Path = LantaTec.Constant.AssetBundlePath + version.ToString() + "/";
        return IsFileExists(Path, filename);
	}

    /// <summary>
    /// iOSのみ アセットバンドルデータのバックアップ防止フラグを立てる。
    /// </summary>
    public static void SetNoBackupFlag()
    {
#if UNITY_IOS
        UnityEngine.iOS.Device.SetNoBackupFlag(LantaTec.Constant.AssetBundlePath);
#endif
    }

    /// <summary>
    /// ファイルの保存
    /// </summary>
    /// <param name="path">ディレクトリパス</param>
    /// <param name="filename">ファイル名</param>
    /// <param name="bytes">バイナリデータ</param>
    public static void SaveFile(string path, string fileName, byte[] bytes)
    {
        Directory.CreateDirectory(path);
        File.WriteAllBytes(path + fileName, bytes);
    }
    /// <summary>
    /// ディレクトリパスのファイル有無を調べます。
    /// </summary>
    /// <param name="path">ディレクトリパス</param>
    /// <param name="filename">ファイル名</param>
    /// <returns>true/false</returns>
    public static bool IsFileExists(string path, string filename)
    {
        bool bExists = false;
        try
        {
            bExists = File.Exists(path + filename);
        }
        catch (DirectoryNotFoundException)
        {

            bExists = false;
        }
        catch (FileNotFoundException)
        {

            bExists = false;
        }
        catch (IOException)
        {

            bExists = false;
        }

        return bExists;
    }
    /// <summary>
    /// 使用済みフラグを立てる
    /// </summary>
    /// <param name="name">アセットバンドル管理ファイル名</param>
    /// <param name="enable">フラグ値</param>
    public static void SetDeleteEnable(string name, bool enable)
    {
        ResourcesData resData = m_AssetBundleList.Search(name) as ResourcesData;
        if (resData != null)
        {
            resData.deleteEnable = enable;
        }
    }
    /// <summary>
    /// アセットバンドルデータの削除
    /// </summary>
    /// <param name="name">アセットバンドル管理ファイル名</param>
    public static void Delete(string name)
    {
        ResourcesData resData = m_AssetBundleList.Search(name) as ResourcesData;
        if (resData != null)
        {
            if (resData.bundle != null)
            {
                resData.bundle.Unload(true);
            }

            m_AssetBundleList.Remove(name);
        }
    }
    /// <summary>
    /// 動作プラットフォーム取得
    /// </summary>
    /// <returns>動作プラットフォーム名</returns>
    public static string GetPlatformName()
    {
        string platformName = "Android";
        if (Application.platform == RuntimePlatform.Android)
        {
            platformName = "Android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformName = "iPhone";
        }
        else
        {
            platformName = "Android";
        }
        return platformName;
    }

    /// <summary>
    /// ファイルパスからURLを作成
    /// </summary>
    /// <param name="path">ファイルパス</param>
    /// <param name="filename">ファイル名</param>
    /// <returns>URL</returns>
    public static string SetFilePathNameURL(string path, string filename)
    {
        {
            string file = null;
            string[] splitName = null;

            if(path != null)
            {
                splitName = Regex.Split(path, "/");
            }

            if (path == null || splitName.Length == 0 || splitName[0] == "Android" || splitName[0] == "iPhone" || splitName[0] == "Web" || splitName[0] == string.Empty)
            {
                string Path = "resource/" + m_VersionFolder + "/";
                string platfom = GetPlatformName();
                string resourceUrl = HttpMsgPackRequest.GetResourceUrl(Path + platfom + "/");
                AssetBundleManager.SetURL(resourceUrl);

                file = string.Empty;
                for (int i = 1; splitName != null && i < splitName.Length; i++)
                {
                    if (splitName[i] != string.Empty)
                    {
                        file = file + splitName[i] + "/";
                    }
                }
                file += filename;
            }
            else
            {
                file = path + filename;
            }
            return file;
        }
    }

    /// <summary>
    /// アセットロード時のバンドル名を変更したい時に使用する
    /// </summary>
    /// <param name="splitName">パスが格納された配列</param>
    /// <returns>バンドル名</returns>
    private static string CheckBundle(string[] splitName)
    {
        string bundleName = splitName[0];
        if (bundleName == "Prefabs")
        {
            if (splitName[1] == "Dialog")
            {
                bundleName = "Common";
            }
            else if (splitName[1] == "Effect")
            {
                bundleName = "Battle";
            }
            else
            {
                bundleName = splitName[1];
            }
        }
        else if (bundleName == "Textures")
        {
            switch (splitName[1])
            {
                case "Map":
                    bundleName = splitName[2];
                    break;

                case "Panzer":
                    bundleName = splitName[2];
                    break;

                case "Character":
                    bundleName = splitName[2];
					break;

				case "GachaMovie":
					bundleName = "tx_" + splitName[1];
					break;

				case "Common":
					bundleName = "tx_" + splitName[1];
					break;

                default:
                    bundleName = "tx_" + splitName[2];
                    break;
            }
        }
        else if (bundleName == "Settings")
        {
        }
        else if (bundleName == "Sounds")
        {
            switch (splitName[1])
            {
                case "BGM":
                    bundleName = splitName[1];
                    break;

                case "VOICE":
                    bundleName = splitName[3];
                    break;
            }
        }
        else if (bundleName == "MapData")
        {
            bundleName = splitName[1];
        }
        else if (bundleName == "AI")
        {
            bundleName = splitName[1];
        }
        else if (bundleName == GetPlatformName())
        {
            // プラットフォーム名のパスを指定したとき
            return bundleName;
        }

        return bundleName.ToLower();
    }

    /// <summary>
    /// AssetBundle のロードを行う。
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    /// <param name="tp">オブジェクト</param>
    /// <returns>ロードしたアセットバンドル</returns>
	public static UnityEngine.Object Load(string name, System.Type tp = null)
    {
        if (tp == null)
        {
            tp = typeof(GameObject);
        }

        string[] splitName = Regex.Split(name, "/");
        string bundleName = splitName[0];
        bundleName = CheckBundle(splitName);

        ResourcesData resData = m_AssetBundleList.Search(bundleName) as ResourcesData;
        if (resData != null)
        {
            if (resData.bundle != null)
            {
                UnityEngine.Object objectData = null;
                UnityEngine.Object mainAsset = resData.bundle.mainAsset;
                if ((mainAsset != null) && (mainAsset.name == splitName[splitName.Length - 1]) && (mainAsset.GetType() == tp))
                {
                    objectData = mainAsset;
                }

                if (objectData == null)
                {
                    if (resData.type == ResourcesData.TYPE.MANIFEST)
                    {
                        objectData = resData.bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                        resData.IncreaseReferencedCount();
                    }
                    else
                    {
                        objectData = resData.bundle.LoadAsset(splitName[splitName.Length - 1], tp);
                    }
                }

                if (objectData != null)
                {
                    return objectData;
                }
            }
        }

        return Resources.Load(name, tp);
    }

    /// <summary>
    /// アセットバンドルに依存している他のアセットバンドルのロード処理
    /// </summary>
    /// <param name="beh">コルーチン実行用</param>
    /// <param name="assetBundleName">ターゲットのアセットバンドル名</param>
    /// <returns></returns>
    public static IEnumerator yieldLoadDependencies(MonoBehaviour beh, string assetBundleName)
    {
		string[] dependenies = CMNResources.GetDependencies(assetBundleName);
		if( dependenies == null)
		{
		    yield break;
		}

		{
			CMNDebug.Log(assetBundleName + "'s dependencies: ");
		}

        foreach (string dependency in dependenies)
        {
            string[] splitName = dependency.Split('.');
            if (splitName.Length == 0)
            {
                continue;
            }

            string bundleName = splitName[0];
            splitName = bundleName.Split('/');
            bundleName = splitName[splitName.Length - 1];
            splitName = bundleName.Split('/');
            bundleName = CheckBundle(splitName);

            ResourcesData resData = m_AssetBundleList.Search(bundleName) as ResourcesData;
            if (resData == null)
            {
                continue;
            }

            if (resData.type != ResourcesData.TYPE.BINARY)
            {
                yield return beh.StartCoroutine(yieldLoad<UnityEngine.Object>(beh, bundleName, obj =>
                {
                    resData.IncreaseReferencedCount();
                }, true));
            }
            else
            {
                yield return beh.StartCoroutine(yieldLoadBytes(beh, bundleName, obj =>
                {
                    resData.IncreaseReferencedCount();
                }));
            }
        }
    }

    /// <summary>
    /// AssetBundle ファイル、オブジェクトの非同期ロード
    /// </summary>
    /// <typeparam name="T">オブジェクトクラス</typeparam>
    /// <param name="name">アセットバンドル名</param>
    /// <param name="callback">完了イベントコールバック関数</param>
    /// <param name="dontLoadDependencies">依存ファイルを読み込まないかどうか</param>
    /// <returns></returns>
    public static IEnumerator yieldLoad<T>(MonoBehaviour beh, string name, Action<T> callback, bool dontLoadDependencies = false)
        where T : UnityEngine.Object
    {
        string[] splitName = Regex.Split(name, "/");
        string bundleName = splitName[0];
        Type type = typeof(T);
        bundleName = CheckBundle(splitName);

        ResourcesData resData = m_AssetBundleList.Search(bundleName) as ResourcesData;
        if (resData != null)
        {
            if (resData.type == ResourcesData.TYPE.BINARY)
            {
                CMNDebug.LogWarning("バイナリファイル(.bytes)の読み込みはyieldLoadBytes()を使用してください。\\n" + "ファイル : " + name);
                yield break;
            }

            while (resData.readEnable)
            {
                yield return null;
            }

            // 以前ローカルで読み込んだデータが存在しない。かつ、パスが存在する場合
            if ((resData.bundle == null) && (resData.fileData != null))
            {
                resData.readEnable = true;
                if (resData.type == ResourcesData.TYPE.ASSET)
                {
                    CMNDebug.Log("yieldLoad(ASSET) : " + bundleName);
                    string fileName = CMNResources.SetFilePathNameURL(resData.fileData.path, resData.fileData.name);
                    string url = fileName + ResourceUtil.FormatFileExtension(resData.fileData.type);
                    yield return beh.StartCoroutine(AssetBundleManager.Instance.AssetBundleDownload(url, resData.fileData.ver, _ab =>
                    {
                        resData.bundle = _ab;
                    }));
                }
                else if (resData.type == ResourcesData.TYPE.ASSET_BINARY || resData.type == ResourcesData.TYPE.MANIFEST)
                {

                    CMNDebug.Log("yieldLoad(ASSET_BINARY) : " + bundleName);

                    if (resData.bundleRequest != null)
                    {
                        while (resData.bundleRequest != null && !resData.bundleRequest.isDone)
                        {
                            yield return null;
                        }

                        if (resData.bundleRequest != null)
                        {
                            resData.bundle = resData.bundleRequest.assetBundle;
                        }
                    }

                    if (resData.bundle == null)
                    {

                        string pathBynary = "file://" + LantaTec.Constant.AssetBundlePath + resData.fileData.ver + "/" + resData.fileData.name + ResourceUtil.FormatFileExtension(resData.fileData.type);
                        yield return beh.StartCoroutine(AssetBundleManager.Instance.DownloadBytes(pathBynary, _bytes =>
                        {
                            resData.bytes = _bytes;
                        }));

                        resData.bundleRequest = AssetBundle.LoadFromMemoryAsync(resData.bytes);
                        if (resData.bundleRequest != null)
                        {
                            yield return resData.bundleRequest;
                            resData.bundle = resData.bundleRequest.assetBundle;
                            resData.bytes = null;
                            resData.bundleRequest = null;
                            resData.IncreaseReferencedCount();
                        }
                    }
                }

                resData.readEnable = false;
            }

            if (resData.bundle != null)
            {
                UnityEngine.Object objectData = null;

                if (!dontLoadDependencies)
                {
                    // Resorcesフォルダから直接ロードする時以外は依存を読み込みつつ
                    // メインアセットと同時に読み込む。
                    yield return beh.StartCoroutine(CMNResources.yieldLoadDependencies(beh, resData.bundle.name));

                    // アセットバンドル内のアセット名と引数の名前が同じならば参照
                    {
                        UnityEngine.Object mainAsset = resData.bundle.mainAsset;
                        if ((mainAsset != null) && (mainAsset.name == splitName[splitName.Length - 1]))
                        {
                            objectData = mainAsset;
                        }
                    }
                    if ((objectData == null) || (objectData.GetType() != type))
                    {
                        objectData = resData.bundle.LoadAsset(splitName[splitName.Length - 1], type);
                    }

                    if (objectData == null)
                    {
                        {
                            CMNDebug.Log("リソースファイルが見つかりません。: " + name);
                        }
                    }
                }

                if (callback != null)
                {
                    callback(objectData as T);
                }
                yield break;
            }
        }

        ResourceRequest request = Resources.LoadAsync(name, type);
        UnityEngine.Object resObjectData = request.asset;

        if (resObjectData == null)
        {
            CMNDebug.Log("リソースファイルが見つかりません。: " + name);
        }

        if (callback != null)
        {
            callback(resObjectData as T);
        }
    }

	public static IEnumerator yieldLoad<T1, P1>( MonoBehaviour _beh, string _name, System.Action<T1, P1[] > _callback, params P1[] _params )
	where T1 : UnityEngine.Object
	{
		yield return _beh.StartCoroutine( CMNResources.yieldLoad<T1>( _beh, _name, ( T1 _obj )=>
		{
			if ( _callback != null )
			{
				_callback( _obj, _params );
			}
		}));
	}

    /// <summary>
    /// バイナリファイルの非同期読み込み
    /// ※showProgress は Warning回避のため、削除
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    /// <param name="callback">完了イベントコールバック関数</param>
    /// <returns></returns>
    public static IEnumerator yieldLoadBytes(MonoBehaviour beh, string name, Action<byte[]> callback)
    {
        string[] splitName = Regex.Split(name, "/");
        string bundleName = splitName[0];
        bundleName = CheckBundle(splitName);

        ResourcesData resData = m_AssetBundleList.Search(bundleName) as ResourcesData;
        if (resData != null)
        {
            if (resData.type != ResourcesData.TYPE.BINARY)
            {
                CMNDebug.LogWarning("バイナリファイル以外の読み込みはyieldLoad<T>()を使用してください。\\n" + "ファイル : " + name);
                yield break;
            }

            while (resData.readEnable)
            {
                yield return null;
            }

            if ((resData.bytes == null) && (resData.fileData != null))
            {
                resData.readEnable = true;
                {
                    CMNDebug.Log("yieldLoadBytes(BINARY) : " + bundleName);
                    if (resData.bytes == null)
                    {
                        string pathBynary = "file://" + LantaTec.Constant.AssetBundlePath + resData.fileData.ver + "/" + resData.fileData.name + ResourceUtil.FormatFileExtension(resData.fileData.type);
                        yield return beh.StartCoroutine(AssetBundleManager.Instance.DownloadBytes(pathBynary, _bytes =>
                        {
                            resData.bytes = _bytes;
                        }));
                    }
                }
                resData.readEnable = false;
            }

            if (resData.bytes != null)
            {
                if (callback != null)
                {
                    callback(resData.bytes);
                }
                yield break;
            }
        }

        UnityEngine.Object resObjectData = Resources.Load(name, typeof(TextAsset));
        if (resObjectData != null)
        {
            TextAsset text = resObjectData as TextAsset;
            if (callback != null)
            {
                callback((text != null) ? text.bytes : null);
            }
        }
        else if (resObjectData == null)
        {
            CMNDebug.Log("リソースファイルが見つかりません。: " + name);
        }
    }

    /// <summary>
    /// アセットバンドルから指定された名前とタイプのアセットの一覧を取得
    /// </summary>
    /// <param name="bundle">アセットバンドル</param>
    /// <param name="name">アセットバンドル名</param>
    public static void PrintAssetBundle(AssetBundle bundle, string name)
    {
        CMNDebug.Log("Start Check : " + name);
        if (bundle != null)
        {
            UnityEngine.Object[] all = bundle.LoadAllAssets();
            foreach (UnityEngine.Object main in all)
            {
                if (main != null)
                {
                    CMNDebug.Log(main.name + ":Type=" + main.GetType());
                }
            }
        }
        CMNDebug.Log("End Check : " + name);
    }

    /// <summary>
    /// アセットバンドルファイル ロード処理
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    /// <returns></returns>
    public static IEnumerator yieldAssetBundle(MonoBehaviour beh, string name)
    {
        string[] splitName = Regex.Split(name, "/");
        string bundleName = splitName[0];
        bundleName = CheckBundle(splitName);

        ResourcesData resData = m_AssetBundleList.Search(bundleName) as ResourcesData;
        if (resData != null)
        {
            // アセット読み込み同時読み込みバグ対応
            while (resData.readEnable)
            {
                yield return 1;
            }
            if ((resData.bundle == null) && (resData.fileData != null))
            {
                resData.readEnable = true;
                string fileName = CMNResources.SetFilePathNameURL(resData.fileData.path, resData.fileData.name);
                AssetBundle ab = null;
                yield return beh.StartCoroutine(AssetBundleManager.Instance.AssetBundleDownload(fileName + ResourceUtil.FormatFileExtension(resData.fileData.type), resData.fileData.ver, _ab =>
                   {
                       ab = _ab;
                   }));

                resData.bundle = ab;
                resData.readEnable = false;
            }
        }
    }

    /// <summary>
    /// アセットバンドルの存在チェック
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    /// <returns>チェック結果</returns>
    public static bool CheckAssetBundle(string name)
    {
        string[] splitName = Regex.Split(name, "/");
        string bundleName = splitName[0];
        bundleName = CheckBundle(splitName);

        ResourcesData resData = m_AssetBundleList.Search(bundleName) as ResourcesData;
        if (resData != null)
        {
            if (resData.bundle == null)
            {
                return false;
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// アセットバンドル情報の取得
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    /// <returns>アセットバンドル情報</returns>
    public static ResourcesData GetAssetBundleData(string name)
    {
        return m_AssetBundleList.Search(name) as ResourcesData;
    }
    /// <summary>
    /// アセットの破棄
    /// </summary>
    /// <param name="name">アセットバンドル名</param>
    public static void Unload(string name)
    {
        ResourcesData resData = m_AssetBundleList.Search(name) as ResourcesData;
        if (resData != null)
        {
            if (resData.bundle != null)
            {
                resData.bundle.Unload(false);
                resData.bundle = null;
            }

            if (resData.bytes != null)
            {
                resData.bytes = null;
            }
        }
    }

    /// <summary>
    /// 明示的にアセットバンドルをアンロード
    /// </summary>
    /// <param name="name">アセットバンドル名/パス</param>
    /// <param name="enable">True:UnloadしてCacheから削除 False:Unloadしない(何もしない)</param>
    public static void UnloadPath(string name, bool enable = true)
    {
        string[] splitName = Regex.Split(name, "/");
        string bundleName = splitName[0];
        bundleName = CheckBundle(splitName);

        ResourcesData resData = m_AssetBundleList.Search(bundleName) as ResourcesData;
        if (resData != null)
        {
            if (resData.bundle != null)
            {
                resData.bundle.Unload(false);
                resData.bundle = null;
            }

            if (resData.bytes != null)
            {
                resData.bytes = null;
            }
        }
    }

    /// <summary>
    /// バンドルファイルに変換
    /// </summary>
    /// <param name="name">アセットバンドル名/パス</param>
    /// <returns>アセットバンドル名</returns>
    public static string GetBundleName(string name)
    {
        string[] splitName = Regex.Split(name, "/");
        return CheckBundle(splitName);
    }

    /// <summary>
    /// 全てのアセットバンドルをアンロード
    /// </summary>
    /// <param name="enable">True:Unload False:Unloadしない</param>
    public static void UnloadAll(bool enable)
    {
        foreach (ResourcesData resData in m_AssetBundleList.Hash().Values)
        {
            if (resData.bundle != null)
            {
                resData.bundle.Unload(false);
                resData.bundle = null;
            }

            if (resData.bytes != null)
            {
                resData.bytes = null;
            }
            resData.ResetReferencedCount();
        }

        m_AssetBundleList.Clear();
    }

    /// <summary>
    /// 指定した名前配下のアセットバンドルを除いて全てアンロード
    /// </summary>
    /// <param name="enable">Key List 削除しないものList</param>
    /// <param name="nameList">削除しない名前配列</param>
    public static void UnloadAllAppoint(bool enable, string[] nameList)
    {
        foreach (DictionaryEntry resInfo in m_AssetBundleList.Hash())
        {
            ResourcesData resData = (ResourcesData)resInfo.Value;
            if (resData.bundle != null)
            {
                if (resData.deleteEnable)
                {
                    if (CheckNames(nameList, (string)resInfo.Key) == false)
                    {
                        // カウンタが 1以上のものはスルー
                        if (resData.IsReferenced == true)
                        {
                            continue;
                        }

                        CMNDebug.Log("asset Unload : " + (string)resInfo.Key);

                        resData.bundle.Unload(false);
                        resData.bundle = null;
                        resData.bytes = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 指定された名前のリストに完全一致するパスがあるかチェック
    /// </summary>
    /// <param name="nameList">リストの全ファイルパス</param>
    /// <param name="targetName">対象の名前</param>
    /// <returns></returns>
    private static bool CheckNames(string[] nameList, string targetName)
    {
        foreach (string checkName in nameList)
        {
            if (targetName == checkName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 使用されていないファイルを検索
    /// </summary>
    /// <param name="fileList">ファィル一覧</param>
    public static void CheckUnUsedFile(FILE_LIST[] fileList)
    {
        string saveVersionForlder = PlayerPrefs.GetString("VersionForlder");
        string newVersionForlder  = GetVersionFolder();
        CMNDebug.Log("Check UnUsedFile save_version/new_version " + saveVersionForlder + "/" + newVersionForlder);
        if (saveVersionForlder != newVersionForlder)
        {
            PlayerPrefs.SetString("VersionForlder", newVersionForlder);
            DeleteUnUsedFile(fileList);
        }
    }
    /// <summary>
    /// 使用されていないファイルをアセットバンドルフォルダ配下から削除
    /// </summary>
    /// <param name="fileList">ファィル一覧</param>
    public static void DeleteUnUsedFile(FILE_LIST[] fileList)
    {
        string path = LantaTec.Constant.AssetBundlePath;

        DirectoryInfo targetDirectory = null;
        try
        {
            targetDirectory = new DirectoryInfo(path);
        }
        catch (DirectoryNotFoundException)
        {
            // ignore exception...
        }
        catch (IOException)
        {
            // ignore exception...
        }
        catch (NullReferenceException)
        {
            return;
        }

        if (targetDirectory != null)
        {
            DeleteUnUsedFile(targetDirectory, fileList);
        }
    }
    /// <summary>
    /// 指定されたディレクトリ配下を調べて使用されていないファイルを削除
    /// </summary>
    /// <param name="dir">DirectoryInfo</param>
    /// <param name="fileList">ファィル一覧</param>
    private static void DeleteUnUsedFile(DirectoryInfo dir, FILE_LIST[] fileList)
    {
        // ディレクトリ配下のファイル
        FileSystemInfo[] fsinfos = null;

        try
        {
            fsinfos = dir.GetFileSystemInfos("*.unity3d");
        }
        catch (DirectoryNotFoundException)
        {
            // ignore exception...
        }
        catch (IOException)
        {
            // ignore exception...
        }
        catch (NullReferenceException)
        {
            // ignore exception...
        }

        if (fsinfos != null)
        {

            foreach (FileSystemInfo fileInfoData in fsinfos)
            {
                if (SearchFileData(fileInfoData, fileList) == false)
                {
                    CMNDebug.Log("old File = " + fileInfoData.Name);
                    try
                    {
                        // ここで削除
                        fileInfoData.Delete();
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // ignore exception...
                    }
                    catch (IOException)
                    {
                        // ignore exception...
                    }
                    catch (NullReferenceException)
                    {
                        // ignore exception...
                    }
                }
            }
        }

        // ディレクトリ配下のディレクトリ
        DirectoryInfo[] dirs = null;

        try
        {
            dirs = dir.GetDirectories();
        }
        catch (DirectoryNotFoundException)
        {
            // ignore exception...
        }
        catch (IOException)
        {
            // ignore exception...
        }
        catch (NullReferenceException)
        {
            // ignore exception...
        }

        if (dirs != null)
        {
            // ディレクトリ配下のフォルダを使用して、自メソッドを呼び出して再帰処理
            foreach (DirectoryInfo childDir in dirs)
            {
                DeleteUnUsedFile(childDir, fileList);
            }
        }
    }
    /// <summary>
    /// ディレクトリ等を調べて存在するかどうか
    /// </summary>
    /// <param name="fileInfoData">FileSystemInfo</param>
    /// <param name="fileList">ファィル一覧</param>
    /// <returns>存在チェック結果</returns>
    private static bool SearchFileData(FileSystemInfo fileInfoData, FILE_LIST[] fileList)
    {
        foreach (FILE_LIST fileData in fileList)
        {
            // "\"の文字列と、/ の文字列が混在しているため '\' から '/' に変換する。
            string fullpath = fileInfoData.FullName.Replace(@"\", "/");
            // 2重になる時があるので念のため置換する 
            fullpath = fullpath.Replace("//", "/");
            string[] splitFullPath = Regex.Split(fullpath, "/");
            if (splitFullPath.Length > 1)
            {
                string version = splitFullPath[splitFullPath.Length - 2];
                string name = splitFullPath[splitFullPath.Length - 1];
                if (version == fileData.ver.ToString())
                {
                    if (name == (fileData.name + ResourceUtil.FormatFileExtension(fileData.type)))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 読み込みフラグのリセット
    /// </summary>
    public static void ResetLoading()
    {
        Hashtable _hash = m_AssetBundleList.Hash();
        if (_hash != null)
        {
            foreach (ResourcesData item in _hash.Values)
            {
                if (item != null)
                {
                    item.readEnable = false;
                }
            }
        }
    }

    /// <summary>
    /// アセットバンドルの作成が終わるまで待つ
    /// </summary>
    /// <returns></returns>
    public static IEnumerator yieldWaitAssetBundleCreate()
    {
        Hashtable _hash = m_AssetBundleList.Hash();
        if (_hash != null)
        {
            foreach (ResourcesData item in _hash.Values)
            {
                if (item != null && item.bundleRequest != null)
                {
                    while (item != null && item.bundleRequest != null && !item.bundleRequest.isDone)
                    {
                        CMNDebug.Log("yieldWaitAssetBundleCreate");
                        yield return null;
                    }

                    if (item == null || item.bundleRequest == null)
                    {
                        yield return null;
                    }


                    yield return null;

                    if (item.bundleRequest != null)
                    {
                        item.bundle = item.bundleRequest.assetBundle;
                    }

                    item.bytes = null;
                    item.bundleRequest = null;
                }
            }
        }
    }

    /// <summary>
    /// リソースデータ保持クラス
    /// </summary>
    public class ResourcesData
    {
        public ResourcesData(AssetBundle bdl, FILE_LIST fd)
        {
            this.bundle = bdl;
            this.bytes = null;
            this.fileData = fd;
            this.readEnable = false;
            this.deleteEnable = true;
            this.type = TYPE.ASSET;
            this.bundleRequest = null;
        }
        public ResourcesData(byte[] bt, FILE_LIST fd, TYPE tp)
        {
            this.bundle = null;
            this.bytes = bt;
            this.fileData = fd;
            this.readEnable = false;
            this.deleteEnable = (tp == TYPE.MANIFEST) ? (false) : (true);
            this.type = tp;
            this.bundleRequest = null;
        }
        public ResourcesData(byte[] bt, FILE_LIST fd)
        {
            this.bundle = null;
            this.bytes = bt;
            this.fileData = fd;
            this.readEnable = false;
            this.deleteEnable = true;
            this.type = TYPE.BINARY;
            this.bundleRequest = null;
        }

        public ResourcesData(TYPE tp, FILE_LIST fd)
        {
            this.bundle = null;
            this.bytes = null;
            this.fileData = fd;
            this.readEnable = false;
            this.deleteEnable = (tp == TYPE.MANIFEST) ? (false) : (true);
            this.type = tp;
            bundleRequest = null;
        }

        /// <summary>
        /// アセットバンドルのデータ
        /// </summary>
        public AssetBundle bundle = null;

        /// <summary>
        /// アセットバンドルのバイナリデータ
        /// </summary>
        public byte[] bytes = null;

        /// <summary>
        /// アセットバンドル情報
        /// </summary>
        public FILE_LIST fileData = null;

        /// <summary>
        /// アセットロードで同時に同じアセットファイルを読み込む問題
        /// </summary>
        public bool readEnable = false;

        /// <summary>
        /// シーン遷移時、使用未使用判断用
        /// </summary>
        public bool deleteEnable = false;

        /// <summary>
        /// アセットバンドルデータかバイナリデータかの種別
        /// </summary>
        public TYPE type = TYPE.ASSET;

        /// <summary>
        /// アオットバンドル使用カウンタ
        /// </summary>
        public int referencedCount;

        /// <summary>
        /// アオットバンドル読み込みリクエスト
        /// </summary>
        public AssetBundleCreateRequest bundleRequest;

        /// <summary>
        /// ファイルの種類
        /// </summary>
        public enum TYPE
        {
            /// <summary>
            /// アセットバンドル
            /// </summary>
            ASSET = 0,
            /// <summary>
            /// バイナリデータ
            /// </summary>
            BINARY = 1,
            /// <summary>
            /// アセットバンドルマニフェスト用バイナリデータ
            /// </summary>
            ASSET_BINARY = 2,
            /// <summary>
            /// アセットバンドルマニフェスト
            /// </summary>
            MANIFEST = 3,
        }

        public bool IsReferenced { get { return referencedCount > 0; } }

        public void IncreaseReferencedCount()
        {
            ++this.referencedCount;
        }
        public void DecreaseReferencedCount()
        {
            if (this.referencedCount == 0)
            {
                return;
            }

            --this.referencedCount;
        }
        public void ResetReferencedCount()
        {
            this.referencedCount = 0;
        }
    }
}
