/*
 * Animates a pooled coin through one of two pickup paths. PlayJumpCollect hops it to a random
 * offset, and PlayShow spins it while it rises two units. Each path then flies the coin to the
 * screen's top-right corner, hides it, adds one coin to the HUD and plays the coin sound. DOTween
 * completion callbacks chain each step to the next.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class CoinPickup : MonoBehaviour
{
    // JUMP COLLECT COIN
	
	public void PlayJumpCollect(Vector3 localPosition,int i)
	{
		transform.position = localPosition;
		transform.localScale = Vector3.one;
		transform.localEulerAngles = Vector3.up * Random.Range(20, 120);
		ObjectUtil.SetActiveRecursive(gameObject, true);
		// Stops any tweens left on this transform from an earlier use, so they cannot fight the
		// new ones.
		transform.DOKill();
		
		// Picks -1 or 1 at random, so the hop lands either in front of or behind the start point.
		int r = (Random.Range(0, 2) == 0 ? -1 : 1);
		// The sideways hop scales with i: i = -1 moves 2 to 5 units left and i = 0 moves none.
		transform.DOJump(transform.position + i * Vector3.right * Random.Range(2f, 5f)
			+ Vector3.up * Random.Range(2f, 3f) + r * Vector3.forward * Random.Range(1f, 2f), 0f, 1, 0.5f).OnComplete(JumpCollectCoin);
		// With i = 0 the added angle is zero, so the coin does not spin.
		transform.DOLocalRotate(transform.localEulerAngles + Vector3.up * 360 * i, 1.6f, RotateMode.LocalAxisAdd);
	}
	
	private void JumpFinish()
	{
		transform.DOKill();
		ObjectUtil.SetActiveRecursive(gameObject, false);
		Singleton<UIManager>.Instance.hudui.UpdateCoin(1);
		Singleton<SoundManager>.Instance.PlayCoinSound();
	}
	
    public void JumpCollectCoin()
	{
		// The viewport z is the coin's depth in front of the camera, and reusing it keeps the
		// target at that depth. A coin 10 units away aims 10 units away at the top-right corner.
		var destination = Camera.main.WorldToViewportPoint(transform.position);
		destination = Camera.main.ViewportToWorldPoint(new Vector3(0.94f, 0.96f, destination.z));
		
		int r = (Random.Range(0, 2) == 0 ? 1 : -1);
		
		transform.DOLocalMove(destination, Random.Range(0.3f, 0.8f))
			.SetEase(Ease.InQuint).OnComplete(JumpFinish);
	}
	
    // SHOW COIN EFFECT
	
	public void PlayShow(Transform trans)
	{
		transform.position = trans.position;
		transform.localScale = Vector3.one;
		transform.localEulerAngles = Vector3.zero;
		ObjectUtil.SetActiveRecursive(gameObject, true);
		transform.DOKill();
		// When the spin ends, CollectCoin starts the flight to the corner.
		transform.DOLocalRotate(transform.localEulerAngles + Vector3.up * 360, 0.5f, RotateMode.FastBeyond360).SetLoops(0).OnComplete(CollectCoin);
		transform.DOLocalMoveY(trans.position.y + 2f, 0.5f).SetEase(Singleton<AnimationCurves>.Instance.CoinCurve);
	}
	
	public void CollectCoin()
	{
		var destination = Camera.main.WorldToViewportPoint(transform.position);
		destination = Camera.main.ViewportToWorldPoint(new Vector3(0.94f, 0.96f, destination.z));
		
		int r = (Random.Range(0, 2) == 0 ? 1 : -1);
		// r picks a random spin direction for the flight.
		transform.DOLocalRotate(Vector3.up * 360 * r, 0.5f, RotateMode.LocalAxisAdd);
		transform.DOLocalMove(destination, 0.5f).SetEase(Ease.InQuint).OnComplete(CoinCollected);
	}
	
	void CoinCollected()
	{
		ObjectUtil.SetActiveRecursive(gameObject, false);
		Singleton<UIManager>.Instance.hudui.UpdateCoin(1);
		Singleton<SoundManager>.Instance.PlayCoinSound();
	}
}
