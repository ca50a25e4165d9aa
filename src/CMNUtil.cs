/*
 * Static helpers for a Unity scene: prefab instantiation that names and parents the new object,
 * name searches through transform trees, deep copying and server-clock tracking. It also covers
 * date and duration text, file and directory handling, and texture or sprite swaps on UI
 * components. The clock helpers share m_ServerTime and m_LocalTime, so SetServerTime must run
 * before GetServerTime or the time-relative formatters give meaningful values. Date formatters add
 * a second count to UnixEpoch, while duration formatters divide it by the SEC_ constants.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

using System.Security.Cryptography;

using System.Reflection;

using System.Collections.Generic;

using DrariLia;

public class CMNUtil : UnityEngine.Object
{
	public static CultureInfo m_ci = new CultureInfo("ja-JP");
	/// <summary>
	/// The epoch is set at 09:00 UTC, so a count of 0 seconds formats as 09:00 on 1970-01-01 in
	/// every StrDate formatter.
	/// </summary>
	public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Seconds per day, hour and minute; SEC_60SEC also serves as the plain number 60 when wrapping
	/// minutes.
	/// </summary>
	public static int SEC_24HOUR = 86400;
	public static int SEC_60MIN = 3600;
	public static int SEC_60SEC = 60;

	/// <summary>
	/// Time.time captured at the last SetServerTime call; GetServerTime adds the game seconds
	/// elapsed since then to m_ServerTime, truncated to whole seconds.
	/// </summary>
	private static float m_LocalTime = 0f;
	private static int m_ServerTime = 0;

	//-----------------------------------------------
	#region OBJ

	// オブジェクトを複製
	public static GameObject InstantiatePrefub(UnityEngine.Object usePrefab, string instanceName){
		GameObject ins = null;
		// A null prefab returns null without logging; the GameObject cast throws if the prefab
		// does not instantiate to a GameObject.
		if( usePrefab != null ){
			ins = ( GameObject )Instantiate( usePrefab );
			if( ins != null ){
				ins.name = instanceName;
			}
		}
		return ins;
	}
	
	// オブジェクトを複製
	public static GameObject InstantiatePrefub(UnityEngine.Object usePrefab, string instanceName, Transform parent){
		GameObject ins = InstantiatePrefub(usePrefab, instanceName);
		if( ins != null ){
			// Setting transform.parent keeps the object's world position, so attaching it does not
			// shift where it was created.
			ins.transform.parent = parent;
		}
		return ins;
	}
	
	// オブジェクトを複製
	public static GameObject InstantiatePrefub(UnityEngine.Object usePrefab, string instanceName, Vector3 worldPosition, Quaternion rotation){
		GameObject ins = null;
		if( usePrefab != null ){
			ins = ( GameObject )Instantiate( usePrefab , worldPosition , rotation );
			if( ins != null ){
				ins.name = instanceName;
			}
		}
		return ins;
	}
	
	// オブジェクトを複製
	public static GameObject InstantiatePrefub(UnityEngine.Object usePrefab, string instanceName, Transform parent, Vector3 worldPosition, Quaternion rotation){
		GameObject ins = InstantiatePrefub(usePrefab, instanceName, worldPosition, rotation);
		if( ins != null ){
			ins.transform.parent = parent;
		}
		return ins;
	}







	
	// オブジェクトを複製
	public static GameObject InstantiatePrefub(string usePrefabPath, string instanceName){
		GameObject ins = null;
		// Loads through CMNResources.Load; a null result logs the path and name, and an object
		// that is not a GameObject makes the as-cast yield null and logs an instantiate error.
		UnityEngine.Object obj = CMNResources.Load( usePrefabPath, null );
		if( obj != null ){
			ins = Instantiate( obj ) as GameObject;
			if( ins != null ){
				ins.name = instanceName;
			}else{
				CMNDebug.LogError(string.Format("error Instantiate: {0:S}", instanceName ));
			}
		}else{
			CMNDebug.LogError(string.Format("missing resource: {0:S} name={1:S}", usePrefabPath, instanceName ));
		}
		return ins;
	}
	
	// オブジェクトを複製
	public static GameObject InstantiatePrefub(string usePrefabPath, string instanceName, Transform parent){
		GameObject ins = InstantiatePrefub(usePrefabPath, instanceName);
		if( ins != null ){
			ins.transform.parent = parent;
		}
		return ins;
	}
	
	// オブジェクトを複製
	public static GameObject InstantiatePrefub(string usePrefabPath, string instanceName, Vector3 worldPosition, Quaternion rotation){
		GameObject ins = null;
		// Unlike the two-argument path overload, a failed load here returns null without logging.
		UnityEngine.Object obj = CMNResources.Load( usePrefabPath, null );
		if( obj != null ){
			ins = ( GameObject )Instantiate( obj, worldPosition, rotation );
			if( ins != null ){
				ins.name = instanceName;
			}
		}
		return ins;
	}
	
	// オブジェクトを複製
	public static GameObject InstantiatePrefub(string usePrefabPath, string instanceName, Transform parent, Vector3 worldPosition, Quaternion rotation){
		GameObject ins = InstantiatePrefub(usePrefabPath, instanceName, worldPosition, rotation);
		if( ins != null ){
			ins.transform.parent = parent;
		}
		return ins;
	}






	#endregion

	// グループから探す
	public static GameObject SearchGroup( string groupName, Transform trans, ref int count, int checkNum = 0 )
	{
		// Depth-first, node before children; count is shared by reference across the whole walk,
		// so checkNum picks the zero-based match. Example: with checkNum 1 the first match raises
		// count from 0 to 1 and the second match is returned.
		if( trans.name.Equals(groupName) ){
			if( count >= checkNum ){
				return trans.gameObject;
			}else{
				count++;
			}
		}
	
		foreach( Transform child in trans )
		{
			GameObject obj = SearchGroup( groupName, child, ref count, checkNum );
			
			if( obj != null ){
				return obj;
			}
		}

		return null;
	}

	// グループから探す
	public static GameObject SearchGroupChild( string groupName, Transform trans = null, int checkNum = 0 )
	{
		int count = 0;
		
		// Without a root the lookup is GameObject.Find and checkNum is ignored; with a root, the
		// root itself is never matched, only its descendants.
		if( trans == null ){
			return GameObject.Find(groupName);
		}else {
			foreach( Transform child in trans )
			{
				GameObject obj = SearchGroup( groupName, child, ref count, checkNum );

				if( obj != null ){
					return obj;
				}
			}
		}
		
		return null;
	}
	
	/**
	 * クラスのコピーを返します
	 * @param moto コピー元のクラスオブジェクト
	 * @return   　新しいオブジェクト
	 */
	public static T Copy<T>( T moto ){
		// Deep copy by serialising to memory and reading it back, so T and everything it
		// references must be serializable or Serialize throws.
		if( moto == null ){
			return default(T);
		}
		MemoryStream ms=new MemoryStream();
		BinaryFormatter serializer=new BinaryFormatter();
		serializer.Serialize(ms,moto);
		ms.Position=0;
		T clone=(T)serializer.Deserialize(ms);
		ms.Close();
		return clone;
	}

	// サーバータイム セット
	public static void SetServerTime( int tm ){ m_ServerTime = tm; m_LocalTime=Time.time; }

	// サーバータイム 取得
	public static int GetServerTime() { return m_ServerTime + (int)( Time.time - m_LocalTime );}


	#region フォーマット
	//アクセス可能文字数拡張
	public static string StrFormat( string fmt, params string[] args ){
		string outStr = fmt;
		for(int i=0; i<args.Length; i++ ){
			// Each args[i] replaces every @MCR=n@ tag with n = i + 1, ignoring case; the closing @
			// keeps @MCR=1@ from matching inside @MCR=10@. Example: "@MCR=1@ vs @mcr=2@" with A
			// and B gives "A vs B". Tags without a matching argument stay in the text.
			Regex regexTag = new Regex("@MCR=" + (i+1) + "@", RegexOptions.IgnoreCase);
			outStr = regexTag.Replace(outStr, args[i]);
		}
		return outStr;
	}
	//アクセス可能文字数拡張 番号指定
	public static string StrFormatSpecifyStartNum( string fmt, int startNum, params string[] args ){
		string outStr = fmt;
		for(int i=0; i<args.Length; i++ ){
			// Same as StrFormat but numbering begins at startNum: startNum 3 maps args[0] to
			// @MCR=3@ and args[1] to @MCR=4@.
			Regex regexTag = new Regex("@MCR=" + (startNum + i) + "@", RegexOptions.IgnoreCase);
			outStr = regexTag.Replace(outStr, args[i]);
		}
		return outStr;
	}

    // 日付文字列
    public static string StrDateYMD(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "yyyy/MM/dd");
    }
    public static string StrDateYMD_Local(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "yyyy年MM月dd日");
    }
    public static string StrDateMD(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "MM/dd");
    }
    public static string StrDateMD_Local(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "MM月dd日");
    }
    public static string StrDateM(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "MM");
    }
    public static string StrDateD(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "dd");
    }


    public static string StrDateYMDTimeHMS(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "yyyy/MM/dd HH:mm:ss");
    }
    public static string StrDateMDTimeHMS(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "MM/dd HH:mm:ss");
    }
    public static string StrDateYMDTimeHM(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "yyyy/MM/dd HH:mm");
    }
    public static string StrDateMDTimeHM(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "MM/dd HH:mm");
    }
    public static string StrDateMDTimeHM_Local(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "MM月dd日HH時mm分");
    }
	

    public static string StrDateTimeHMS(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "HH:mm:ss");
    }
    public static string StrDateTimeHM(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "HH:mm");
    }
    public static string StrDateTimeHM_Local(int second) {
        System.DateTime lastDate = UnixEpoch.AddSeconds(second);
		return lastDate.ToString( "HH時mm分");
    }

    public static string StrDateTimeMS(int second) {
		// Minutes are not wrapped into hours: 3725 seconds gives "62:05".
		int m = second / SEC_60SEC;
		int s = second % SEC_60SEC;
		return m.ToString("00") + ":" + s.ToString("00");
    }

    // 本日なら時刻日付は月日
    public static string StrDateTimeHMorMD(int second) {
	    // Compares calendar dates as formatted text; if the given second falls on the same day as
	    // the current server time, only "HH:mm" is shown, otherwise "MM/dd".
	    string lastDateYMD  = StrDateYMD(GetServerTime());
	    string checkDateYMD = StrDateYMD(second);
		
		if( lastDateYMD == checkDateYMD ){
			return StrDateTimeHM(second);
		}else{
			return StrDateMD(second);
		}
    }

    // 本日なら時刻日付は月日
    public static string StrDateTimeHMorHMD(int second) {
	    // Same-day test as StrDateTimeHMorMD, but other days show the full "yyyy/MM/dd".
	    string lastDateYMD  = StrDateYMD(GetServerTime());
	    string checkDateYMD = StrDateYMD(second);
		
		if( lastDateYMD == checkDateYMD ){
			return StrDateTimeHM(second);
		}else{
			return StrDateYMD(second);
		}
    }

    public static string StrTimeCountHMS(int second) {
		// Hours are not wrapped into days: 90000 seconds gives "25:00:00".
		CMN_TIME cmnTime = GetCmnTime(second);
        return cmnTime.hour.ToString("00") + ":" + cmnTime.min.ToString("00") + ":" + cmnTime.second.ToString("00");
    }

    public static string StrTimeCountHM(int second) {
		CMN_TIME cmnTime = GetCmnTime(second);
        return cmnTime.hour.ToString("00") + ":" + cmnTime.min.ToString("00");
    }

    public static string StrDay(int second) {
        return (second / SEC_24HOUR).ToString();
    }

    public static string StrHour(int second) {
        return (second / SEC_60MIN).ToString();
    }

    public static string StrMinute(int second) {
        return (second / SEC_60SEC).ToString();
    }

    public static string StrAboutTime(int second) {
        // Reports only the largest whole unit and truncates the rest: 90 gives "1分", 7200 gives
        // "2小時" and 172800 gives "2日".
        if (second < SEC_60SEC) {
            return second.ToString() + "秒";
        } else if (second < SEC_60MIN) {
            return (second / SEC_60SEC).ToString() + "分";
        } else if (second < SEC_24HOUR) {
            return (second / SEC_60MIN).ToString() + "小時";
        } else {
            return (second / SEC_24HOUR).ToString() + "日";
        }
    }
	#endregion

	// 秒数から
	
	public static int GetDay(float second) { return (int)(second / SEC_24HOUR); }
	
	/// <summary>
	/// Truncates toward zero: 7199.9 seconds is hour 1.
	/// </summary>
	public static int GetHour(float second) { return (int)(second / SEC_60MIN); }

	public static int GetMinute(float second) { return (int)(second / SEC_60SEC); }

	public struct CMN_TIME {
		public int hour;
		public int min;
		public int second;
	}

	/// <summary>
	/// Example: 3725 seconds gives hour 1, min 62 % 60 = 2 and second 5.
	/// </summary>
	public static CMN_TIME GetCmnTime(float second) {
		CMN_TIME cmnTime;
		cmnTime.hour = GetHour(second);
		cmnTime.min = GetMinute(second) % SEC_60SEC;
		cmnTime.second = (int)(second % SEC_60SEC);
		return cmnTime;
	}

	/// <summary>
	/// 現在時刻のUnix時刻を返す
	/// </summary>
	public static long getNowUnixTime() {
		DateTime nowTime = DateTime.Now;
		// Subtracting the 00:00 UTC epoch from the UTC now gives true Unix time.
		nowTime = nowTime.ToUniversalTime(); // nowDateTimeを世界標準時（グリニッジ標準時）に変換
		return (long)nowTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	/// <summary>
	/// デレクトリーを完全に削除する
	/// </summary>
	/// <param name='dir'>Dir.</param>
	public static void DeleteDirectory(string dir)
	{
		try {
			// Read-only attributes are cleared first so the recursive Delete is not blocked by
			// them; every exception is swallowed, so the caller is never told of a failed or
			// missing directory.
			DirectoryInfo dirInfo = new DirectoryInfo(dir);
			if (dirInfo != null) {
				RemoveReadonlyAttribute(dirInfo);
				dirInfo.Delete(true);
			}
		} catch(Exception ) {
		}
	}

	public static void RemoveReadonlyAttribute(DirectoryInfo dirInfo)
	{
		try {
			//基のフォルダの属性を削除
			if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
				// Assigning Normal replaces all attributes, not only ReadOnly, so flags such as
				// Hidden are dropped from that entry too.
				dirInfo.Attributes = FileAttributes.Normal;
			}
			//フォルダ内のすべてのファイルの属性を削除
			foreach( FileInfo fileInfo in dirInfo.GetFiles() ){
				if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
					fileInfo.Attributes = FileAttributes.Normal;
				}
			}
			//サブフォルダの属性削除を行う再帰メソッドを呼ぶ
			foreach( DirectoryInfo di in dirInfo.GetDirectories() ){
				// Each subfolder recursion has its own try, so a failure inside one subfolder does
				// not stop its siblings.
				RemoveReadonlyAttribute(di);
			}
		} catch(Exception) {
			//基のフォルダが存在しなければ例外発生
		}
		
	}

	/// <summary>
	/// 名称指定探し
	/// </summary>
	public static Camera FindCamera(string name) {
		// Camera.allCameras holds only enabled cameras; the first one on an active object with
		// exactly this name wins, otherwise null.
		foreach( Camera cmr in Camera.allCameras ) {
			if( cmr.gameObject.activeInHierarchy && cmr.name == name ) {
				return cmr;
			}
		}
		return null;
	}
	
	// R(ReadOnly)読込み形式
	private static byte[] ReadFilePng(string path) {
		FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
		BinaryReader reader = new BinaryReader(stream);
		// Reads the whole file at once; closing the reader also closes the underlying stream.
		byte[] data = reader.ReadBytes((int)reader.BaseStream.Length);
		reader.Close();
		
		return data;
	}

	public static Texture2D ReadTexture(string path){
		byte[] bytes;
		try {
			// Only invalid-path, missing-file and missing-directory errors return null; others,
			// such as access denial, propagate to the caller.
			bytes = ReadFilePng(path);
		} catch (ArgumentException) {
			return null;
		} catch (FileNotFoundException) {
			return null;
		} catch (DirectoryNotFoundException) {
			return null;
		}
		
		// The 8 by 8 size is only a starting size; LoadImage resizes the texture to the decoded
		// image.
		Texture2D texture = new Texture2D(8, 8);
		texture.LoadImage(bytes);
		return texture;
	}

	/// <summary>
	/// 自分自信をActiveにセットする処理
	/// </summary>
	public static void SafeActive(GameObject gmo, bool flag)
	{
		if (gmo != null) {
			gmo.SetActive(flag);
		}
	}


	//-----------------------------------------------------------
	/**
	 * 指定したゲームオブジェクトが持つすべてのMonoBehaviorから、呼び出し可能なパブリック関数名を列挙して返す。
	 * @param target 検査対象のゲームオブジェクト
	 */
	public static List<string> GetMethodList(GameObject target)
	{
		var behaviors = target.GetComponents<MonoBehaviour>();
		var list = new List<string>();
		
		// Components whose script is missing come back null and are skipped.
		for (int i = 0, count = behaviors.Length; i < count; ++i)
		{
			MonoBehaviour behavior = behaviors[i];
			if (behavior == null) continue;
			
			// Collects public instance methods, inherited ones included, that return void, minus
			// Unity's invoke, coroutine-stop and messaging methods and property setters. Overloads
			// and repeated component types add the same name more than once.
			foreach (var info in behavior.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				if (info.ReturnType != typeof(void)) continue;
				
				string name = info.Name;
				if (name == "Invoke") continue;
				if (name == "InvokeRepeating") continue;
				if (name == "CancelInvoke") continue;
				if (name == "StopCoroutine") continue;
				if (name == "StopAllCoroutines") continue;
				if (name == "BroadcastMessage") continue;
				if (name.StartsWith("SendMessage")) continue;
				if (name.StartsWith("set_")) continue;
				
				list.Add(info.Name);
			}
		}
		return list;
	}


	/// <summary>
	/// UITextureのテクスチャを置き換える
	/// </summary>
	public static void SetTexture(UITexture uiTexture, Texture tex) {
		if( uiTexture != null ) {
			uiTexture.mainTexture = tex;
		}
	}
	
	/// <summary>
	/// ゲームオブジェクトのUITextureのテクスチャを置き換える
	/// </summary>
	public static void SetTexture(GameObject gmo, Texture tex) {
		if( gmo != null ) {
			// A missing UITexture component yields null, which the UITexture overload ignores.
			SetTexture(gmo.GetComponent<UITexture>(), tex);
		}
	}
	
	/// <summary>
	/// マテリアルのテクスチャを置き換える
	/// </summary>
	public static void SetTexture(Material mat, Texture tex) {
		if( mat != null ) {
			mat.mainTexture = tex;
		}
	}
	
	/// <summary>
	/// UITextureのテクスチャを置き換える
	/// </summary>
	public static void ChangeTexture(UITexture uiTexture, string path) {
		// Does nothing when no SceneBase instance exists; the load and swap happen in
		// SceneBase.ChangeTexture.
		SceneBase scene = SceneBase.Instance;
		if( scene != null ) {
			scene.ChangeTexture( uiTexture, path );
		}
	}
	
	/// <summary>
	/// ゲームオブジェクトのUITextureのテクスチャを置き換える
	/// ResourceからもGetするので処理が重い
	/// </summary>
	public static void ChangeTexture(GameObject gmo, string path) {
		if( gmo != null ) {
			ChangeTexture(gmo.GetComponent<UITexture>(), path);
		}
	}
	
	/// <summary>
	/// マテリアルのテクスチャを置き換える
	/// </summary>
	public static void ChangeTexture(Material mat, string path) {
		SceneBase scene = SceneBase.Instance;
		if( scene != null ) {
			scene.ChangeTexture( mat, path );
		}
	}

	/// <summary>
	/// UISpriteの表示を置き換える
	/// </summary>
	public static void ChangeSprite(UISprite uiSprite, string sprite_name) {
		if( uiSprite != null ) {
			// A null or empty name hides the whole object rather than clearing the sprite; any
			// other name shows it again.
			if( string.IsNullOrEmpty(sprite_name) ) {
				uiSprite.gameObject.SetActive(false);
			} else {
				uiSprite.gameObject.SetActive(true);
				uiSprite.spriteName = sprite_name;
			}
		}
	}

	/// <summary>
	/// ゲームオブジェクトのUISpriteの表示を置き換える
	/// </summary>
	public static void ChangeSprite(GameObject gmo, string sprite_name) {
		if( gmo != null ) {
			ChangeSprite(gmo.GetComponent<UISprite>(), sprite_name);
		}
	}

	/// <summary>
	/// UISpriteの表示を切り替える
	/// </summary>
	public static void SwitchSprite(UISprite sprite, bool visible) {
		if( sprite != null ) {
			// Toggles only the UISprite component, leaving the object and its children active,
			// unlike ChangeSprite.
			sprite.enabled = visible;
		}
	}
	
	/// <summary>
	/// ゲームオブジェクトのUISpriteの表示を切り替える
	/// </summary>
	public static void SwitchSprite(GameObject gmo, bool visible) {
		if( gmo != null ) {
			SwitchSprite(gmo.GetComponent<UISprite>(), visible);
		}
	}

}
