using UnityEngine;

/// <summary>
/// Pooled bullet effect: child i holds the particle system of bullet type i (bullet ID - 1).
/// </summary>
public class BulletParticleItem : MonoBehaviour
{
    /// <summary>
    /// Shows only the child for bulletType and replays it; the pool has already placed this
    /// object at source.
    /// </summary>
    public void PlayParticle(int bulletType, Transform source)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            bool isType = i == bulletType;
            ObjectUtil.SetActiveRecursive(child, isType);
            if (!isType)
            {
                continue;
            }
            ParticleSystem particle = child.GetComponent<ParticleSystem>();
            if (particle != null)
            {
                particle.Clear();
                particle.Play();
            }
        }
    }
}
