/*
 * Builds, moves and removes the rotating border rings. GenerateRings clears the old rings, then
 * builds either one reward ring of 36 pieces or one ring per Parts entry of the current
 * PresetPattern, each ring Rinterval farther out than the last. Every RingRotator it creates goes
 * into RingList, which the speed, pause and removal methods loop over. RewardRingMoveNext steps
 * the reward ring and stops slot lines every third of a turn. Start picks a random colour set that
 * NextBorderSet cycles through.
 */
using UnityEngine;
using System.Collections.Generic;

public class RingManager : Singleton<RingManager> {

    
    /// <summary>
    /// 清除, Clear all
    /// </summary>
    public void ClearRings()
    {
        // Null entries, rings whose object RingRotator.GoDown already destroyed, are skipped; the
        // list is emptied either way.
        for (int i = 0; i < RingList.Count; i++)
        {
            if (RingList[i] != null)
            {
                RingList[i].StopRotation();
                Destroy(RingList[i].gameObject);


            }
        }
        RingList.Clear();
    }

    /// <summary>
    /// 换成另一种配色
    /// </summary>
    public void NextBorderSet()
    {
        // Wraps through the three sets: 0, 1, 2, 0.
        BorderIndex = (BorderIndex + 1) % BorderNames.Length;
    }


    public void GoDown()
    {
        for (int i = 0; i < RingList.Count; i++)
        {
            if (RingList[i] != null)
            {
                RingList[i].GoDown();
            }
        }

    }

    /// <summary>
    /// 常规速度移动
    /// </summary>
    public void RegularMovement()
    {
        // This is the same test that makes GenerateRings build the reward ring; on such levels
        // speed changes are skipped.
        if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
        {
            return;
        }
        for (int i = 0; i < RingList.Count; i++)
        {
            RingList[i].RegularRotation();
        }

    }

    /// <summary>
    /// 让 border 慢速移动
    /// </summary>
    public void SlowMovement() {
        if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
        {
            return;
        }
        for (int i = 0; i < RingList.Count; i++)
        {
            RingList[i].SlowRotation();
        }

    }

    /// <summary>
    /// 暂停背景圆环的转动
    /// </summary>
    public void StopRingsRotation()
    {
        for (int i = 0; i < RingList.Count; i++)
        {
            RingList[i].PauseRotation();
        }

    }


    /// <summary>
    /// 转到下一个Reward Circle
    /// </summary>
    public void RewardRingMoveNext()
    {
        this.RewardRing.RewardNext(this.RewardrotateDir);
        this.CurGetRewardNum++;
        // With 36 pieces the step is 36 / 3 = 12, so rewards 12, 24 and 36 call StopSlotLine(1),
        // (2) and (3); at 10 degrees per step that is every 120 degrees.
        if (this.CurGetRewardNum % (RewardBorderMaxNum / 3) == 0)
        {
            Singleton<StackTowerManager>.Instance.SlotObj.StopSlotLine(((this.CurGetRewardNum / (this.RewardBorderMaxNum / 3))));
        }
    }


