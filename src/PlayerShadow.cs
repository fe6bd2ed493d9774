using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Real-time shadow of the player (Items/PlayerRealTimeShadow), drawn from the given render
/// objects.
/// </summary>
public class PlayerShadow : Singleton<PlayerShadow>
{
    private List<GameObject> targets = new List<GameObject>();

    /// <summary>
    /// Takes the objects to cast the shadow from.
    /// </summary>
    public void Reset(List<GameObject> targetRenderObjs)
    {
        targets = targetRenderObjs;
    }

    public void EnableRealTimeShadow()
    {
        ObjectUtil.SetActiveRecursive(gameObject, true);
    }

    public void DisableRealTimeShadow()
    {
        ObjectUtil.SetActiveRecursive(gameObject, false);
    }
}
