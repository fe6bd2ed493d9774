/*
 * Spawns one stack prefab from Resources under a given parent, replacing the one it spawned
 * before. Every public method follows the same steps: destroy the instance held in CurObj, build a
 * path from the stack type's enum name, and switch to a fixed fallback prefab when
 * QualityManager.IsQualityEnabled is false. It then instantiates the prefab, parents it, resets
 * its local transform and optionally swaps in a gold material. The methods differ only in the
 * fallback prefab name and in which child (index 0 or 1) gets the gold material. CurObj is the
 * only state shared between calls, so each call discards the previous spawn.
 */
using System;
using UnityEngine;

public class StackPrefabSpawner : MonoBehaviour
{
	/// <summary>
	/// Holds the most recently spawned instance. Every spawn method overwrites it, and the next
	/// call destroys whatever it points to.
	/// </summary>
	[HideInInspector]
	public GameObject CurObj;

	/// <summary>
	/// Folder inside a Resources directory. It ends in a slash so that appending a prefab name
	/// gives a full load path.
	/// </summary>
	private string path = "Prefabs/Stacks/";

	/// <summary>
	/// Uses the fallback "2D UI" and applies gold to child 0.
	/// </summary>
	public void SpawnStackWithUi(int stackType, Transform parent, bool useGoldMaterial = false, Material goldMaterial = null)
	{
        if (this.CurObj != null)
        {
            // Destroy is deferred to the end of the frame, so the old instance briefly exists
            // alongside the new one.
            UnityEngine.Object.Destroy(this.CurObj.gameObject);
        }
        // The enum member name becomes the prefab name: a member named X loads Prefabs/Stacks/X.
        // An int with no named member formats as its number, as in Prefabs/Stacks/7.
        string prefabPath = this.path + ((StackTower.TowerStackType)stackType).ToString();
        if (!QualityManager.IsQualityEnabled)
        {
            prefabPath = this.path + "2D UI";
        }
        // Resources.Load yields null when no asset exists at prefabPath, and Instantiate then
        // throws, so every path built here must match a prefab.
        this.CurObj = (UnityEngine.Object.Instantiate(Resources.Load(prefabPath)) as GameObject);
        // Assigning parent this way keeps the world position, which is why the local position,
        // rotation and scale are reset next so the stack sits exactly at the parent's origin.
        this.CurObj.transform.parent = parent;
        this.CurObj.transform.localPosition = Vector3.zero;
        this.CurObj.transform.localEulerAngles = Vector3.zero;
        this.CurObj.transform.localScale = Vector3.one;
        // Gold needs both the caller's request and the game-wide Is_LastGoldStack flag. If either
        // is false, the prefab keeps its own material.
        if (useGoldMaterial && Singleton<GameManager>.Instance.Is_LastGoldStack)
        {
            // The mesh is expected at child 0 here. Setting sharedMaterial swaps the renderer's
            // material without creating a per-object copy.
            GameObject meshObject = this.CurObj.transform.GetChild(0).gameObject;
            if (meshObject != null)
            {
                meshObject.GetComponent<MeshRenderer>().sharedMaterial = goldMaterial;
            }
        }
    }

	/// <summary>
	/// Same steps, with the fallback "&lt;Choose&gt;" and gold applied to child 1 instead of child
	/// 0.
	/// </summary>
	public void SpawnStackChoose(int stackType, Transform parent, bool useGoldMaterial = false, Material goldMaterial = null)
	{
        if (this.CurObj != null)
        {
            UnityEngine.Object.Destroy(this.CurObj.gameObject);
        }
        string prefabPath = this.path + ((StackTower.TowerStackType)stackType).ToString();
        if (!QualityManager.IsQualityEnabled)
        {
            prefabPath = this.path + "<Choose>";
        }
        this.CurObj = (UnityEngine.Object.Instantiate(Resources.Load(prefabPath)) as GameObject);
        this.CurObj.transform.parent = parent;
        this.CurObj.transform.localPosition = Vector3.zero;
        this.CurObj.transform.localEulerAngles = Vector3.zero;
        this.CurObj.transform.localScale = Vector3.one;
        if (useGoldMaterial && Singleton<GameManager>.Instance.Is_LastGoldStack)
        {
            // Index 1 means these prefabs need at least two children for gold to apply.
            GameObject meshObject = this.CurObj.transform.GetChild(1).gameObject;
            if (meshObject != null)
            {
                meshObject.GetComponent<MeshRenderer>().sharedMaterial = goldMaterial;
            }
        }
    }

