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
    /// File name without extension → full path, for the files with one of the extensions, in
    /// order of file name. An absent folder gives an empty dictionary.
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
                dic[Path.GetFileNameWithoutExtension(file)] = file.Replace('\\', '/');
            }
        }
        return dic;
    }

    /// <summary>
    /// File name → loaded prefab; files that do not load as a GameObject are left out.
    /// </summary>
    public static Dictionary<string, GameObject> GetFileNameGameObjDic(Dictionary<string, string> namePaths)
    {
        Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>();
        foreach (KeyValuePair<string, string> item in namePaths)
        {
            GameObject obj = EngineHost.LoadFile(item.Value) as GameObject;
            if (obj != null)
            {
                dic.Add(item.Key, obj);
            }
        }
        return dic;
    }

    /// <summary>
    /// File name → loaded asset; files that do not load as a ScriptableObject are left out.
    /// </summary>
    public static Dictionary<string, ScriptableObject> GetFileNameGameScriptableObjectDic(Dictionary<string, string> namePaths)
    {
        Dictionary<string, ScriptableObject> dic = new Dictionary<string, ScriptableObject>();
        foreach (KeyValuePair<string, string> item in namePaths)
        {
            ScriptableObject asset = EngineHost.LoadFile(item.Value) as ScriptableObject;
            if (asset != null)
            {
                dic.Add(item.Key, asset);
            }
        }
        return dic;
    }
}