    public void GenerateRings()
    {
        // ClearRings destroys the previous rings first; RewardRing is reset so that a normal level
        // leaves it null.
        this.ClearRings();
		RewardRing = null;
        PresetPattern presetPattern = Singleton<LevelPatternManager>.Instance.GetCurrentPattern();
        Singleton<UIManager>.Instance.hudui.ShowPowerSlider();
        CurGetRewardNum = 0;

		if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
		{
			RewardrotateDir = ( ( Random.Range(0, 2) == 0) ? -1 : 1);
			string rewardPath = ringPath + "RewardBorder";
			GameObject rewardRingObj = Instantiate(Resources.Load(ringPath + "border")) as GameObject;
			rewardRingObj.name = "RewardBorderRing";
			rewardRingObj.transform.parent = base.transform;
			// Rings start 5 units down; GoUp then lifts them to y 0.12 over one second.
			rewardRingObj.transform.localPosition = Vector3.zero + Vector3.up * -5f;
			// The reward ring sits one interval out: 3.9 + 0.6 = 4.5, the same radius as normal
			// ring 1.
			float rewardRadius = R + Rinterval;
			rewardRingObj.transform.localScale = Vector3.one;
			GameObject rewardHolder = Instantiate(Resources.Load(ringPath + "border")) as GameObject;
			ObjectCollector rewardCollector = rewardHolder.GetComponent<ObjectCollector>();
			// The holder comes from the same border prefab as the root; emptying its list leaves
			// only the pieces added below.
			rewardCollector.objs.Clear();
			rewardHolder.transform.parent = rewardRingObj.transform;
			rewardHolder.transform.localPosition = Vector3.zero;
			rewardHolder.transform.localEulerAngles = Vector3.zero;
			rewardHolder.transform.localScale = Vector3.one;
			for (int j = 0; j < this.RewardBorderMaxNum; j++)
			{
				GameObject rewardPiece = Instantiate(Resources.Load(rewardPath)) as GameObject;
				rewardPiece.name = "Border_0";
				rewardPiece.transform.parent = rewardHolder.transform;
				rewardPiece.transform.localPosition = Vector3.zero;
				rewardPiece.transform.GetChild(0).transform.localPosition = new Vector3(rewardRadius + CircleW * 0.5f, 0f, 0f);
				// Piece j faces -(10j + 5) degrees, so 36 pieces cover -5 to -355, a full circle.
				rewardPiece.transform.localEulerAngles = new Vector3(0f, -(j * 10) - 5, 0f);
				rewardCollector.AddObjs(rewardPiece);
			}
			rewardRingObj.AddComponent<RingRotator>();
			RingRotator rewardRotator = rewardRingObj.GetComponent<RingRotator>();
			this.RingList.Add(rewardRotator);
			// Sets the 5-degree base that RewardNext steps from; because of the early return,
			// StartRotatation is not called for the reward ring.
			rewardRotator.SetRewardStart();
			rewardRotator.GoUp();
			this.RewardRing = rewardRotator;
			return;
		}
		// The piece prefab is the colour set name plus the ring index; for example, Border_8_ and
		// ring 2 give Prefabs/Ring/Border_8_2.
		string borderPath = ringPath + this.BorderNames[this.BorderIndex];
		bool isTNT = false;
		// Rolled once per build, with odds of one in three when the other checks pass. It is
		// cleared when the TNT piece is placed, so at most one appears, and only near-miss layouts
		// place it.
		if (Singleton<GameManager>.Instance.Is_TNT && SaveData.GetCurLevel() > 10 && Random.Range(0, 3) == 0 && QualityManager.IsQualityEnabled)
		{
			isTNT = true;
		}
		for (int i = 0; i < presetPattern.RingList.Count; i++)
		{
			GameObject ringObj = Instantiate(Resources.Load(ringPath + "border")) as GameObject;
			ringObj.name = presetPattern.name;
			ringObj.transform.parent = base.transform;
			ringObj.transform.localPosition = Vector3.zero + Vector3.up * -5f;
			float radius = R + i * Rinterval;
			ringObj.transform.localScale = Vector3.one;
			// partArray is read as 36 circular slots, with 35 wrapping to 0, so it is expected to
			// hold 36 entries; each run of 1s becomes one holder of pieces. Slots are overwritten
			// with 2 as they are taken, in the pattern's own array, so k never restarts a run and
			// a later build on the same pattern finds no 1s.
			for (int k = 0; k < presetPattern.RingList[i].partArray.Length; k++)
			{
				int segmentCount = 0;
				if (presetPattern.RingList[i].partArray[k] == 1)
				{
                    presetPattern.RingList[i].partArray[k] = 2;
					segmentCount++;
					// Example: 1s only at 35, 0 and 1. At k = 0 the backward walk takes 35 and
					// stops at 34, and the forward walk takes 1 and stops at 2. That gives
					// segmentCount 3 and left 34, so the holder is set from slot 35.
					int left = k - 1;
					int right = k + 1;
					if (left < 0)
					{
						left = 35;
					}
					if (right > 35)
					{
						right = 0;
					}
					while (presetPattern.RingList[i].partArray[left] == 1)
					{
						presetPattern.RingList[i].partArray[left] = 2;
						segmentCount++;
						left--;
						if (left < 0)
						{
							left = 35;
						}
						// Each step turns a 1 into 2, so a walk stops at the latest on the run's
						// own start; with all 36 slots filled, segmentCount is 36.
						if (segmentCount <= 36)
						{
							continue;
						}
						break;
					}
					while (presetPattern.RingList[i].partArray[right] == 1)
					{
                        presetPattern.RingList[i].partArray[right] = 2;
						segmentCount++;
						right++;
						if (right > 35)
						{
							right = 0;
						}
						if (segmentCount <= 36)
						{
							continue;
						}
						break;
					}
					GameObject segmentHolder = Instantiate(Resources.Load(ringPath + "border")) as GameObject;
					ObjectCollector collector = segmentHolder.GetComponent<ObjectCollector>();
					collector.objs.Clear();
					segmentHolder.transform.parent = ringObj.transform;
					segmentHolder.transform.localPosition = Vector3.zero;
					// The holder faces the run's first slot s at -(10s + 5) degrees, s being the slot
					// after the backward walk stopped; its pieces then turn a further 10 degrees each.
					segmentHolder.transform.localEulerAngles = new Vector3(0f, -((left + 1) % 36 * 10) - 5, 0f);
					segmentHolder.transform.localScale = Vector3.one;
					string piecePath = borderPath + i.ToString();
					// Low quality uses the first colour set's _Low prefab whatever BorderIndex is,
					// for example Border_1_Low for ring 1.
					if (!QualityManager.IsQualityEnabled)
					{
						piecePath = ringPath + this.BorderNames[0] + i.ToString() + "_Low";
					}
					if (!Singleton<GameManager>.Instance.Is_NearMiss)
					{
						for (int l = 0; l < segmentCount; l++)
						{
							GameObject piece = Instantiate(Resources.Load(piecePath)) as GameObject;
							piece.name = "Border_" + i.ToString();
							piece.transform.parent = segmentHolder.transform;
							piece.transform.localPosition = Vector3.zero;
							piece.transform.GetChild(0).transform.localPosition = new Vector3(radius + CircleW * 0.5f, 0f, 0f);
							piece.transform.localEulerAngles = new Vector3(0f, -(l * 10) - 5, 0f);
							collector.AddObjs(piece);
						}
					}
					else
					{
						// Near-miss runs gain an extra slot at each end, n = -1 and n =
						// segmentCount, which is filled only when quality is on; slots 0 to
						// segmentCount - 1 get normal pieces.
						for (int n = -1; n < segmentCount + 1; n++)
						{
							if (n == -1 || n == segmentCount)
							{
								if (QualityManager.IsQualityEnabled)
								{
									// While isTNT is set, the n = -1 end takes the TNT piece with
									// even odds, and otherwise the n = segmentCount end takes it;
									// when isTNT is clear, both ends get a NearPrefab.
									if (!isTNT || (n == -1 && Random.Range(0, 2) == 0))
									{
										GameObject nearPiece = Instantiate(Resources.Load(ringPath + "NearPrefab")) as GameObject;
										nearPiece.name = "NearPrefab";
										nearPiece.transform.parent = segmentHolder.transform;
										nearPiece.transform.localPosition = Vector3.zero;
										nearPiece.transform.localEulerAngles = new Vector3(0f, -(n * 10) - 5, 0f);
										// Near pieces sit at the bare radius, without the
										// half-width offset.
										nearPiece.transform.GetChild(0).transform.localPosition = new Vector3(radius, 0f, 0f);
										collector.AddObjs(nearPiece);
									}
									else
									{
										isTNT = false;
										GameObject tntPiece = Instantiate(Resources.Load(ringPath + "TNTPrefab" + i.ToString())) as GameObject;
										tntPiece.name = "TNTPrefab" + i.ToString();
										tntPiece.transform.parent = segmentHolder.transform;
										tntPiece.transform.localPosition = Vector3.zero;
										tntPiece.transform.localEulerAngles = new Vector3(0f, -(n * 10) - 5, 0f);
										tntPiece.transform.GetChild(0).transform.localPosition = new Vector3(radius + CircleW * 0.5f, 0f, 0f);
										collector.AddObjs(tntPiece);
									}
								}
							}
							else
							{
								GameObject borderPiece = Instantiate(Resources.Load(piecePath)) as GameObject;
								borderPiece.name = "Border_" + i.ToString();
								borderPiece.transform.parent = segmentHolder.transform;
								borderPiece.transform.localPosition = Vector3.zero;
								borderPiece.transform.GetChild(0).transform.localPosition = new Vector3(radius + CircleW * 0.5f, 0f, 0f);
								borderPiece.transform.localEulerAngles = new Vector3(0f, -(n * 10) - 5, 0f);
								collector.AddObjs(borderPiece);
							}
						}
					}
				}
			}
			ringObj.AddComponent<RingRotator>();
			RingRotator rotator = ringObj.GetComponent<RingRotator>();
			this.RingList.Add(rotator);
			rotator.GoUp();
			rotator.StartRotatation(presetPattern.RingList[i].rotationType, presetPattern.RingList[i].rotationDuration);
		}
	}


