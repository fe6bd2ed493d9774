/*
 * Holds one tower's settings as a Unity asset: its piece type, Y angle, height step, fixed-height
 * flag, rotation and size modes, and the mesh and materials used to draw it.
 */
using UnityEngine;

[System.Serializable]
public class StackTower : ScriptableObject
{
    public enum TowerSizeMode
    {
        OneSameType,
        RandomType,
        BigSmallFixedType,
        OneBigOneSmall,
        SmallBigFixedType,
        BigSmallInterRandom,
    }
    public enum TowerStackType
    {
        /// <summary>
        /// None is -1, so the first real type is 0. Unity saves enum fields as numbers, so
        /// reordering these members changes what existing assets mean.
        /// </summary>
        None = -1,
        FbTa07,
        FbTa09,
        FbTa08,
        FB_ta_05_x_mod,
        FbTa06X,
        FbTa010,
        FbTa1501,
        FbTa16,
        FbTa33,
        FbTa20,
        FbTa2301,
        FbTa21Z,
        FbTa25,
        FbTa26,
        FbTa27,
        FbTa28,
        FbTa29,
        FbTa2401,
        FbTa30,
        FbTa31,
        FbTa32,
    }
   public enum TowerRotateMode
    {
        wholeRot,
        LeftRightInter,
        InterTwoMove,
        FastLowInter,
        LeftRightRandomInter
    }
    public TowerStackType StackType;
    public float AngleY;
    public float DiffInHeight;
    public bool IsFixedHeight;
    public TowerRotateMode TowerRotateType;
    public TowerSizeMode TowerSizeType;
    public Mesh objmesh;
    public Material objmaterial;
    public Material objParticlematerial; 
}
