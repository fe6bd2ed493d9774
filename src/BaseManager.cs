/*
 * Builds and tracks one forward base per sub-level of the current level pattern and places them in
 * a chain ahead of the player. SetAllBase first destroys the previous bases, then loads a prefab
 * from Resources for each sub-level, hides it and positions it. The first base goes BaseDis ahead
 * of the player, and each later one goes BaseDis beyond the previous base's TankPos along that
 * transform's yaw. The base for the current pattern number is looked up by index to be shown or
 * hidden, and each of those calls resets the dissolve materials of every base.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * Class: BaseManager
 * Summary: Base管理 <注视 class>
 */
public class BaseManager : Singleton<BaseManager>
{
    #region Variable
    //Base的Perfab路径
    private string RoadPath = "Prefabs/Base/";
    //Base的Y轴坐标
    private float towerYPos = 0.415f;
    //存储Base的链表
    public List<BaseController> BaseArray = new List<BaseController>();

    private float BaseDis = 180f;
    #endregion

    #region function
    /// <summary>
    /// 根据料包决定初始化base当前可用
    /// </summary>
    public void SetAllBase(bool randomMode)
    {
        ClearAllBase();

        for (int i = 0; i < Singleton<LevelPatternManager>.Instance.subLevelCount; ++i)
        {
            string baseName = null;

            if (QualityManager.IsQualityEnabled)
            {
                // The prefab variant follows the saved sky's index plus one, while low quality
                // uses the single low prefab.
                baseName = "ForwardBase" + (SkyManager.skyIndex[SaveData.GetSky()] + 1);
            }
            else
            {
                baseName = "ForwardBaseLow";
            }

            GameObject go = Instantiate(UnityEngine.Resources.Load(RoadPath + baseName)) as GameObject;
            BaseArray.Add(go.GetComponent<BaseController>());
            go.transform.parent = transform;
            // This local position is temporary, because the placement loop below overwrites the
            // world position of every created base.
            go.transform.localPosition = Vector3.up * 10f;
        }

        for (int i = 0; i < BaseArray.Count; ++i)
        {
            if (BaseArray[i] == null)
            {
                continue;
            }

            ObjectUtil.SetActiveRecursive(BaseArray[i].gameObject, false);

            if (i >= Singleton<LevelPatternManager>.Instance.subLevelCount)
            {
                continue;
            }

            if (i == 0)
            {
                Transform player = Singleton<PlayerController>.Instance.transform;
                BaseArray[i].transform.position = player.position + player.forward * BaseDis;
                BaseArray[i].transform.forward = player.forward;
            }

            if (i > 0)
            {
                var pos = BaseArray[i - 1].TankPos.position;
                var targetPos = GetNextPosition(BaseArray[i - 1].TankPos, BaseDis, 0);
                BaseArray[i].transform.position = targetPos;
                // Both points share the same height, so the new base faces horizontally away from
                // the previous TankPos.
                BaseArray[i].transform.forward = targetPos - pos;
            }
        }
    }

    private Vector3 GetNextPosition(Transform tTrans, float tDis, float tDirectionDgree)
    {
        Vector3 pos = new Vector3();

        Vector3 currentpos = tTrans.transform.position;
        // Adding 360 leaves sine and cosine unchanged; for a TankPos yawed 90 degrees with a
        // distance of 180, x grows by 180 and z stays the same.
        float yaw = tDirectionDgree + (360f + tTrans.transform.eulerAngles.y);

        pos.x = currentpos.x + tDis * Mathf.Sin(yaw * Mathf.Deg2Rad);
        pos.y = currentpos.y;
        pos.z = currentpos.z + tDis * Mathf.Cos(yaw * Mathf.Deg2Rad);

        return pos;
    }

    public void ClearAllBase()
    {
        for (int i = 0; i < BaseArray.Count; ++i)
        {
            if (BaseArray[i] != null)
            {
                Destroy(BaseArray[i].gameObject);
            }
        }

        BaseArray.Clear();
    }

    /// <summary>
    /// 重置所有Base的消融
    /// </summary>
    public void ResetMaterial()
    {
        for (int i = 0; i < BaseArray.Count; ++i)
        {
            BaseArray[i].ResetMaterial();
        }
    }

    /// <summary>
    /// get当前Base
    /// </summary>
    public BaseController GetCurBase()
    {
        // currentPatternNo must lie within the bases created by SetAllBase, or the list index
        // throws.
        return BaseArray[Singleton<LevelPatternManager>.Instance.currentPatternNo];
    }

    public void ResetNext()
    {
        ObjectUtil.SetActiveRecursive(GetCurBase().gameObject, true);
        ResetMaterial();
    }

    public void HideCurrentBase()
    {
        ObjectUtil.SetActiveRecursive(GetCurBase().gameObject, false);
        ResetMaterial();
    }
    #endregion
}
