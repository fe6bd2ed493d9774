/*
 * Spawns an engine model as a child of this object to match a base controller's current level, and
 * shows or hides a tower entry effect with its animation. The model is a randomly chosen prefab
 * variant loaded by name from Resources, and it replaces the previous instance.
 */
using UnityEngine;

public class EngineSpawner : MonoBehaviour
{
    /// <summary>
    /// Starts at count, so the first SetEngine call with any other type always spawns a model.
    /// </summary>
    SkyManager.ForwardBaseLevel curBaseType = SkyManager.ForwardBaseLevel.count;
    string EnginePath = "Prefabs/Base/";
    string[] typesName = new string[] { "yinqing", "yinqing_01 ", "yinqing_02 " };
    public GameObject CurEngineObj;

    public GameObject TowerShowEffect;

    public AnimationTool TowerInAnima;

    public void HideTowerInEffect()
    {
        ObjectUtil.SetActiveRecursive(TowerShowEffect.gameObject, false);
    }

    public void ShowTowerInEffect()
    {
        ObjectUtil.SetActiveRecursive(TowerShowEffect.gameObject, true);
        TowerInAnima.PlayAnimator("Tower_In_A 2", null, null);
    }

    public void SetEngine(BaseController controller)
    {
        if (curBaseType == controller.CurType)
        {
            return;
        }

        curBaseType = controller.CurType;

        // The name is a random variant plus the level number, so "yinqing" with level 2 gives
        // "yinqing2". With int arguments, Random.Range excludes the upper bound, so every array
        // entry can be picked.
        string modelName = string.Format("{0}{1}", typesName[Random.Range(0, typesName.Length)], (int)curBaseType);
        if (!QualityManager.IsQualityEnabled) 
        {
            modelName = "yinqingLow";
        }

        // The new engine is created and parented before the old one is destroyed. It sits 0.3
        // units below this object with zero local rotation.
        GameObject engine = Instantiate(Resources.Load(EnginePath + modelName)) as GameObject;
        engine.transform.parent = transform;
        engine.transform.localPosition = Vector3.up * -0.3f;
        engine.transform.localEulerAngles = Vector3.zero;

        if (CurEngineObj != null)
        {
            Destroy(CurEngineObj.gameObject);
        }

        CurEngineObj = engine;
    }
}
