/*
 * Manages particle effects, reusing instances through per-name pools and limiting how many are
 * active at once. CreateEffect takes an instance from the pool or instantiates a new one, then
 * InitializeEffect parents it, numbers it and adds it to the active list. When the list is full,
 * the lowest-priority, oldest entry is stopped and pooled first. LateUpdate moves finished effects
 * back to the pool, but only while not paused. Awake must run first, since it creates the list,
 * the pool dictionary and the pool root object.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// パーティクルエフェクトを管理するクラス
/// </summary>
public class ParticleEffectManager : CMNBehaviour
{
    /// <summary>
    /// エフェクトデータ
    /// </summary>
    protected interface IEffectData
    {
        int id { get; set; }
        int priority { get; set; }
        bool alive { get; set; }
        bool loop { get; set; }
        string name { get; set; }
        GameObject gameObject { set; }
        Vector3 originalScale { get; set; }
        ParticleSystem particleSystem { get;set; }
    }
    /// <summary>
    /// エフェクトデータインスタンス
    /// </summary>
    public class EffectData : IEffectData
    {
        /// <summary>
        /// State is written only through the explicit IEffectData members, which only this manager
        /// uses. Outside code sees only gameObject, isAlive and isLoop.
        /// </summary>
        private int m_Id;
        private int m_Priority;
        private bool m_Alive;
        private bool m_Loop;
        private string m_Name;
        private GameObject m_GameObject;
        private Vector3     m_OriginalScale;
        private ParticleSystem      m_ParticleSystem;

        int IEffectData.id { get { return m_Id;} set { m_Id = value; } }
        int IEffectData.priority { get { return m_Priority;} set { m_Priority = value; } }
        bool IEffectData.alive { get { return m_Alive;} set { m_Alive = value; } }
        bool IEffectData.loop { get { return m_Loop;} set { m_Loop = value; } }
        string IEffectData.name { get { return m_Name;} set { m_Name = value; } }
        GameObject IEffectData.gameObject { set { m_GameObject = value;} }
        Vector3 IEffectData.originalScale { get { return m_OriginalScale;} set { m_OriginalScale = value; } }
        ParticleSystem IEffectData.particleSystem { get {return m_ParticleSystem;} set { m_ParticleSystem = value; }  }

        public GameObject gameObject { get { return m_GameObject;} }
        public bool isAlive { get { return m_Alive;} }
        public bool isLoop { get { return m_Loop;} }
        /// <summary>
        /// 生存中のエフェクトを停止し、パーティクルをクリアする
        /// </summary>
        public void Stop()
        {
            // Does nothing for an effect that is already inactive. An active one is stopped, its
            // particles are cleared, and it is marked not alive.
            if( m_Alive )
            {
                if( null != m_ParticleSystem )
                {
                    m_ParticleSystem.Stop();
                    m_ParticleSystem.Clear();
                }

                m_Alive = false;
            }
        }
    }

    [DisplayName("同時に出現可能なエフェクト最大数")]
    public int effectMaxNum = 20;

    [DisplayName("リソース読み込み時のルートパス")]
    public string effectResourceRoot = "Prefabs/Effect/";

    private enum State
    {
        Play,
        Pause,
    }

    private List<EffectData>  m_EffectData;   // エフェクトデータ
    /// <summary>
    /// Incremented for each initialized effect. The id feeds the object name and breaks ties when
    /// effects are evicted.
    /// </summary>
    private int m_SequenceId = 1;
    private State m_State;
    private Dictionary<string, Stack<EffectData>> m_EffectPool; // エフェクトのプール
    private Transform m_PoolRoot;   // プール用ルートトランスフォーム
    
	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
    {
        m_EffectData = new List<EffectData>(effectMaxNum);
        m_State = State.Play;

        // エフェクトのプールデータを作成
        m_EffectPool = new Dictionary<string,Stack<EffectData>>();

        // プール用ルートトランスフォームを作成
        GameObject rootObj = new GameObject("EffectPool");
        rootObj.transform.parent = transform;
        m_PoolRoot = rootObj.transform;
    }

    /// <summary>
    /// LateUpdate
    /// </summary>
    private void LateUpdate()
    {
        if( m_State == State.Play )
        {
            // RemoveAll's predicate also pools each finished effect, so one call both drops and
            // recycles them. This is skipped while paused.
            m_EffectData.RemoveAll(RemoveByEffectAlive);
        }
    }
    /// <summary>
    /// Pause
    /// </summary>
    public void PauseEffect()
    {
        if( m_State == State.Play )
        {
            foreach( EffectData data in m_EffectData )
            {
                ((IEffectData)data).particleSystem.Pause();
            }

            m_State = State.Pause;
        }
    }
    /// <summary>
    /// Resume
    /// </summary>
    public void ResumeEffect()
    {
        if( m_State == State.Pause )
        {
            foreach( EffectData data in m_EffectData )
            {
                ((IEffectData)data).particleSystem.Play();
            }

            m_State = State.Play;
        }
    }

    /// <summary>
    /// エフェクトを作る(リソースはあらかじめ与える)
    /// </summary>
    public ParticleEffectManager.EffectData CreateEffect(GameObject prefab, Transform parent, Vector3 localPos, int priority = 0, int layer = -1)
    {
        string name = prefab.name;

        // プールから取得を試みる
        bool recycle = true;
        // The pool key is the prefab name, so every instance of one prefab shares one stack.
        EffectData data = GetEffectDataFromPool(name);

        // 新規作成エフェクト
        if ( data == null )
        {
            // エフェクトデータを作成する
            IEffectData iData = data = new EffectData();
            iData.name = name;
            iData.gameObject = CMNUtil.InstantiatePrefub(prefab, prefab.name);
            // The scale of the freshly made instance is stored so a recycled instance can be reset
            // to it.
            iData.originalScale = data.gameObject.transform.localScale;

            // パーティクル関係を取得する
            iData.particleSystem = data.gameObject.GetComponentInChildren<ParticleSystem>();

            // ループエフェクトかどうかをチェックし、保存する
            iData.loop = CheckLoopEffect(data.gameObject);

            // 新規作成フラグをセット
            recycle = false;
        }

        return InitializeEffect(data, recycle, parent, localPos, priority, layer);
    }

    /// <summary>
    /// エフェクトを作る(引数でリソースのパスを与える)
    /// </summary>
    public ParticleEffectManager.EffectData CreateEffect(string prefabPath, Transform parent, Vector3 localPos, int priority = 0, int layer = -1)
    {
        // The pool key is only the file name: "Hit/Spark01" uses key "Spark01" and loads from
        // "Prefabs/Effect/Hit/Spark01". Prefabs in different folders with the same file name share
        // one pool.
        string name = Path.GetFileName(prefabPath);

        // プールから取得を試みる
        bool recycle = true;
        EffectData data = GetEffectDataFromPool(name);

        // 新規作成エフェクト
        if ( data == null )
        {
            // エフェクトデータを作成する
            IEffectData iData = data = new EffectData();
            iData.name = name;
            iData.gameObject = CMNUtil.InstantiatePrefub(effectResourceRoot + prefabPath, Path.GetFileName(prefabPath));
            iData.originalScale = data.gameObject.transform.localScale;

            // パーティクル関係を取得する
            iData.particleSystem = data.gameObject.GetComponentInChildren<ParticleSystem>();

            // ループエフェクトかどうかをチェックし、保存する
            iData.loop = CheckLoopEffect(data.gameObject);

            // 新規作成フラグをセット
            recycle = false;
        }

        return InitializeEffect(data, recycle, parent, localPos, priority, layer);
    }

    /// <summary>
    /// エフェクトの初期化
    /// </summary>
    private EffectData InitializeEffect(EffectData data, bool recycle, Transform parent, Vector3 localPos, int priority, int layer = -1 )
    {
        // 引数にレイヤーがゼロより大きい時はプレハブのレイヤーを上書きする。
        if( 0 < layer )
        {
            data.gameObject.layer = layer;
        }
        
        // 引数に親がnullの場合は警告して終了する
        if( null == parent )
        {
            CMNDebug.LogWarning("not assign parent. obj="+data.gameObject.name);
            // Returns null before any id is assigned or the effect is added to the active list.
            return null;
        }

        // 初期化処理
        data.gameObject.transform.parent = parent;
        data.gameObject.transform.localPosition = localPos;

        IEffectData iData = data;
        // 再生成の時
        if ( recycle )
        {
            // A recycled instance gets its original scale back, is reactivated, and has its
            // particles stopped, cleared and restarted so it plays from an empty state.
            data.gameObject.transform.localScale = iData.originalScale;
            data.gameObject.SetActive(true);

            if( null != iData.particleSystem )
            {
                iData.particleSystem.Stop();
                iData.particleSystem.Clear();
                iData.particleSystem.Play();
            }
        }


        iData.id = m_SequenceId++;
        iData.priority = priority;
        iData.alive = true;
        // For example, id 7 with name "Spark01" gives the object the name "0007_Spark01".
        data.gameObject.name = string.Format("{0:D4}_{1}", iData.id, iData.name);

        // 最大数の分だけ削られるかどうかをチェック
        if( effectMaxNum <= m_EffectData.Count )
        {
            // 優先度とIDでソートしておく
            m_EffectData.Sort(SortByPriority);  // 優先度とIDでソートしておく

            // After sorting, the last entry has the lowest priority and, among equal priorities,
            // the smallest id. For example, entries (priority 2, id 5), (0, 3) and (0, 8) sort as
            // 5, 8, 3, so id 3 is evicted.
            int index = m_EffectData.Count - 1;
            EffectData remove = m_EffectData[index];
            m_EffectData.RemoveAt(index);
            remove.Stop();

            // プールへ退避
            SetEffectDataToPool(remove);
        }

        // メインリストに格納する
        m_EffectData.Add(data);

        return data;
    }

    /// <summary>
    /// プールからエフェクトデータを取得する
    /// </summary>
    private EffectData GetEffectDataFromPool(string effectName)
    {
        // 存在する時
        if( m_EffectPool.ContainsKey(effectName) )
        {
            Stack<EffectData> pool = m_EffectPool[effectName];

            // 取得できる時
            if( 0 < pool.Count )
            {
                // Returns null when the name has no stack or its stack is empty; the caller then
                // creates a new instance.
                return pool.Pop();
            }
        }

        return null;
    }

    /// <summary>
    /// プールへエフェクトデータを退避する
    /// </summary>
    private void SetEffectDataToPool(EffectData data)
    {
        // プールへ退避する前にスケールを退避
        Vector3 scaleBackup = data.gameObject.transform.localScale;

        // プールの親へ
        data.gameObject.transform.parent = m_PoolRoot;
        data.gameObject.transform.localRotation = Quaternion.identity;

        //プールへ退避する時にスケールを復元
        data.gameObject.transform.localScale = scaleBackup;
        data.gameObject.SetActive(false);

        // 存在する時
        if( m_EffectPool.ContainsKey(((IEffectData)data).name) )
        {
            m_EffectPool[((IEffectData)data).name].Push(data);
        }
        // 存在しない時
        else
        {
            // The first pooled instance of a name creates that name's stack.
            Stack<EffectData> newPool = new Stack<EffectData>();
            newPool.Push(data);
            m_EffectPool[((IEffectData)data).name] = newPool;
        }
    }

    /// <summary>
    /// エフェクトがループかどうかをチェックする
    /// </summary>
    private bool CheckLoopEffect(GameObject go)
    {
        // The effect counts as looping if any ParticleSystem in it or its children has loop set.
        ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
        foreach( ParticleSystem particle in particles )
        {
            if( particle.loop )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 優先度とIDでソートを行う
    /// </summary>
    private int SortByPriority(IEffectData a, IEffectData b)
    {
        // Sorts higher priority first and, for equal priority, higher id first, so the list ends
        // with the least important, oldest effect.
        if( a.priority == b.priority )
        {
            return b.id - a.id;
        }
        return b.priority - a.priority;
    }

    /// <summary>
    /// 生存していないエフェクトを削除対象にする
    /// </summary>
    private bool RemoveByEffectAlive(EffectData a)
	{
        bool flag = true;   //生存していない状態にしておく
        // With no ParticleSystem the effect counts as finished right away. Otherwise it stays
        // until IsAlive(true) reports that it and its children are done.
        if ( null != ((IEffectData)a).particleSystem )
		{
            flag = !((IEffectData)a).particleSystem.IsAlive(true);
        }

        // The effect is marked not alive and moved to the pool; returning true makes RemoveAll
        // drop it from the active list.
        if( flag )
        {
            // プールへエフェクトを退避する
            ((IEffectData)a).alive = false;
            SetEffectDataToPool(a);
        }

        return flag;
	}
}