	/// <summary>
	/// Same steps. The fallback is "StackLow" and gold goes to child 1, as in SpawnStackChoose.
	/// </summary>
	public void Init(int stackType, Transform parent, bool useGoldMaterial = false, Material goldMaterial = null)
	{
        if (this.CurObj != null)
        {
            UnityEngine.Object.Destroy(this.CurObj.gameObject);
        }
        string prefabPath = this.path + ((StackTower.TowerStackType)stackType).ToString();
        // Worst and Low quality get the low-detail "StackLow" instead.
        if (!QualityManager.IsQualityEnabled)
        {
            prefabPath = this.path + "StackLow";
        }
        this.CurObj = (UnityEngine.Object.Instantiate(Resources.Load(prefabPath)) as GameObject);
        this.CurObj.transform.parent = parent;
        this.CurObj.transform.localPosition = Vector3.zero;
        this.CurObj.transform.localEulerAngles = Vector3.zero;
        this.CurObj.transform.localScale = Vector3.one;
        if (useGoldMaterial && Singleton<GameManager>.Instance.Is_LastGoldStack)
        {
            GameObject meshObject = this.CurObj.transform.GetChild(1).gameObject;
            if (meshObject != null)
            {
                meshObject.GetComponent<MeshRenderer>().sharedMaterial = goldMaterial;
            }
        }
    }

	/// <summary>
	/// Same steps, with the fallback "Magenta" and gold applied to child 0.
	/// </summary>
	public void SpawnStackMagenta(int stackType, Transform parent, bool useGoldMaterial = false, Material goldMaterial = null)
	{
        if (this.CurObj != null)
        {
            UnityEngine.Object.Destroy(this.CurObj.gameObject);
        }
        string prefabPath = this.path + ((StackTower.TowerStackType)stackType).ToString();
        if (!QualityManager.IsQualityEnabled)
        {
            prefabPath = this.path + "Magenta";
        }
        this.CurObj = (UnityEngine.Object.Instantiate(Resources.Load(prefabPath)) as GameObject);
        this.CurObj.transform.parent = parent;
        this.CurObj.transform.localPosition = Vector3.zero;
        this.CurObj.transform.localEulerAngles = Vector3.zero;
        this.CurObj.transform.localScale = Vector3.one;
        if (useGoldMaterial && Singleton<GameManager>.Instance.Is_LastGoldStack)
        {
            GameObject meshObject = this.CurObj.transform.GetChild(0).gameObject;
            if (meshObject != null)
            {
                meshObject.GetComponent<MeshRenderer>().sharedMaterial = goldMaterial;
            }
        }
    }

	/// <summary>
	/// Same steps, with the fallback "_NormalDiffThreshold" appended directly after the folder
	/// slash, and gold applied to child 0.
	/// </summary>
	public void SpawnStackNormalDiff(int stackType, Transform parent, bool useGoldMaterial = false, Material goldMaterial = null)
	{
        if (this.CurObj != null)
        {
            UnityEngine.Object.Destroy(this.CurObj.gameObject);
        }
        string prefabPath = this.path + ((StackTower.TowerStackType)stackType).ToString();
        if (!QualityManager.IsQualityEnabled)
        {
            prefabPath = this.path + "_NormalDiffThreshold";
        }
        this.CurObj = (UnityEngine.Object.Instantiate(Resources.Load(prefabPath)) as GameObject);
        this.CurObj.transform.parent = parent;
        this.CurObj.transform.localPosition = Vector3.zero;
        this.CurObj.transform.localEulerAngles = Vector3.zero;
        this.CurObj.transform.localScale = Vector3.one;
        if (useGoldMaterial && Singleton<GameManager>.Instance.Is_LastGoldStack)
        {
            GameObject meshObject = this.CurObj.transform.GetChild(0).gameObject;
            if (meshObject != null)
            {
                meshObject.GetComponent<MeshRenderer>().sharedMaterial = goldMaterial;
            }
        }
    }

	/// <summary>
	/// Same steps, with the fallback "RateState" and gold applied to child 0.
	/// </summary>
	public void SpawnStackRateState(int stackType, Transform parent, bool useGoldMaterial = false, Material goldMaterial = null)
	{
        if (this.CurObj != null)
        {
            UnityEngine.Object.Destroy(this.CurObj.gameObject);
        }
        // The type-based path is always built first and is only replaced when quality is off.
        string prefabPath = this.path + ((StackTower.TowerStackType)stackType).ToString();
        if (!QualityManager.IsQualityEnabled)
        {
            prefabPath = this.path + "RateState";
        }
        this.CurObj = (UnityEngine.Object.Instantiate(Resources.Load(prefabPath)) as GameObject);
        this.CurObj.transform.parent = parent;
        this.CurObj.transform.localPosition = Vector3.zero;
        this.CurObj.transform.localEulerAngles = Vector3.zero;
        this.CurObj.transform.localScale = Vector3.one;
        if (useGoldMaterial && Singleton<GameManager>.Instance.Is_LastGoldStack)
        {
            GameObject meshObject = this.CurObj.transform.GetChild(0).gameObject;
            if (meshObject != null)
            {
                meshObject.GetComponent<MeshRenderer>().sharedMaterial = goldMaterial;
            }
        }
    }
}
