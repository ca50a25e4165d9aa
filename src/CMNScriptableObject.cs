/*
 * Loads settings assets stored as "Settings/" plus the type's name, and exposes a cached instance
 * per type.
 */
using System;
using UnityEngine;
using System.Reflection;

public abstract class CMNScriptableObject : ScriptableObject
{
    public static bool AssetBundleEnable = false;

    protected CMNScriptableObject()
    {
    }

    /// <summary>
    /// Reads through CMNResources when AssetBundleEnable is set, and otherwise through Resources,
    /// warning only in that branch if the asset is missing. Either branch can return null.
    /// </summary>
    public static CMNScriptableObject Load(System.Type type)
    {
        CMNScriptableObject so = ScriptableObject.CreateInstance(type) as CMNScriptableObject;
        CMNScriptableObject instance = null;

        if (AssetBundleEnable == true)
        {
            instance = (CMNScriptableObject)CMNResources.Load("Settings/" + type.Name, type);
        }
        else
        {
            instance = (CMNScriptableObject)Resources.Load("Settings/" + type.Name, type);
            if (instance == null)
            {
                Debug.LogWarning("Missing Setting Object: " + type.Name);
            }
        }

        UnityEngine.Object.DestroyImmediate(so);

        return instance;
    }
}

public abstract class CMNScriptableObject<T> : CMNScriptableObject where T : CMNScriptableObject<T>
{
    static T instance = null;

    protected CMNScriptableObject()
    {
    }

    public static T Instance
    {
        get
        {
            // Outside play mode every read reloads the asset; in play mode a non-null load is kept
            // until ClearInstance or SetInstance.
            if (instance == null || !Application.isPlaying)
                instance = (T)CMNScriptableObject.Load(typeof(T));

            return instance;
        }
    }

    public static void ClearInstance()
    {
        instance = null;
    }

    public static void SetInstance(T inst)
    {
        instance = inst;
    }
}
