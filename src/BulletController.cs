/*
 * Switches a bullet's particle effects between three tiers according to an auto level: below 5
 * uses the normal set, 5 through 9 the auto set, and 10 or above the best set. Each call turns one
 * group on and the other two off, whatever was shown before.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    /// <summary>
    /// Lower bound of the auto tier, so a level of 4 still counts as normal.
    /// </summary>
    private const int MidAuto = 5;

    /// <summary>
    /// Lower bound of the best tier, so 9 stays in the auto tier and 10 switches.
    /// </summary>
    private const int BestAuto = 10;

    public ParticleSystem[] NormalEffects;

    public ParticleSystem[] AutoEffects;

    public ParticleSystem[] BestAutoEffects;

    /// <summary>
    /// Negative levels fall into the normal branch. Every array element must be assigned, because
    /// each element's gameObject is read.
    /// </summary>
    public void SetAutoEffect(int autoLevel)
    {
        if (autoLevel < MidAuto)
        {
            for (int i = 0; i < NormalEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(NormalEffects[i].gameObject, true);
            }
            for (int i = 0; i < AutoEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(AutoEffects[i].gameObject, false);
            }
            for (int i = 0; i < BestAutoEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(BestAutoEffects[i].gameObject, false);
            }
        }
        else if (autoLevel < BestAuto)
        {
            // Here the auto group is switched on last, after the other two are switched off.
            for (int i = 0; i < NormalEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(NormalEffects[i].gameObject, false);
            }
            for (int i = 0; i < BestAutoEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(BestAutoEffects[i].gameObject, false);
            }
            for (int i = 0; i < AutoEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(AutoEffects[i].gameObject, true);
            }
        }
        else
        {
            for (int i = 0; i < NormalEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(NormalEffects[i].gameObject, false);
            }
            for (int i = 0; i < AutoEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(AutoEffects[i].gameObject, false);
            }
            for (int i = 0; i < BestAutoEffects.Length; i++)
            {
                ObjectUtil.SetActiveRecursive(BestAutoEffects[i].gameObject, true);
            }
        }
    }
}
