/*
 * Static helpers that create empty objects and instantiate prefabs through a simple object pool.
 * Prefabs carrying PrefabReuse are pooled per prefab instance ID: Destroy hides such objects and
 * queues them, and Instantiate takes one from the queue before making a new copy. Every path ends
 * by parenting the object and applying the prefab's local offset, rotation and scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ObjectManager
{
    /// <summary>
    /// Queues of hidden instances, keyed by the prefab's GetInstanceID as recorded by
    /// PrefabReuse.Resume.
    /// </summary>
    private static Dictionary<int, Queue<PrefabReuse>> objectPool = new Dictionary<int, Queue<PrefabReuse>>();

    public static GameObject Create(string name, Transform parent = null)
    {
        GameObject obj = new GameObject(name);

        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        // Layer 0 is the default layer, so a parent on it passes nothing on.
        if (parent != null && parent.gameObject.layer != 0)
        {
            obj.layer = parent.gameObject.layer;
        }

        return obj;
    }

    public static GameObject Instantiate(GameObject prefab)
    {
        return Instantiate(prefab, Vector3.zero, null);
    }

    public static GameObject Instantiate(GameObject prefab, Vector3 position)
    {
        return Instantiate(prefab, position, null);
    }

    public static GameObject Instantiate(GameObject prefab, Transform parent)
    {
        return Instantiate(prefab, Vector3.zero, parent);
    }

    public static GameObject Instantiate(GameObject prefab, Vector3 position, Transform parent)
    {
        if (prefab == null)
            return null;

        GameObject obj = null;
        PrefabReuse reuse = null;

        if (prefab.GetComponent<PrefabReuse>() != null)
        {
            int id = prefab.GetInstanceID();

            // Instances are added to the queue by Destroy.
            if (objectPool.ContainsKey(id) && objectPool[id].Count > 0)
            {
                reuse = objectPool[id].Dequeue();

                if (reuse != null)
                {
                    obj = reuse.gameObject;
                    // The offset is added in world space, without applying the parent's rotation.
                    obj.transform.position = parent != null ? parent.position + position : position;
                    obj.transform.rotation = parent != null ? parent.rotation : Quaternion.identity;
                    obj.SetActive(true);
                }
            }
        }

        if (obj == null)
        {
            if (parent != null)
            {
                obj = UnityEngine.Object.Instantiate(prefab, parent.position + position, parent.rotation) as GameObject;
            }
            else
            {
                obj = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity) as GameObject;
            }
            reuse = obj.GetComponent<PrefabReuse>();
        }

        // Records the prefab's id for Destroy and restarts a reused instance.
        if (reuse != null)
        {
            // Runs for both pooled and fresh instances, so each one records its prefab ID for
            // Destroy.
            reuse.Resume(prefab);
        }

        // Setting the parent keeps the world placement computed above. The prefab's own local
        // position and rotation are then added on top, and its local scale replaces the current
        // one.
        obj.transform.parent = parent;
        obj.transform.localPosition += prefab.transform.localPosition;
        obj.transform.localEulerAngles += prefab.transform.localEulerAngles;
        obj.transform.localScale = prefab.transform.localScale;

        if (parent != null && parent.gameObject.layer != 0)
        {
            obj.SetLayer(parent.gameObject.layer);
        }

        return obj;
    }

    public static void Destroy(GameObject obj)
    {
        if (obj == null)
            return;

        // Objects without PrefabReuse are destroyed normally.
        PrefabReuse reuse = obj.GetComponent<PrefabReuse>();

        // Objects with PrefabReuse are hidden and queued under their prefab's id for reuse.
        if (reuse == null)
        {
            UnityEngine.Object.Destroy(obj);
        }
        else
        {
            reuse.PreSuspend();
            if (!objectPool.ContainsKey(reuse.Id))
            {
                objectPool[reuse.Id] = new Queue<PrefabReuse>();
            }
            // Queued under the ID recorded when Instantiate last handed the object out.
            objectPool[reuse.Id].Enqueue(reuse);
        }
    }

    public static void DestroyImmediate(GameObject obj)
    {
        if (obj == null)
            return;

        PrefabReuse reuse = obj.GetComponent<PrefabReuse>();

        // Pooled objects are left as they are; only other objects are destroyed at once.
        if (reuse == null)
        {
            UnityEngine.Object.DestroyImmediate(obj);
        }
    }
}
