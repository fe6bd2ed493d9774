// Stand-in for the Unity editor (headless): UnityEditor.AssetDatabase.LoadAssetAtPath, reading a project file with the resource loader (Resources.cs).
using System;
using System.IO;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        /// <summary>The asset at assetPath, relative to the project folder (the parent of Application.dataPath, e.g. "Assets/Resources/x.prefab"), as that type; null when there is none.</summary>
        public static UnityEngine.Object LoadAssetAtPath(string assetPath, Type type) =>
            Resources.As(ResourceLoader.LoadFile(Path.Combine(EngineHost.DataPath, "..", assetPath)), type);
    }
}
