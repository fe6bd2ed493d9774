using UnityEngine;

/// <summary>
/// Scene holder of the shared easing curves.
/// </summary>
public class AnimationCurves : Singleton<AnimationCurves>
{
    /// <summary>
    /// Rise of a shown coin (CoinPickup.PlayShow).
    /// </summary>
    public AnimationCurve CoinCurve;
}
