using System;
using UnityEngine;

/// <summary>
/// One row of Data/ShipTable. m_UnlockType: -1 not yet available (m_Model is then a texture path),
/// 0 free, 1 coins, 2 best score, 3 big-shot bursts, 4 revives, 5 level; m_UnlockNum is the price
/// or the progress needed, and m_UnlockText takes it (or the progress) as {0}.
/// </summary>
[Serializable]
public class ShipData
{
    public enum ShipCheckType
    {
        Score = 2,
        BurstTimes = 3,
        ReviveTimes = 4,
        Level = 5
    }

    public string ID;
    public string m_Name;
    public string m_Model;
    public string IconName;
    public int m_UnlockType;
    public int m_UnlockNum;
    public string m_UnlockText;

    /// <summary>
    /// Preview placement: FakePos/FakeRot for the model alone (or the picture's position for an
    /// unavailable ship), FakePos1/FakeRot1 for the model shown with bullets.
    /// </summary>
    public float[] FakePos;
    public float[] FakeRot;
    public float[] FakePos1;
    public float[] FakeRot1;

    public Vector3 GetFakePos()
    {
        return ToVector(FakePos);
    }

    public Vector3 GetFakeRot()
    {
        return ToVector(FakeRot);
    }

    public Vector3 GetFakePos1()
    {
        return ToVector(FakePos1);
    }

    public Vector3 GetFakeRot1()
    {
        return ToVector(FakeRot1);
    }

    private static Vector3 ToVector(float[] v)
    {
        if (v == null || v.Length < 3)
        {
            return Vector3.zero;
        }
        return new Vector3(v[0], v[1], v[2]);
    }
}
