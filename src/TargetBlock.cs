/*
 * Tower block that counts down hits. At zero or fewer remaining, Hit stops tower rotation and ball
 * input, then deactivates and destroys the block. StartGemAnima spins it endlessly, one turn per
 * 18 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class TargetBlock : MonoBehaviour
{
    public bool isGem;
    public int hitCount;
    public Mesh objMesh;
    public float defaultY;

    public void StartGemAnima()
    {
        transform.DOLocalRotate(new Vector3(0, 360, 0), 18, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }

    public void Hit()
    {
        hitCount--;
        if (hitCount <= 0)
        {
            Singleton<StackTowerManager>.Instance.StopRotation();
            Singleton<BallFireController>.Instance.StopInput();
            ObjectUtil.SetActiveRecursive(gameObject, false);
            Destroy(gameObject);
        }
    }
}
