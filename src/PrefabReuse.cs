/*
 * Lets a pooled prefab instance be hidden and handed out again, restarting its particle systems
 * and CMNBehaviour scripts on each reuse.
 */
using UnityEngine;
using DrariLia;


public class PrefabReuse : MonoBehaviour
{
    private int id;
    private bool isDestroy;
    private CMNBehaviour[] behaviour;
    private ParticleSystem[] particles;

    public int Id
    {
        get { return id; }
    }

    public bool IsDestroy
    {
        get { return isDestroy; }
    }

    void Awake()
    {
        id = 0;
        isDestroy = false;
        behaviour = null;
    }

    /// <summary>
    /// オブジェクト生成
    /// </summary>
    /// <param name="prefab"></param>
    public void Resume(GameObject prefab)
    {
        isDestroy = false;
        gameObject.SetActive(true);

        // This ID keys the object's pool queue in ObjectManager.
        id = prefab.GetInstanceID();

        // 再生のリスタートをかける
        if (particles == null)
        {
            // On first use, the particles and behaviours are only collected, because a fresh
            // instance starts them itself; later reuses replay playOnAwake systems and resend
            // Start.
            particles = GetComponentsInChildren<ParticleSystem>(true);
        }
        else
        {
            foreach (ParticleSystem particle in particles)
            {
                if (particle.playOnAwake == true)
                {
                    particle.Play(false);
                }
            }
        }

        // スクリプトの再生のリスタートをかける
        if (behaviour == null)
        {
            behaviour = GetComponentsInChildren<CMNBehaviour>(true);
        }
        else
        {
            foreach (CMNBehaviour b in behaviour)
            {
                b.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// オブジェクト削除
    /// </summary>
    public void PreSuspend()
    {
        // Only flags and hides the object; ObjectManager.Destroy does the queueing.
        isDestroy = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 削除した後
    /// </summary>
    public void Suspend()
    {
        // ゴミ(パーティクル)の削除
        foreach (ParticleSystem particle in particles)
        {
            particle.Clear(false);
        }
    }
}
