using System;

/// <summary>
/// One row of Data/BulletTable. ID "1", "2", ... is one more than the bullet's index in
/// FireBall.BulletList; m_UnlockType 0 or below is free, 1 costs m_UnlockNum coins.
/// </summary>
[Serializable]
public class BulletData
{
    public string ID;
    public string IconName;
    public int m_UnlockType;
    public int m_UnlockNum;
    public string m_UnlockText;
}
