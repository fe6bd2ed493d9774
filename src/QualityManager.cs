/*
 * Picks a device quality tier from system and graphics memory sizes. The tier is computed once, on
 * the first read of Quality, and cached in static state. IsQualityEnabled reduces it to a yes/no
 * switch, which EngineSpawner uses to choose a low-detail model.
 */
using UnityEngine;
using DG.Tweening;

public class QualityManager
{
    public static bool hasInit = false;
    /// <summary>
    /// Thresholds are in megabytes as SystemInfo reports them: below 300 is Worst, below 500 Low,
    /// below 2100 Medium, otherwise High. For example, 1024 gives Medium.
    /// </summary>
    public static QualityLevel GetMemoryQuality()
    {
        int mem = SystemInfo.systemMemorySize;
        if (mem < 300)
        {
            return QualityLevel.Worst;
        }
	    
        if (mem < 500)
        {
            return QualityLevel.Low;
        }
	    
        if (mem < 2100)
        {
            return QualityLevel.Medium;
        }
	    
        return QualityLevel.High;
    }

    public static QualityLevel Quality
    {
        get{
            if (!hasInit)
            {
                InitQuality();
            }

            return currentQuality;
        }
    }

    /// <summary>
    /// Sets hasInit first so later reads skip this method. When the graphics tier compares below
    /// the memory tier, the stored value is the memory tier's enum value minus 100 rather than
    /// either tier.
    /// </summary>
    private static void InitQuality()
    {
        hasInit = true;
        QualityLevel internalType = GetMemoryQuality();
        QualityLevel glType = GetGMemoryQuality();
        if (glType < internalType)
        {
            currentQuality = internalType - 100;
        }
        else
        {
            currentQuality = internalType;
        }
	
        Debug.Log("Quality :" + currentQuality);
        Debug.Log("Mem: "  + SystemInfo.systemMemorySize);
        Debug.Log("Graphic Mem :" + SystemInfo.graphicsMemorySize);
    }
    
    public static bool IsQualityEnabled
    {
        get{
            // Reading Quality first runs InitQuality if it is needed, so the second check sees the
            // computed value.
            if (Quality == QualityLevel.Worst || currentQuality == QualityLevel.Low)
            {
                return false;
            }

            return true;
        }
    }
    
    /// <summary>
    /// Graphics memory in megabytes: below 128 is Worst, below 130 Low, below 1100 Medium,
    /// otherwise High.
    /// </summary>
    public static QualityLevel GetGMemoryQuality()
    {
        int mem = SystemInfo.graphicsMemorySize;
        if (mem < 128)
        {
            return QualityLevel.Worst;
        }

        if (mem < 130)
        {
            return QualityLevel.Low;
        }

        if (mem < 1100)
        {
            return QualityLevel.Medium;
        }

        return QualityLevel.High;
    }
    
    /// <summary>
    /// Holds Low only until InitQuality overwrites it.
    /// </summary>
    private static QualityLevel currentQuality = QualityLevel.Low;

}
