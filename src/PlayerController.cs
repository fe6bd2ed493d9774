/*
 * Drives the player's tank. It loads the chosen tank prefab as a child of this transform, moves
 * the transform along a list of points with DOTween, and hands off to the camera, UI, sound and
 * game managers at each stage. AssignPosition starts a path run: BeginMove, then a delayed
 * StartMoveToNextPoint, then MoveToNextPoint and OnMoveStepComplete repeating until
 * OnReachDestination schedules BeginSubLevel. FireMove and Fire1Move dash forward and end in a
 * black transition to a new level or back to the start scene. Most methods call into CurrentTank,
 * so it has to be set, normally by ChangePlayer, before them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerController : Singleton<PlayerController>
{
    /// <summary>
    /// Waypoints of the current path. AssignPosition stores the caller's list itself, so later
    /// changes to that list affect a run in progress.
    /// </summary>
    private List<Vector3> posGlobalArray = new List<Vector3>();
    private List<GameObject> TargetRenderObjList = new List<GameObject>();
    public TankFireController CurrentTank;
    /// <summary>
    /// Index of the tank loaded now. Starting at -1 lets the first LoadTank go ahead for any real
    /// index.
    /// </summary>
    public int CurPlayerIndex = -1;
    /// <summary>
    /// Index into posGlobalArray of the point being moved to. BeginMove resets it and
    /// OnMoveStepComplete advances it.
    /// </summary>
    private int moveCounter;
    /// <summary>
    /// Resting position ten units above the origin, used whenever the player is put back at the
    /// start.
    /// </summary>
    private Vector3 StartPos = Vector3.up * 10f;
    private bool isMoveUpdateCheck;
    private float moveRate;
    public Transform LookTra;
    /// <summary>
    /// Last state given to SetCamState. LoadTank reads it to decide whether a new tank shows its
    /// fire line.
    /// </summary>
    private CameraManager.CameraState curCamState;

    public void SetCamState(CameraManager.CameraState state, bool immediate = false)
    {
        // Returning early on a repeated state keeps a running look tween from being restarted.
        if (curCamState == state) return;

        curCamState = state;
        // Kills any running look tween first, so an older tween can't overwrite the new position.
        // StartState snaps to the local origin. Other states go one unit back, either at once or
        // over one second.
        LookTra.DOKill(false);
        if (state == CameraManager.CameraState.StartState)
            LookTra.localPosition = Vector3.zero;
        else if (immediate)
            LookTra.localPosition = Vector3.forward * -1f;
        else
            LookTra.DOLocalMove(Vector3.forward * -1f, 1f).SetEase(Ease.OutSine);
    }

    public void TankAnim_Start()
    {
        CurrentTank.TankAnim_Start();
    }

    public void ReturnToStartPosition() {
        ChangePlayer( -1);
        ShowTankWithoutFireLine();
        base.transform.position = StartPos;
        base.transform.localEulerAngles = Vector3.zero;
    }

    private void ShowStartScene()
    {
        base.transform.position = StartPos;
        Singleton<UIManager>.Instance.hudui.CloseUI();
        Singleton<GatewayController>.Instance.HideGateway();
        Singleton<CameraManager>.Instance.SetTarget();
        Singleton<GatewayController>.Instance.ShowWormhold();
        Singleton<CameraManager>.Instance.ChangeSky();
        Singleton<CameraManager>.Instance.ChangeStartCamera();
        CurrentTank.HideAllTrailing();
        CurrentTank.ShowTrailing();
        Singleton<GameManager>.Instance.EnableLevelClearScreeen();
    }


    /// <summary>
    /// -1 means use the saved choice, and any other index is saved first. LoadTank does nothing
    /// when that index is already loaded, but the trailing, animation and unlock calls still run on
    /// the current tank.
    /// </summary>
    public void ChangePlayer(int playerIndex = -1)
    {
        if (playerIndex == -1)
            playerIndex = SaveData.GetCurPlayer();
        else
            SaveData.SetCurPlayer(playerIndex);
        LoadTank(playerIndex);
        CurrentTank.ShowTrailing();
        CurrentTank.ChangeAnimaState( true);
        CurrentTank.SetNormalUnlock();
    }

    private void BeginSubLevel()
    {
        Singleton<CameraManager>.Instance.ChangeNormalCamera(false);
        Singleton<GameManager>.Instance.StartSubLevel();
    }
    private void OnFire1MoveComplete()
    {
        // The start scene is set up only when the black transition reaches its callback, while the
        // music stops at once.
        Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(ShowStartScene);
        Singleton<SoundManager>.Instance.StopBGM();
    }

    public void ResetPlayerToStart()
    {
        ChangePlayer( -1);
        PlayerReset();
        base.transform.position = StartPos;
        base.transform.localEulerAngles = Vector3.zero;
    }

    public void StartFever()
    {
        CurrentTank.StartFever();
    }
    /// <summary>
    /// PrepareMove calls this by name through Invoke, so renaming it quietly stops the path run.
    /// </summary>
    private void StartMoveToNextPoint()
    {
        MoveToNextPoint();
        Singleton<PlayerController>.Instance.CurrentTank.ShowTrailingFire(0f);
        Singleton<CameraManager>.Instance.StartMove();
    }
    private void OnReachDestination()
    {
        CurrentTank.ReachFinalDestination();
        CurrentTank.HideAllTrailing();
        CurrentTank.ChangeAnimaState(false);
        // Invoke looks up BeginSubLevel by its name as a string, so that method must keep this
        // exact name.
        Invoke("BeginSubLevel", 1f);
    }
    public void PlayTankStartAnim()
    {
        CurrentTank.TankAnim_Start();
    }

    public void TankShootAnima(bool shoot)
    {
        CurrentTank.ChangeShootState(shoot);
    }

    /// <summary>
    /// Covers three cases. With quality off, an existing shadow is disabled. With quality on and no
    /// shadow yet, one is loaded from Resources and reset. With quality on and a shadow present, it
    /// is enabled and reset with the same object list.
    /// </summary>
    public void ResetPlayerShadow()
    {
        if (!QualityManager.IsQualityEnabled)
        {
            if (Singleton<PlayerShadow>.HasInstance)
                Singleton<PlayerShadow>.Instance.DisableRealTimeShadow();
        }
        else if (!Singleton<PlayerShadow>.HasInstance)
        {
            GameObject shadowObj = Instantiate(Resources.Load("Items/PlayerRealTimeShadow")) as GameObject;
            PlayerShadow shadow = shadowObj.GetComponent<PlayerShadow>();
            shadow.Reset(TargetRenderObjList);
            return;
        }
        else
        {
            Singleton<PlayerShadow>.Instance.EnableRealTimeShadow();
            Singleton<PlayerShadow>.Instance.Reset(TargetRenderObjList);
        }
    }

    public void ShowTankReady()
    {
        CurrentTank.TankShow();
        CurrentTank.SetFireLineEffect(false);
        CurrentTank.ShowTrailing();
        CurrentTank.ChangeAnimaState(false);
    }

    public void AssignPosition(List<Vector3> positions)
    {
        posGlobalArray = positions;
        // Several points start the animated run once the tank's animation call reaches BeginMove.
        // A single point just places the player there, unrotated and idle.
        if(posGlobalArray.Count!=1)
        {
            PlayerReset();
            CurrentTank.ChangeAnimaState(true, BeginMove);
        }
        else
        {
            base.transform.position = posGlobalArray[0];
            base.transform.localEulerAngles = Vector3.zero;
            CurrentTank.PlayIdel();
        }
    }


    public void Tank_back()
    {
        CurrentTank.TankHide();
    }

    public void Tank_show()
    {
        CurrentTank.TankShow();
    }

    private void EnterNewLevel()
    {
        Singleton<GatewayController>.Instance.HideWormhold();
        CurrentTank.HideAllTrailing();
        Singleton<CameraManager>.Instance.SetTarget();
        Singleton<GameManager>.Instance.StartNewLevel();
        Singleton<CameraManager>.Instance.ChangeNormalCamera(true);
        CurrentTank.ChangeAnimaState(false);
        Singleton<GatewayController>.Instance.HideAllStartScene();
    }

    public void ApplyShootState(bool shoot)
    {
        CurrentTank.ChangeShootState(shoot);
    }

    public void ApplyShootStateNow(bool shoot)
    {
        CurrentTank.ChangeShootState(shoot);
    }

    public void SetStartState()
    {
        CurrentTank.TankShow();
        CurrentTank.SetFireLineEffect(false);
        CurrentTank.ShowTrailing();
        CurrentTank.ChangeAnimaState(true);
    }

    public void InitPlayer()
    {
        ChangePlayer(-1);
        PlayerReset();
        base.transform.position = StartPos;
        base.transform.localEulerAngles = Vector3.zero;
    }

    private void LoadTank(int playerIndex)
    {
        // Skipping an index that is already loaded avoids destroying and rebuilding the same tank.
        if (CurPlayerIndex == playerIndex)
            return;
        if (CurrentTank != null)
            Destroy(CurrentTank.gameObject);
        string  prefabFolder= "Prefabs/Players/";
        // Low quality loads from the low-detail folder. The prefab name comes from the ship config
        // entry for this index.
        if (!QualityManager.IsQualityEnabled)
            prefabFolder = "Prefabs/PlayersLow/";
        Object tankPrefab = Resources.Load(prefabFolder+ ConfigData.GetShipDataById(playerIndex.ToString()).m_Model);
        GameObject tankObj = Instantiate(tankPrefab) as GameObject;
        CurrentTank = tankObj.GetComponent<TankFireController>();
        // Parenting at local zero with no rotation makes the tank follow every tween applied to
        // this transform.
        CurrentTank.transform.parent = transform;
        CurrentTank.transform.localPosition = Vector3.zero;
        CurrentTank.transform.localRotation = Quaternion.identity;
        Singleton<CameraManager>.Instance.SetTarget();
        CurPlayerIndex = playerIndex;
        // The fire line stays off while the camera is in the start or move state, and is on in any
        // other state.
        if (curCamState == CameraManager.CameraState.StartState|| curCamState == CameraManager.CameraState.MoveState)
            CurrentTank.SetFireLineEffect(false);
        else
            CurrentTank.SetFireLineEffect(true);
    }

    public void Fire1Move()
    {
        // Killing earlier tweens keeps two moves from fighting over the transform. The dash covers
        // 80 units along the current facing in 0.3 seconds, then OnFire1MoveComplete runs.
        base.transform.DOKill(false);
        Vector3 target = base.transform.position + base.transform.forward * 80f;
        base.transform.DOMove(target , 0.3f).SetEase(Ease.Linear).OnComplete(OnFire1MoveComplete);
    }

    public void ShowTankWithoutFireLine()
    {
        CurrentTank.TankShow();
        CurrentTank.SetFireLineEffect(false);
    }

    public void PlayerReset()
    {
        CurrentTank.TankShow();
        CurrentTank.SetFireLineEffect(false);
    }


    public void FireMove()
    {
        base.transform.DOKill(false);
        // Same dash as Fire1Move, but 180 units in 0.5 seconds, ending in the new-level
        // transition.
        Vector3 target = base.transform.position + base.transform.forward * 180f;
            base.transform.DOMove(target, 0.5f).SetEase(Ease.Linear).OnComplete(OnFireMoveComplete);
    }

    private void OnFireMoveComplete()
    {
        Singleton<SoundManager>.Instance.PlayGameMusic();
        Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(EnterNewLevel);
    }

    private void BeginMove()
    {
        // Resetting the counter makes each new path start at its first point, even after an
        // earlier run.
        moveCounter = 0;
        Singleton<CameraManager>.Instance.ChangeMoveCamera();
        PrepareMove();
    }



    public void StopFever()
    {
        CurrentTank.StopFever();
    }


    private void MoveToNextPoint()
    {
        Ease ease = Ease.Linear;
        base.transform.DOMove(posGlobalArray[moveCounter], 0.8f).SetEase(ease).OnComplete(OnMoveStepComplete);
        // The direction is measured from where the transform stands before the move tween
        // advances. Its y is zeroed so the tank only turns about the vertical axis.
        Vector3 direction = (posGlobalArray[moveCounter] - base.transform.position);
        direction.y = 0f;
        Quaternion toRotation = Quaternion.LookRotation(direction, Vector3.up);
        // The turn lasts as long as the step, so the tank faces its heading by the next point.
        base.transform.DORotateQuaternion(toRotation, 0.8f).SetEase(ease);
    }

    private void OnMoveStepComplete()
    {
        moveCounter++;
        // The loop stops one short of the last entry. With three points, the tank moves to indices
        // 0 and 1, then moveCounter becomes 2, which is not below 2, so OnReachDestination runs.
        if (moveCounter < posGlobalArray.Count-1)
        {
            MoveToNextPoint();
            return;
        }
        OnReachDestination();
    }

    private void PrepareMove()
    {
        CurrentTank.ShowTrailing();
        CurrentTank.ShowTrailingLiget();
        // Reward levels wait 1.3 seconds before the first step, and other levels wait 1 second.
        if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel())
        {
            Invoke("StartMoveToNextPoint", 1.3f);
        }
        else
        {
            Invoke("StartMoveToNextPoint", 1f);
        }
    }
}
