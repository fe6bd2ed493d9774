using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slot machine that stands where the tower would on a bonus stage. StackTowerManager starts it
/// after its entry move; RingManager stops one line every 12 coin-border hits. After the third line
/// it pays its coins, plays its effect and carries the level on to its clear, since
/// GameManager.SubLevelClear does not advance a bonus stage.
/// </summary>
public class SlotMachine : MonoBehaviour
{
    public Transform LeftEffectTra;

    public Transform RightEffectTra;

    public Transform BonusTra;

    // The three reels, spun about their local x axis and stopped back at their rest rotation.
    public Transform[] SlotLines;

    private const int LineCount = 3;

    private float LineTurnTime = 0.3f;

    private Quaternion[] LineRestRotations;

    private bool IsFinishing;

    public void SlotStart()
    {
        IsFinishing = false;
        SaveRestRotations();
        Singleton<SoundManager>.Instance.PlaySlotSound(1f);
        for (int i = 0; i < SlotLines.Length; i++)
        {
            SlotLines[i].DOKill();
            SlotLines[i].localRotation = LineRestRotations[i];
            SlotLines[i].DOLocalRotate(new Vector3(360f, 0f, 0f), LineTurnTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        }
    }

    /// <summary>
    /// lineNo runs 1 to 3; the third stop ends the slot, once.
    /// </summary>
    public void StopSlotLine(int lineNo)
    {
        SaveRestRotations();
        int index = lineNo - 1;
        if (index >= 0 && index < SlotLines.Length)
        {
            SlotLines[index].DOKill();
            SlotLines[index].localRotation = LineRestRotations[index];
        }
        if (lineNo >= LineCount && !IsFinishing)
        {
            IsFinishing = true;
            Singleton<SoundManager>.Instance.StopSlotSound();
            StartCoroutine(FinishSlot());
        }
    }

    public void PlayRewardEffect()
    {
        Singleton<BallEffectManager>.Instance.PlaySlotEffect(this);
    }

    /// <summary>
    /// The rest rotations are read once, before any reel has been turned.
    /// </summary>
    private void SaveRestRotations()
    {
        if (LineRestRotations != null)
        {
            return;
        }
        LineRestRotations = new Quaternion[SlotLines.Length];
        for (int i = 0; i < SlotLines.Length; i++)
        {
            LineRestRotations[i] = SlotLines[i].localRotation;
        }
    }

    /// <summary>
    /// The last coin hit's own HUD update runs after StopSlotLine in the same frame, so the payout
    /// and the clear wait a moment; LevelNext on the last stage is the normal level clear.
    /// </summary>
    private IEnumerator FinishSlot()
    {
        yield return new WaitForSeconds(0.5f);
        int coin = Singleton<LevelPatternManager>.Instance.GetSlotRewardCoin(SaveData.GetCurLevel());
        Singleton<UIManager>.Instance.hudui.UpdateCoin(coin);
        PlayRewardEffect();
        yield return new WaitForSeconds(1.5f);
        Singleton<GameManager>.Instance.LevelNext();
    }
}
