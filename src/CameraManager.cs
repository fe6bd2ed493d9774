using UnityEngine;

/// <summary>
/// The main camera. It follows its target (the player) at the pose of the current state, blending
/// to a new state's pose unless told to jump, and reports each state to PlayerController.
/// Without a target it stays where it is. Shakes are offsets added on top.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
    public enum CameraState
    {
        StartState,
        MoveState,
        NormalState
    }

    /// <summary>
    /// Short shake on a hit, or a steady one from ShakeUnlimited until StopShake.
    /// </summary>
    public class ShakeEffect
    {
        private const float LiteTime = 0.2f;
        private const float LiteAmount = 0.05f;
        private const float UnlimitedAmount = 0.08f;

        private float timeLeft;
        private float amount;
        private bool unlimited;
        private float phase;

        public void EnableLiteShake()
        {
            // A running big-shot shake is not cut short.
            if (unlimited)
            {
                return;
            }
            timeLeft = LiteTime;
            amount = LiteAmount;
        }

        public void ShakeUnlimited()
        {
            unlimited = true;
            amount = UnlimitedAmount;
        }

        public void StopShake()
        {
            unlimited = false;
            timeLeft = 0f;
        }

        internal Vector3 NextOffset(float deltaTime)
        {
            if (!unlimited)
            {
                if (timeLeft <= 0f)
                {
                    return Vector3.zero;
                }
                timeLeft -= deltaTime;
            }
            phase += deltaTime;
            return new Vector3(Mathf.Sin(phase * 71f), Mathf.Sin(phase * 53f + 1f), 0f) * amount;
        }
    }

    // Per state, in the target's frame: where the camera sits and the point it looks at.
    private static readonly Vector3[] PosOffsets = { new Vector3(-2.5f, 1f, -4.5f), new Vector3(0f, 2.5f, -9f), new Vector3(0f, 2.2f, -5f) };
    private static readonly Vector3[] LookOffsets = { new Vector3(0f, 1f, 6f), new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 11f) };
    private const float BlendSpeed = 3f;

    public ShakeEffect CurShakeEffect = new ShakeEffect();

    private CameraState curState = CameraState.StartState;
    private Transform target;
    private Vector3 posOffset = PosOffsets[0];
    private Vector3 lookOffset = LookOffsets[0];
    private Vector3 restPos;

    protected override void Awake()
    {
        base.Awake();
        restPos = transform.position;
    }

    /// <summary>
    /// Start view of the player at once, then the main menu.
    /// </summary>
    public void CameraStart()
    {
        SetTarget();
        ChangeState(CameraState.StartState, true);
        Singleton<GameManager>.Instance.GameStart();
    }

    public void ChangeStartCamera()
    {
        ChangeState(CameraState.StartState, true);
    }

    public void ChangeMoveCamera()
    {
        ChangeState(CameraState.MoveState, false);
    }

    public void ChangeNormalCamera(bool immediate)
    {
        ChangeState(CameraState.NormalState, immediate);
    }

    /// <summary>
    /// The ship sets off for the next base: follow it in the move view.
    /// </summary>
    public void StartMove()
    {
        SetTarget();
        ChangeState(CameraState.MoveState, false);
    }

    public void SetTarget()
    {
        target = Singleton<PlayerController>.Instance.transform;
    }

    public void LoseTarget()
    {
        target = null;
    }

    /// <summary>
    /// Places the camera behind the player's new position and direction at once.
    /// </summary>
    public void SetPosDir()
    {
        posOffset = PosOffsets[(int)curState];
        lookOffset = LookOffsets[(int)curState];
        Place();
    }

    /// <summary>
    /// Moves on to the next sky in SkyManager's order, reshuffling it after the last; the saved
    /// sky picks the next level's base prefabs.
    /// </summary>
    public void ChangeSky()
    {
        int next = SaveData.GetSky() + 1;
        if (next >= SkyManager.skyIndex.Count)
        {
            SkyManager.ReSortSkyIndex();
            next = 0;
        }
        SaveData.SetSky(next);
    }

    private void ChangeState(CameraState state, bool immediate)
    {
        curState = state;
        if (immediate)
        {
            SetPosDir();
        }
        Singleton<PlayerController>.Instance.SetCamState(state, immediate);
    }

    private void Place()
    {
        if (target == null)
        {
            return;
        }
        restPos = target.position + target.rotation * posOffset;
        Vector3 lookPoint = target.position + target.rotation * lookOffset;
        transform.rotation = Quaternion.LookRotation(lookPoint - restPos, Vector3.up);
        transform.position = restPos;
    }

    private void LateUpdate()
    {
        float blend = Time.deltaTime * BlendSpeed;
        posOffset = Vector3.Lerp(posOffset, PosOffsets[(int)curState], blend);
        lookOffset = Vector3.Lerp(lookOffset, LookOffsets[(int)curState], blend);
        Place();
        transform.position = restPos + CurShakeEffect.NextOffset(Time.deltaTime);
    }
}
