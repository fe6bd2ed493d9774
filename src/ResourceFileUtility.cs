using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Editor helper behind InitPatterns and InitStackList: lists data files of a folder and loads
/// them by path.
/// </summary>
public static class ResourceFileUtility
{
    /// <summary>
    /// File name without extension → path relative to the project ("Assets/..."), for the files
    /// with one of the extensions, in order of file name. An absent folder gives an empty dictionary.
    /// </summary>
    public static Dictionary<string, string> GetFilePathNamePathsDic(string folder, string[] extensions)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        if (!Directory.Exists(folder))
        {
            return dic;
        }
        string[] files = Directory.GetFiles(folder);
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string file in files)
        {
            string extension = Path.GetExtension(file).TrimStart('.');
            if (Array.Exists(extensions, e => e.TrimStart('.').Equals(extension, StringComparison.OrdinalIgnoreCase)))
            {
                dic[Path.GetFileNameWithoutExtension(file)] = Path.GetRelativePath(Path.Combine(Application.dataPath, ".."), file).Replace('\\', '/');
            }
        }
        return dic;
    }

    /// <summary>
    /// File name → loaded prefab; files that do not load as a GameObject are left out.
    /// </summary>
    public static Dictionary<string, GameObject> GetFileNameGameObjDic(Dictionary<string, string> namePaths)
    {
        return LoadAll<GameObject>(namePaths);
    }

    /// <summary>
    /// File name → loaded asset; files that do not load as a ScriptableObject are left out.
    /// </summary>
    public static Dictionary<string, ScriptableObject> GetFileNameGameScriptableObjectDic(Dictionary<string, string> namePaths)
    {
        return LoadAll<ScriptableObject>(namePaths);
    }

    private static Dictionary<string, T> LoadAll<T>(Dictionary<string, string> namePaths) where T : UnityEngine.Object
    {
        Dictionary<string, T> dic = new Dictionary<string, T>();
        foreach (KeyValuePair<string, string> item in namePaths)
        {
            T loaded = UnityEditor.AssetDatabase.LoadAssetAtPath(item.Value, typeof(T)) as T;
            if (loaded != null)
            {
                dic.Add(item.Key, loaded);
            }
        }
        return dic;
    }
}