    // Ring 相关
    private string ringPath = "Prefabs/Ring/";
    private float R = 3.9f;	// 第一个圆环的半径
    private float Rinterval = 0.6f;	// 每个圆环之间的间隔
    private float CircleW = 0.4f;	// 每个小圆环的直径

    // 保存当前关卡的所有圆环
    private List<RingRotator> RingList = new List<RingRotator>();
    /// <summary>
    /// 36 pieces of 10 degrees make the full circle; RewardRingMoveNext divides this count by 3.
    /// </summary>
    int RewardBorderMaxNum = 36;	// Reward Circel的最大个数

    // Boarder 配色
    private string[] BorderNames = new string[3] { "Border_", "Border_8_", "Border_9_" };

    public void StartFever() {
    }


    /// <summary>
    /// 结束fever, 搞得和开始fever差不多.. 所以是空函数
    /// </summary>
    public void StopFever()
    {
        
    }


    
    /// <summary>
    /// 第一次加载随机配色, Real Beginning
    /// </summary>
    private void Start()
    {
        // Integer Random.Range excludes the maximum, giving 0, 1 or 2.
        BorderIndex = Random.Range(0, BorderNames.Length);
    }


    /// <summary>
    /// 再次开始圆环背景的转动
    /// </summary>
    public void UnpauseRingsRotation()
    {
        for (int i = 0; i < RingList.Count; i++)
        {
            if (RingList[i] != null)
            {
                RingList[i].PlayRotation();
            }
        }
    }



    private RingRotator RewardRing;

    private int RewardrotateDir;    /// Reward Ring的旋转方向
    /// <summary>
    /// Counts reward steps since GenerateRings and is not an angle; the angle is kept in
    /// RingRotator.YRotateStart.
    /// </summary>
    private int CurGetRewardNum;	/// Reward Circle当前的角度
    private int BorderIndex;
}
