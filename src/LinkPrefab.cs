/*
 * Placeholder component that, on Awake or on demand, instantiates a prefab in its own place, moves
 * its other components onto the copy and then removes itself. The prefab comes from the inspector
 * reference or is loaded by path through CMNResources. The new object takes the placeholder's
 * parent, position, rotation and combined scale, and an optional message carrying the copy and its
 * serial number is sent to a target.
 */
using UnityEngine;
using System.Reflection;
using System.Text.RegularExpressions;




public class LinkPrefab : MonoBehaviour {

	/// <summary>
	/// Argument of the message sent after linking: the new object and its serial number.
	/// </summary>
	public struct SendParam
	{
		public GameObject gmo;
		public int number;
	}

    [DisplayName("プレハブ")]
    public GameObject prefab;

    [DisplayName("プレハブ名")]
    [DragAndDrop(DragAndDropAttribute.GetType.FilePath, "Assets/Application/Resources/", ".prefab")]
    public string prefabName = string.Empty;

	[DisplayName("生成後にメッセージを送るターゲット")]
    public GameObject target;

    [DisplayName("Method")]
    public string functionName;

	[DisplayName("起動時にリンクするか")]
	public bool m_LinkAwake = true;

	[DisplayName("リンク後に自身を削除する")]
    public bool m_DestroySelfEnable = true;

    [DisplayName("連番")]
    public int number = -1;

    [DisplayName("コンポーネントの移動")]
    [SerializeField]
    private bool moveComponents = true;

    /// <summary>
    /// Becomes true once Create has finished.
    /// </summary>
    private bool m_Loaded;

    public bool loaded {
        get { return m_Loaded; }
    }

    // Use this for initialization
    void Awake () {
        // When linking is deferred, the placeholder announces itself upwards so that an ancestor's
        // AwakeLinkPrefab handler can call Create later.
        if (m_LinkAwake) {
            Create();
        } else {
            gameObject.SendMessageUpwards( "AwakeLinkPrefab", this, SendMessageOptions.DontRequireReceiver );
        }
    }

    public GameObject Create()
    {
        if (null == prefab ) {
            if( string.IsNullOrEmpty( prefabName ) ) {
                return null;
            }

            // The loaded prefab is kept in the field, so later calls skip the load.
            prefab = CMNResources.Load(prefabName, null) as GameObject;
        }
        // A repeated call returns the prefab asset, not another instance.
        if (m_Loaded) {
            return prefab;
        }

        GameObject gmoLink = null;
        int index = 0;
        
        GameObject prefabWK = prefab;
        gmoLink = (GameObject)UnityEngine.Object.Instantiate( prefabWK );

        // 移動要素は、座標系がずれるので並行移動のみにしたほうが良い

        bool bImplanted = true;

        string numberName = string.Empty;
        if (number >= 0) {
            // A serial number adds a two-digit prefix: number 3 and prefab "Button" give
            // "03_Button". A negative number adds none.
            numberName = string.Format("{0:D2}_", number);
        }
        gmoLink.name = numberName + prefabWK.name;
        gmoLink.SetLayer(this.gameObject.layer);
        if (bImplanted)
        {
            Vector3 vecScaleWK = gmoLink.transform.localScale;
            // The copy becomes a sibling of the placeholder. Scale multiplies per axis, so a
            // placeholder at (2,2,1) and a prefab at (0.5,0.5,1) give (1,1,1).
            gmoLink.transform.parent = this.transform.parent;
            gmoLink.transform.position = this.transform.position;
            gmoLink.transform.localScale = Vector3.Scale(this.transform.localScale, vecScaleWK);
            gmoLink.transform.rotation = this.transform.rotation;
        }
        else
        {
            // 自分の子としてくっつける。
            Vector3 vecPos = Vector3.zero;
            Vector3 vecScale = gmoLink.transform.localScale;
            gmoLink.transform.parent = this.transform;
            gmoLink.transform.localPosition = vecPos;
            gmoLink.transform.localScale = vecScale;
        }
        
        if (moveComponents)
        {
            // 自分とくっつける相手一緒になるように、components の整理を行います。
            MoveComponents(gameObject, gmoLink);
        }

        // オブジェクトに指定された関数をコールする。
        Send( gmoLink );

        index++;

        // The placeholder is deactivated first so it stops at once, because Destroy only takes
        // effect at the end of the frame.
        if (m_DestroySelfEnable) {
            this.gameObject.SetActive(false);
            Destroy(this.gameObject);
        }

        m_Loaded = true;

        return gmoLink;
    }

    /// <summary>
    /// メッセージ送信
    /// </summary>
    /// <param name="gmo">GameObject</param>
    private void Send( GameObject gmo )
    {
		if( string.IsNullOrEmpty( functionName ) ) { return; }
		// Without a target, the message goes to the new object, and that object stays stored as
		// the target.
		if( target == null ) { target = gmo; }
		SendParam p = new SendParam();
		p.gmo = gmo;
		p.number = number;
		// 対象オブジェクトに指定された関数をコールします。
		target.SendMessage( functionName, p, SendMessageOptions.DontRequireReceiver );
    }

    /// <summary>
    /// コンポーネントの引越し
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    private void MoveComponents(GameObject from, GameObject to)
    {
        // Every component except Transforms and LinkPrefab is re-added to the new object with all
        // its instance fields copied by reflection; outside play mode the originals stay on the
        // placeholder.
        Component[] components = from.GetComponents(typeof(Component));
        foreach (Component component in components)
        {
			if( (component as Transform) != null )
				continue;
            if( component as LinkPrefab)
                continue;
            // コンポーネントの型
            System.Type type = component.GetType();

            // 移動先のオブジェクトに、コンポーネントを作成する。
            Component dest = to.AddComponent(type);

            // インスタンスのフィールドを取得。
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (FieldInfo field in fields)
            {
                // 移動元と”まったく同じ”状態不にするために、コピー
                field.SetValue(dest, field.GetValue(component));
            }

            if (Application.isPlaying)
            {
                // Play 中なら、結合時に Destroy で削除
                Destroy(component);
            }
        }
    }

    /// <summary>
    /// prefab名の取得
    /// </summary>
    /// <returns></returns>
    public string GetPrefabName()
    {
        if( null != prefab ) return prefab.name;
        
        // Drops everything up to the last slash: "UI/Parts/Button" gives "Button".
        return Regex.Replace( prefabName, "^.*/", string.Empty );
    }
}
