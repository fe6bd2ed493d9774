/*
 * Builds a preview of one preset ring pattern. It instantiates a copy of the selected
 * PresetPattern, then for each of its rings loads a ring object from Resources. Each run of
 * consecutive filled slots goes into a holder rotated to the run's start, with one piece per slot.
 * In near-miss mode each run also gets a cap just outside both ends, and when TNT mode wins a coin
 * flip the first cap built becomes a TNT piece. Each ring gets a RingRotator, kept in RingList so
 * the clear methods can stop and destroy it before the next build.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PatternTestSpawner : MonoBehaviour {
    /// <summary>
    /// Patterns to pick from; CurSelectIndex must be a valid index into this array, or every build
    /// call throws.
    /// </summary>
    public PresetPattern[] SelectedPatterns;

	public int CurSelectIndex = 0;
    /// <summary>
    /// Copy of the last built pattern; it is destroyed at the start of the next build.
    /// </summary>
    private GameObject CurTestLevelObj;
    /// <summary>
    /// Rotators of the rings built so far, one per pattern ring, in ring order.
    /// </summary>
    List<RingRotator> RingList = new List<RingRotator>();

    /// <summary>
    /// Radius of ring 0; each later ring shrinks by Rinterval, so rings 0, 1 and 2 sit at 0.61,
    /// 0.51 and 0.41.
    /// </summary>
    float R = 0.61F;
    float Rinterval = 0.1F;
    /// <summary>
    /// Piece width; pieces are pushed out by half of it, to radius CurR + 0.01.
    /// </summary>
    float CircleW = 0.02F;

	void Start () {
	
        TestRing();
	}

	/// <summary>
	/// Same call as the five public build methods below: rebuild from the pattern at
	/// CurSelectIndex.
	/// </summary>
	public void TestRing()
	{
		RefreshTestLevel(SelectedPatterns[CurSelectIndex]);
	}

	void RefreshTestLevel(PresetPattern mapData)
	{
		// Old rings and the old copy go first; Destroy takes effect at the end of the frame, so
		// they still exist until then.
		ClearRings();
		if(CurTestLevelObj != null)
		{
			Destroy(CurTestLevelObj.gameObject);
		}
        CurTestLevelObj = Instantiate(mapData.gameObject) as GameObject;
		// Ring data is read through the copy's PresetPattern, not through mapData.
		PresetPattern pattern = CurTestLevelObj.GetComponent<PresetPattern>();
        

        // Decided once per build: with Is_TNT set, Random.Range(0, 2) yields 0 or 1, a one-in-two
        // chance. It only matters in near-miss mode.
        bool isTNT = false;
        if (Singleton<GameManager>.Instance.Is_TNT)
        {
            if (Random.Range(0, 2) == 0)
            {
                isTNT = true;
            }
        }

        string resPath = "Prefabs/Ring/";
        string borderPath = resPath + "Border_";
        // One ring per pattern ring; r picks the radius and the Border_ and TNTPrefab resource
        // suffixes.
        for (int r = 0; r < pattern.RingList.Count; r++)
        {
            GameObject ring = Instantiate(Resources.Load(resPath + "border")) as GameObject;
           
            ring.name = pattern.name;
            ring.transform.parent = transform;
            // Temporary height; it is replaced by y = 0.12 after the pieces are added.
            ring.transform.localPosition = Vector3.zero + Vector3.up * -5f;
            
            float CurR = R - r * Rinterval;
            ring.transform.localScale = Vector3.one;
            // Slots are treated as a circle of 36, indices 0 to 35, each 10 degrees wide;
            // partArray needs that many entries for the wrap to hold.
            for (int i = 0; i < pattern.RingList[r].partArray.Length; i++)
            {
                int partNum = 0;
                if (pattern.RingList[r].partArray[i] == 1)
                {
                    // Marking a filled slot as 2 makes each run of consecutive 1s build only once,
                    // since later indices of the same run are no longer 1. The marks stay on the
                    // pattern's array.
                    pattern.RingList[r].partArray[i] = 2;
                    partNum++;
                    // The walks go back and forward over filled neighbours, wrapping at the ends.
                    // Scanning goes upward, so the backward walk only finds slots when a run
                    // crosses slot 0: with slots 34, 35, 0 and 1 filled, i = 0 walks back to 33
                    // and forward to 2, giving partNum = 4 and a start at slot 34.
                    int up = i - 1;
                    int down = i + 1;
                    if (up < 0)
                    {
                        up = 35;
                    }
                    if (down > 35)
                    {
                        down = 0;
                    }
                    while (pattern.RingList[r].partArray[up] == 1)
                    {
                        pattern.RingList[r].partArray[up] = 2;
                        partNum++;
                        up--;
                        if (up < 0)
                        {
                            up = 35;
                        }
                        // The count cap ends a walk after 37 slots.
                        if (partNum > 36)
                        {
                            break;
                        }
                    }
                    while (pattern.RingList[r].partArray[down] == 1)
                    {
                        pattern.RingList[r].partArray[down] = 2;
                        partNum++;
                        down++;
                        if (down > 35)
                        {
                            down = 0;
                        }
                        if (partNum > 36)
                        {
                            break;
                        }
                    }

                    // Holder for this run, parented to the ring; its pieces are laid out from
                    // angle 0 in its own frame.
                    GameObject segmentHolder = Instantiate(Resources.Load(resPath + "border")) as GameObject;

                    segmentHolder.transform.parent = ring.transform;
                    segmentHolder.transform.localPosition = Vector3.zero;
                    // Each slot spans 10 degrees, and the extra -5 centres a piece in its slot.
                    // The run starts at the slot after the backward walk stopped, so a run that
                    // wraps past 0 starts before i. For example, a start at slot 3 gives -35.
                    segmentHolder.transform.localEulerAngles = new Vector3(0, -((up + 1) % 36 * 10) - 5, 0);
                    segmentHolder.transform.localScale = Vector3.one;

                    // Piece prefab per ring index, such as Border_0 for ring 0.
                    string prefabResPath = borderPath + r.ToString();
					if(!Singleton<GameManager>.Instance.Is_NearMiss)
                    {

                        //normal
                        for (int j = 0; j < partNum; j++)
                        {
                            GameObject circleSmall = Instantiate(Resources.Load(prefabResPath)) as GameObject;
                            circleSmall.transform.parent = segmentHolder.transform;
                            circleSmall.transform.localPosition = Vector3.zero;

                            circleSmall.transform.GetChild(0).transform.localPosition = new Vector3(CurR + CircleW * 0.5F, 0.05F, 0);
                            circleSmall.transform.localEulerAngles = new Vector3(0, -(j * 10) - 5, 0);
                        }
                    }
					else
                    {
                        // j = -1 and j = partNum are the slots just before and after the run,
                        // where near-miss caps go; the slots between get normal pieces.
                        for (int j = -1; j < partNum + 1; j++)
                        {
                           
                            if (j == -1 || j == partNum)
                            { 
                                if (!isTNT)
                                {
                                    GameObject circleSmall = Instantiate(Resources.Load(resPath + "NearPrefab")) as GameObject;
                                    circleSmall.transform.parent = segmentHolder.transform;
                                    circleSmall.transform.localPosition = Vector3.zero;

                                    circleSmall.transform.localEulerAngles = new Vector3(0, -(j * 10) - 5, 0);

                                        // Caps sit at CurR itself, without the half-width push
                                        // that pieces get.
                                        circleSmall.transform.GetChild(0).transform.localPosition = new Vector3( CurR, 0.05F, 0);
                                    // The two caps are mirrored: no turn at the start end, 180
                                    // degrees at the far end.
                                    if (j == -1)
                                    {
                                        circleSmall.transform.GetChild(0).transform.localRotation = Quaternion.Euler(Vector3.zero);
                                    }
                                    else
                                    {
                                        circleSmall.transform.GetChild(0).transform.localRotation = Quaternion.Euler(Vector3.up * 180);
                                    }
                                }
                                else
                                {
                                    // Cleared so only the first cap of the whole build, across all
                                    // rings, becomes TNT.
                                    isTNT = false;
                                    GameObject tnt = Instantiate(Resources.Load(resPath + "TNTPrefab" + r.ToString())) as GameObject;
                                    tnt.transform.parent = segmentHolder.transform;
                                    tnt.transform.localPosition = Vector3.zero;
                                    tnt.transform.localEulerAngles = new Vector3(0, -(j * 10) - 5, 0);

                                    tnt.transform.GetChild(0).transform.localPosition = new Vector3(CurR + 0.02F, 0.05F, 0);
                                }
                            }
                            else
                            {
                                GameObject circleSmall = Instantiate(Resources.Load(prefabResPath)) as GameObject;
                                circleSmall.transform.parent = segmentHolder.transform;
                                circleSmall.transform.localPosition = Vector3.zero;
                                circleSmall.transform.GetChild(0).transform.localPosition = new Vector3(CurR + CircleW * 0.5F, 0.05F, 0);
                                circleSmall.transform.localEulerAngles = new Vector3(0, -(j * 10) - 5, 0);
                            }
                        }
                    }	
				}

            }
            ring.AddComponent<RingRotator>();

            RingRotator rotator = ring.GetComponent<RingRotator>();
            RingList.Add(rotator);
            // Lifts the ring from the temporary -5 to 0.12, keeping x and z.
            rotator.transform.localPosition = new Vector3(rotator.transform.localPosition.x, 0.12F, rotator.transform.localPosition.z);
            // Starts the ring turning with the pattern's settings; the clear methods end it with
            // StopRotation.
            rotator.TestRotatation(pattern.RingList[r].rotationType, pattern.RingList[r].rotationDuration);
        }
    }

	/// <summary>
	/// Same steps as ClearRings. The null check skips entries whose objects were already destroyed,
	/// which Unity's equality treats as null.
	/// </summary>
	public void DestroyRingObjects()
	{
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

    public void BuildSelectedPattern()
    {
        RefreshTestLevel(SelectedPatterns[CurSelectIndex]);
    }

    public void RebuildCurrentPattern()
    {
        RefreshTestLevel(SelectedPatterns[CurSelectIndex]);
    }

    public void PreviewCurrentPattern()
    {
        RefreshTestLevel(SelectedPatterns[CurSelectIndex]);
    }

    public void ReloadPattern()
    {
        RefreshTestLevel(SelectedPatterns[CurSelectIndex]);
    }

    public void RespawnPattern()
    {
        RefreshTestLevel(SelectedPatterns[CurSelectIndex]);
    }

    public void ClearRingsFromSecond()
    {
        // Starts at index 1, so the first ring keeps turning and stays in the scene; after Clear
        // it is no longer in RingList, so no method here reaches it again.
        for (int i = 1; i < RingList.Count; i++)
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
	/// Stops each rotator before destroying its ring, whose holders and pieces go with it as
	/// children; emptying the list lets the next build start at ring 0.
	/// </summary>
	public void ClearRings()
	{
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
	

}
