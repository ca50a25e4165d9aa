/*
 * Gives each component type T one static instance: the first to run Awake, or one created or
 * loaded on demand. OnDestroy clears that instance. Statics belong to each closed generic type, so
 * every T has its own instance and quit flag.
 */
using UnityEngine;

namespace DrariLia
{
    public abstract class CMNBehaviour : CEIBehaviour
    {
        protected CMNBehaviour()
        {
        }
    }

    public abstract class CMNBehaviour<T> : CMNBehaviour where T : Component
    {
        protected static T instance;
        protected static bool isApplicationQuit = false;

        protected CMNBehaviour()
        {
        }

        public static bool IsExist
        {
            get
            {
                return instance != null;
            }
        }

        public static T Instance
        {
            get
            {
               return instance == null ? CreateInstance("no_name") : instance;
            }
        }

        /// <summary>
        /// Returns null outside play mode or after quit. Otherwise adds T to a new GameObject under
        /// a shared "__CMNBehaviourGlobal" root, which is created once with a UIPanel and kept
        /// across scene loads.
        /// </summary>
        public static T CreateInstance(string name = "")
        {
            if (!Application.isPlaying || isApplicationQuit)
                return null;

            if (instance == null)
            {
                GameObject parent = GameObject.Find("__CMNBehaviourGlobal");
                if (null == parent)
                {
                    parent = new GameObject("__CMNBehaviourGlobal");
                    parent.AddComponent<UIPanel>();

                    GameObject.DontDestroyOnLoad(parent);
                }

                GameObject item = new GameObject(name);
                if (item != null)
                {
                    item.transform.parent = parent.transform;

                    instance = item.AddComponent<T>();
                }
            }

            return instance;
        }

        /// <summary>
        /// Instantiates the prefab through CMNUtil.InstantiatePrefub and renames it after T's
        /// runtime type; the prefab must carry T.
        /// </summary>
        public static T LoadInstance(string name, string path, Transform parent = null)
        {
            if (!Application.isPlaying || isApplicationQuit)
                return null;

            if (instance == null)
            {
                GameObject item = CMNUtil.InstantiatePrefub(path, name, parent);
                if (item != null)
                {
                    instance = item.GetComponent<T>();
                    item.name = instance.GetType().ToString();
                }
            }

            return instance;
        }

        protected virtual void Awake()
        {
            if (instance == null)
                instance = this as T;

            // Objects created through Instance arrive named "no_name" and get the type name here.
            if (this.gameObject.name == "no_name")
                this.gameObject.name = this.GetType().ToString();
        }

        protected virtual void OnDestroy()
        {
            // Clears the field only when this object is the stored one, so destroying a duplicate
            // leaves the instance in place.
            if (instance == this as T)
                instance = null;
        }

        protected virtual void OnApplicationQuit()
        {
            isApplicationQuit = true;
        }
    }
}
