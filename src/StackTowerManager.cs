/*
 * Builds, animates and removes a tower of stacked pieces for each level, using a style picked from
 * StackTowerArray. AssignTower must run first: it selects CurrentTower from a saved index and sets
 * the per-piece height step. AssignTowerNum then either builds the tower at once or, when pieces
 * are still standing, sinks and spins the old tower before rebuilding. InitializeStackTower
 * creates and sizes the pieces and places the engine or the slot machine, and StartEffect plays
 * the entry, which ends in OnTowerEnterFinished starting the spin pattern and ball input.
 * RemoveLast takes off one bottom piece per hit and lowers the tower, and tweens are grouped under
 * the ids Stack_1 (moves and flashes) and Stack_2 (spins) so later steps can kill them together.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using System;

public class StackTowerManager : Singleton<StackTowerManager>
{
    /// <summary>
    /// Style of the tower being built; set by AssignTower and read while building, on hits and for
    /// rotation, so it must be assigned before AssignTowerNum.
    /// </summary>
    public StackTower CurrentTower;

    public GameObject StackPrefab;

    //存储单个塔
    public List<GameObject> stackList = new List<GameObject>();

    //存储回收的塔
    public List<GameObject> DisablestackList = new List<GameObject>();

    /// <summary>
    /// Duration in seconds of the entry moves in StartEffect.
    /// </summary>
    float moveTime = 1.5f;

    //塔样式
    public List<StackTower> StackTowerArray;

    //默认位置
    public Vector3 defaultPos;

    //新位置
    Vector3 newPos;

    //每个Ctower的移动高度
    float spaceDiffInHeight;

    //塔移动曲线
    public AnimationCurve MoveCurve;

    //是否开始input input
    public bool isStackOut = false;

    //旋转方向 left or right 
    int stackRotateDir = 1;

    //旋转和移动方向 相同或不同
    int stackAngleDir = 1;

    /// <summary>
    /// Engine placed under the tower on normal levels; hidden on reward levels, where SlotObj is
    /// shown instead.
    /// </summary>
    public EngineSpawner StackEngineSp;

    //格子机
    public SlotMachine SlotObj;

    /// <summary>
    /// Handed to each piece's StackPrefabSpawner.Init together with the topmost-piece flag.
    /// </summary>
    public Material GoldMaterial;

    /// <summary>
    /// Parent of every instantiated piece; StartEffect lifts it 100 units when the entry animation
    /// plays.
    /// </summary>
    public AnimationTool ParentAnimation;

    /// <summary>
    /// Vertical offset of the engine from the tower's base position, 0.55 below it.
    /// </summary>
    float StackEngineDiff = -0.55f;

    //塔初始化
    [ContextMenu("InitStackList")]
    void InitStackList()
    {
        Debug.Log("init StackList");
        // Editor-only rebuild of the style list from the .asset files under
        // Assets/Resources/Tower; the list is emptied first so repeated runs do not duplicate
        // entries.
        StackTowerArray.Clear();

        string path = Application.dataPath + "/Resources/Tower";

        var keyFileDic = ResourceFileUtility.GetFilePathNamePathsDic(path, new string[] { "asset" });

        var valueGameSpDic = ResourceFileUtility.GetFileNameGameScriptableObjectDic(keyFileDic);

        Dictionary<string, ScriptableObject> keyGameSpDic = new Dictionary<string, ScriptableObject>();

        // Keeps only names found in both dictionaries; a name with no loaded object is logged as
        // an error and skipped.
        foreach (var item in keyFileDic)
        {
            var key = item.Key;
            if (!valueGameSpDic.ContainsKey(key))
            {
                Debug.LogError(key);
                continue;
            }
            keyGameSpDic.Add(key, valueGameSpDic[item.Key]);
        }

        foreach (var item in keyGameSpDic)
        {
            // The cast throws InvalidCastException if an asset in the folder is not a StackTower.
            StackTower tower = (StackTower)item.Value;
            StackTowerArray.Add(tower);
        }

        Debug.Log("init stack finish");
    }


    //清除塔
    public void ClearStack()
    {
        // Destroys both the pieces still standing and the removed ones kept in DisablestackList;
        // Unity defers the actual destruction to the end of the frame, so the lists are cleared to
        // drop the references at once.
        for (int i = 0; i < stackList.Count; i++)
        {
            Destroy(stackList[i]);
        }
        for (int i = 0; i < DisablestackList.Count; i++)
        {
            Destroy(DisablestackList[i]);
        }
        stackList.Clear();
        DisablestackList.Clear();
    }



    int currentTowerNumber;
    /// <summary>
    /// 分配塔
    /// </summary>
    public void AssignTowerNum(int currentTowerNumber)
    {
        // The count is stored so ReinitializeStackTower can rebuild with it after MoveStack's
        // tween.
        this.currentTowerNumber = currentTowerNumber;
        //目前有奖励塔
        if (stackList.Count > 0)
        {
            MoveStack();
            return;
        }
        // With no pieces left the new tower is built immediately.
        InitializeStackTower(currentTowerNumber);
    }

    int preTower = -1;

    /// <summary>
    /// 随机塔样式 0-10
    /// </summary>
    public void AssignTower()
    {

        // The saved value is the index of the style to use; the modulo keeps it in range if the
        // list is shorter, and an empty list throws DivideByZeroException here.
        preTower = SaveData.GetStackTower();
        preTower = preTower % StackTowerArray.Count;
        CurrentTower = StackTowerArray[preTower];
        // Starts the style with the _Light flash property at 0, the value RemoveLast's flash
        // returns to.
        CurrentTower.objmaterial.SetFloat("_Light", 0);
        // Height step per unit of y scale, used for stacking in InitializeStackTower and for
        // lowering in RemoveLast and MoveStack.
        spaceDiffInHeight = CurrentTower.DiffInHeight;
        SaveData.SetStackTower((preTower + 1) % StackTowerArray.Count);
        // When the saved index wraps to 0 the order is reshuffled, so each full pass visits every
        // style once in a new order; for example with 11 styles, using index 10 saves 0 and
        // reshuffles.
        if ((preTower + 1) % StackTowerArray.Count == 0)
        {
            ReSortTowerIndex();
        }
    }

    //塔移动
    void MoveStack()
    {
        // Sinks the tower over 1 second by one height step per remaining piece plus one, e.g. 3
        // pieces with step 0.5 lower it by 2; on completion ReinitializeStackTower rebuilds, and
        // InitializeStackTower clears the old pieces itself.
        transform.DOLocalMove(new Vector3(defaultPos.x, defaultPos.y - spaceDiffInHeight * (stackList.Count + 1), defaultPos.z), 1f, false).SetEase(Ease.OutSine).OnComplete(ClearStack).OnComplete(ReinitializeStackTower).SetId(1);

        // The one-turn spin is tagged Stack_2, so StartEffect's kill of that id stops it if it is
        // still running when the rebuild begins.
        transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetId("Stack_2");
    }
    public void ReSortTowerIndex()
    {
        // Shuffles by repeatedly drawing a random remaining entry and moving it to a new list, so
        // every style appears exactly once; the field then points to the new list and the old one
        // is left empty.
        var result = new List<StackTower>();

        int totalNum = StackTowerArray.Count;
        for (int i = 0; i < totalNum; i++)
        {
            var itemIndex = UnityEngine.Random.Range(0, StackTowerArray.Count);
            result.Add(StackTowerArray[itemIndex]);
            StackTowerArray.RemoveAt(itemIndex);
        }
        StackTowerArray = result;
    }
    /// <summary>
    /// Editor reorder in two passes: rotate each group of three consecutive styles by a pattern
    /// cycling through none, left and right, then lay out positions 0, 3, 6..., then 1, 4, 7...,
    /// then 2, 5, 8.... The rotation reads index+1 and index+2, so the count must be a multiple of
    /// three unless a trailing partial group falls on the no-rotation turn.
    /// </summary>
    [ContextMenu("ChangeStackSort")]
    void ChangeStackSort()
    {
        int interNum = 3;
        int index = 0;
        int t = 0;
        for (int i = 0; i < StackTowerArray.Count; i = i + interNum)
        {
            // t of 1 turns A,B,C into B,C,A; t of 2 turns it into C,A,B.
            if (t == 1)
            {
                StackTower tmp = StackTowerArray[index + 0];
                StackTowerArray[index + 0] = StackTowerArray[index + 1];
                StackTowerArray[index + 1] = StackTowerArray[index + 2];
                StackTowerArray[index + 2] = tmp;
            }
            else if (t == 2)
            {
                StackTower tmp = StackTowerArray[index + 0];
                StackTowerArray[index + 0] = StackTowerArray[index + 2];
                StackTowerArray[index + 2] = StackTowerArray[index + 1];
                StackTowerArray[index + 1] = tmp;
            }
            index += interNum;
            t = (t + 1) % interNum;
        }

        var preArr = new List<StackTower>();
        var subArr = new List<StackTower>();
        // Example with A to F: the first pass gives A,B,C,E,F,D and this pass gives A,E,B,F,C,D.
        for (int j = 0; j < interNum; j++)
        {
            // Clearing subArr does not touch preArr, since AddRange already copied the elements
            // into it.
            subArr.Clear();
            for (int i = 0; i < StackTowerArray.Count; i++)
            {
                if (i % interNum == j)
                {
                    subArr.Add(StackTowerArray[i]);
                }
            }
            preArr.AddRange(subArr);
        }
        StackTowerArray = preArr;
    }
    /// <summary>
    /// V-shaped profile over T pieces: the factor falls linearly from max at item 0 to step at item
    /// T/2 and climbs back after it. k uses integer T/2, so with T 10 and the defaults k is 0.06,
    /// item 2 gives 0.88, item 5 gives 0.7 and item 8 gives 0.88; for T below 2 the divisor is 0
    /// and k becomes infinity.
    /// </summary>
    public float GetTowerType1(int T, int item, float step = 0.7f, float max = 1)
    {
        float factor = 0;
        float k = (max - step) / (T / 2);
        if (item == (T / 2f))
        {
            factor = step;
        }
        else if (item < T / 2f)
        {
            factor = max - k * item;
        }
        else
        {
            factor = step + k * (item - T / 2);
        }
        return factor;
    }
    /// <summary>
    /// 奇偶变化
    /// </summary>
    public float GetTowerType3(int T, int item, float step = 0.7f, float max = 1)
    {
        // Alternates by index parity: even pieces get max, odd pieces get step.
        if (item % 2 == 0)
        {
            return max;
        }
        return step;
    }
    /// <summary>
    /// in 0.1f 周期
    /// </summary>
    public float GetTowerType2(int T, int item, float inter_ = 0.1f, float step = 0.7f, float max = 1)
    {
        // Counts down from max by inter_ per piece, wrapping the absolute value back into 0..max,
        // and mirrors values below step to 1 - t. With the defaults item 1 gives 0.9, item 5 gives
        // 0.5, and item 12 gives 0.2, mirrored to 0.8, so results stay above 0.3 and at most 1.
        float t = Mathf.Abs(max - (item * inter_));
        while (t > max)
        {
            t -= max;
        }
        if (t >= step)
        {
            return t;
        }
        return 1 - t;

    }
    public float GetTowerType4(int T, int item, float inter_ = 0.1f, float step = 0.7f, float max = 1)
    {
        // Counts up from step by inter_ per piece and wraps past max, mirroring values below step
        // as GetTowerType2 does. With the defaults item 2 gives 0.9, and item 5 gives 1.2, wrapped
        // to 0.2 and mirrored to 0.8.
        float t = Mathf.Abs(step + item * inter_);
        while (t > max)
        {
            t -= max;
        }
        if (t >= step)
        {
            return t;
        }
        return 1 - t;

    }
    /// <summary>
    /// 1 周期 + 0.3 randomInterNumber
    /// </summary>
    public float GetTowerType5(int T, int item)
    {

        // a and b are drawn from 1 to 7 on every call, so each piece is judged against its own
        // random cycle rather than one shared pattern; for example a 3, b 2 and item 8 gives 8 % 5
        // = 3, which is not below 3, so 0.7.
        int a = UnityEngine.Random.Range(1, 8);
        int b = UnityEngine.Random.Range(1, 8);
        item = item % (a + b);
        if (item < a)
        {
            return 1;
        }
        return 0.7f;

    }
    /// <summary>
    /// 随机比例
    /// </summary>
    public float GetRandomSize(float start, float end)
    {
        // Float overload of Random.Range, so the result can equal either bound.
        return UnityEngine.Random.Range(start, end);
    }
    public float GetRandomRange(float start, float end)
    {
        return UnityEngine.Random.Range(start, end);
    }
    //初始化移动到塔的下方
    /// <summary>
    /// 初始化塔
    /// </summary>
    void InitializeStackTower(int currentTowerNumber)
    {
        //每次随机决定角度
        //变换的旋转方向
        stackRotateDir = UnityEngine.Random.Range(0, 2) != 0 ? -1 : 1;
        //变换的大小方向
        stackAngleDir = UnityEngine.Random.Range(1, 3) != 1 ? -stackRotateDir : (stackRotateDir);
        //清除塔
        ClearStack();
        // The draws above make stackRotateDir -1 or 1 with equal odds, and stackAngleDir equal to
        // it when the second draw is 1 and opposite when it is 2.
        stackList = new List<GameObject>();
        // Input stays off until StartEffect's entry move completes and StartInput sets this back.
        isStackOut = false;

        // Rotation left from an earlier spin is cleared so piece angles start from zero.
        transform.localEulerAngles = Vector3.zero;
        // size persists across iterations, so a size mode matching none of the branches below
        // reuses the previous piece's value, starting from 1.
        float size = 1;
        float stackHeight = 0;
        bool isFixedHeight = CurrentTower.IsFixedHeight;
        // On reward levels no pieces are built; the slot machine is shown below instead.
        if (!Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel())
        {
            for (int currentTowerNumberIndex = 0; currentTowerNumberIndex < currentTowerNumber; currentTowerNumberIndex++)
            {
                // Pieces are parented to ParentAnimation, so the entry animation and that object's
                // offset move them together.
                GameObject obj = (GameObject)Instantiate(StackPrefab);
                obj.transform.parent = ParentAnimation.transform;
                // Index 0 is the bottom piece, and RemoveLast removes from index 0.
                stackList.Add(obj);
                //size逻辑
                #region
                {
                    //定高
                    if (CurrentTower.TowerSizeType == StackTower.TowerSizeMode.OneSameType)
                    {
                        // OneSameType ignores IsFixedHeight and uses a uniform scale of 1.
                        size = 1;
                        obj.transform.localScale = new Vector3(size, size, size);
                    }
                    else
                    {
                        //最大最小0.7/1
                        if (CurrentTower.TowerSizeType == StackTower.TowerSizeMode.RandomType)
                        {
                            size = GetRandomSize(0.7f, 1);
                        }
                        else if (CurrentTower.TowerSizeType == StackTower.TowerSizeMode.BigSmallFixedType) size = GetTowerType2(currentTowerNumber, currentTowerNumberIndex);
                        else if (CurrentTower.TowerSizeType == StackTower.TowerSizeMode.OneBigOneSmall) size = GetTowerType3(currentTowerNumber, currentTowerNumberIndex);
                        else if (CurrentTower.TowerSizeType == StackTower.TowerSizeMode.SmallBigFixedType) size = GetTowerType4(currentTowerNumber, currentTowerNumberIndex);
                        else if (CurrentTower.TowerSizeType == StackTower.TowerSizeMode.BigSmallInterRandom) size = GetTowerType5(currentTowerNumber, currentTowerNumberIndex);

                        // Fixed-height styles scale only x and z, keeping the prefab's y, so every
                        // piece takes the same height step.
                        if (isFixedHeight)
                        {
                            obj.transform.localScale = new Vector3(size, obj.transform.localScale.y, size);
                        }
                        else
                            obj.transform.localScale = new Vector3(size, size, size);
                    }

                    obj.transform.localPosition = new Vector3(0, stackHeight, 0);
                    // stackHeight stacks each piece on the previous one using its own y scale.
                    // Smaller pieces therefore sit closer together, and stackHeight ends as the full
                    // tower height.
                    stackHeight += spaceDiffInHeight * obj.transform.localScale.y;
                    // Each piece is turned by AngleY times its index; for example AngleY 10 with
                    // stackAngleDir -1 puts piece 3 at -30 degrees, giving a twisted stack.
                    obj.transform.localEulerAngles = new Vector3(0, (CurrentTower.AngleY) * currentTowerNumberIndex * stackAngleDir, 0);
                }
                #endregion
                int type = (int)CurrentTower.StackType;
                // The bool is true only for the topmost piece, the last one built.
                obj.GetComponent<StackPrefabSpawner>().Init(type, obj.transform, currentTowerNumberIndex == currentTowerNumber - 1, GoldMaterial);
            }
        }
        // With the entry effect the tower starts at defaultPos; otherwise it starts a full tower
        // height plus 1 below, and StartEffect's move raises it to defaultPos.
        if (Singleton<GameManager>.Instance.Is_TowerEffectShow)
            transform.localPosition = defaultPos;
        else
            transform.localPosition = new Vector3(defaultPos.x, defaultPos.y - stackHeight - 1, defaultPos.z);
        // newPos tracks the tower's target as pieces are removed, starting from the base position.
        newPos = defaultPos;
        if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel())
        {
            ObjectUtil.SetActiveRecursive(StackEngineSp.gameObject, false);
            ObjectUtil.SetActiveRecursive(SlotObj.gameObject, true);
            // The slot machine sits 0.59 forward of the tower and faces the base's stack point
            // turned 180 degrees; StartEffect moves it to the same offset from defaultPos.
            SlotObj.transform.localPosition = transform.localPosition + Vector3.forward * 0.59f;
            SlotObj.transform.localRotation = Quaternion.Euler(Singleton<BaseManager>.Instance.GetCurBase().StackPos.eulerAngles + Vector3.up * 180);
        }
        else
        {
            // The engine is set up for the current base before being shown, and is turned 45
            // degrees from the base's stack point below.
            StackEngineSp.SetEngine(Singleton<BaseManager>.Instance.GetCurBase());
            ObjectUtil.SetActiveRecursive(SlotObj.gameObject, false);
            ObjectUtil.SetActiveRecursive(StackEngineSp.gameObject, true);
            //有动画 确定在第一个消除后的那个位置
            if (Singleton<GameManager>.Instance.Is_TowerEffectShow)
            {

                StackEngineSp.transform.localPosition = defaultPos + Vector3.up * StackEngineDiff;
            }
            else
            {
                // Without the effect the engine starts under the lowered tower and follows it up
                // in StartEffect.
                StackEngineSp.transform.localPosition = transform.localPosition + Vector3.up * StackEngineDiff;
            }
            StackEngineSp.transform.localRotation = Quaternion.Euler(Singleton<BaseManager>.Instance.GetCurBase().StackPos.eulerAngles + 45 * Vector3.up);
        }
        // StartEffect tweens from the positions set above, so it runs last.
        StartEffect();
    }

    public void StopRotation()
    {
        // Rotate type wholeRot, and any type at low quality, spins the whole tower, while the other types
        // spin each piece, so the tweens to kill depend on the type.
        if (CurrentTower.TowerRotateType == StackTower.TowerRotateMode.wholeRot || !QualityManager.IsQualityEnabled)
        {
            transform.DOKill();
            transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            for (int i = 0; i < stackList.Count; i++)
            {
                stackList[i].transform.DOKill();
            }
        }
    }

    /// <summary>
    /// 塔进入 1.5s 移动
    /// </summary>
    public void StartEffect()
    {
        // This move shares id Stack_1 with the slot and engine moves, so a hit in RemoveLast stops
        // them all; only this move's completion turns input on through StartInput.
        transform.DOLocalMove(defaultPos, moveTime).SetEase(MoveCurve).OnComplete(StartInput).SetId("Stack_1");

        // On reward levels the slot machine's move ends in StartSlot.
        if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel())
        {
            //格子机
            SlotObj.transform.DOLocalMove(defaultPos + Vector3.forward * 0.59f, moveTime).SetEase(MoveCurve).OnComplete(StartSlot).SetId("Stack_1");


        }
        else
        {
            StackEngineSp.transform.DOLocalMove(defaultPos + Vector3.up * StackEngineDiff, moveTime).SetEase(MoveCurve).SetId("Stack_1");
        }

        // Stops the spin MoveStack may have started before a new Stack_2 rotation is added below.
        DOTween.Kill("Stack_2");
        //当前有入场特效
        if (Singleton<GameManager>.Instance.Is_TowerEffectShow)
        {
            // Pieces start 100 units up; PlayTowerEntry runs 0.5 seconds later through Invoke,
            // which finds the method by name.
            ParentAnimation.transform.localPosition = Vector3.up * 100;
            Invoke("PlayTowerEntry", 0.5f);
        }
        else
        {
            // Without the effect the tower spins one extra turn over 2 seconds, and
            // OnTowerEnterFinished runs at the end.
            transform.DOLocalRotate(new Vector3(0, (360 + transform.eulerAngles.y) * stackRotateDir, 0), 2, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).OnComplete(OnTowerEnterFinished).SetId("Stack_2");
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Each session starts with a shuffled style order and saved index 0.
        ReSortTowerIndex();
        SaveData.SetStackTower(0);
    }

    protected override void InitSecondStage()
    {
        base.Awake();
        ReSortTowerIndex();
        // Reshuffles as well but saves index 1, so the next AssignTower takes the second style of
        // the new order.
        SaveData.SetStackTower(1);
    }
    /// <summary>
    /// 开始塔移动
    /// </summary>
    public void StartInput()
    {
        isStackOut = true;
    }

    /// <summary>
    /// 修修正本关Engine
    /// </summary>
    public void EngineSetNext()
    {
        // Acts only on non-reward levels with the entry effect, placing the engine at the current
        // base's StackPos position plus the offset, turned 45 degrees.
        if (!Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel() && Singleton<GameManager>.Instance.Is_TowerEffectShow)
        {
            StackEngineSp.SetEngine(Singleton<BaseManager>.Instance.GetCurBase());
            ObjectUtil.SetActiveRecursive(StackEngineSp.gameObject, true);
            StackEngineSp.transform.localPosition = Singleton<BaseManager>.Instance.GetCurBase().StackPos.position + Vector3.up * StackEngineDiff;
            StackEngineSp.transform.localRotation = Quaternion.Euler(Singleton<BaseManager>.Instance.GetCurBase().StackPos.eulerAngles + 45 * Vector3.up);
        }
    }

    /// <summary>
    /// 暂停旋转 暂停Engine
    /// </summary>
    public void StopEngine(bool IsSetNext)
    {
        // Kills the engine's tweens before hiding it, so an unfinished StartEffect move stops;
        // IsSetNext then re-places it for the current base.
        StackEngineSp.transform.DOKill();

        ObjectUtil.SetActiveRecursive(StackEngineSp.gameObject, false);
        //有段位奖励时, 重置Base坐标
        if (IsSetNext)
        {
            EngineSetNext();
        }
    }
    public void SlotShowRewardEffect()
    {
        SlotObj.PlayRewardEffect();
    }

    /// <summary>
    /// Forwards to the same SlotMachine call as SlotShowRewardEffect.
    /// </summary>
    public void PlaySlotRewardEffect()
    {
        SlotObj.PlayRewardEffect();
    }

    void RotateTower1()
    {
        // Even-indexed pieces turn one way and odd ones the other, each a full turn every 5
        // seconds without end; LocalAxisAdd adds to each piece's own twist angle instead of
        // replacing it.
        for (int i = 0; i < stackList.Count; i++)
        {

            if (i % 2 != 0)
            {
                float totalT = 5;
                stackList[i].transform.DOLocalRotate(new Vector3(0, -360 * stackRotateDir, 0), totalT, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
            }
            else
            {
                float totalT = 5;
                stackList[i].transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), totalT, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
            }
        }
    }
    /// <summary>
    /// 交替运动
    /// </summary>
    void RotateTower3()
    {
        // Only pieces 0, 3, 6... spin, with direction alternating per spinning piece since (i + 1)
        // / 3 is 0, 1, 2 for i 0, 3, 6. Larger pieces spin slower: x scale 1 takes 2 + 3 = 5
        // seconds a turn, 0.7 takes 2 + 0.4 * 3 = 3.2.
        for (int i = 0; i < stackList.Count; i++)
        {

            if (i % 3 == 0)
            {
                float totalT = 2f + (stackList[i].transform.localScale.x - 0.5f) / (1f - 0.5f) * 3;
                if ((i + 1) / 3 % 2 == 0)
                {
                    stackList[i].transform.DOLocalRotate(new Vector3(0, -360 * stackRotateDir, 0), totalT, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
                }
                else
                {
                    stackList[i].transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), totalT, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
                }
            }
        }
    }

    //快慢规律运动
    void RotateTower4()
    {
        // The pattern is drawn once per tower: within each cycle of left + right pieces, the first
        // left pieces turn in 1 second and the rest in 5; for example left 2, right 3 makes pieces
        // 0, 1, 5, 6 fast and 2 to 4 slow.
        int left = UnityEngine.Random.Range(1, 8);
        int right = UnityEngine.Random.Range(1, 8);
        for (int i = 0; i < stackList.Count; i++)
        {
            int item_leftRight = i % (left + right);
            float totalT = 5;
            if (item_leftRight < left)
            {
                totalT = 1;
            }
            stackList[i].transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), totalT, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
        }
    }

    //左右方向不同 相同 随机
    void RotateTower5()
    {
        // Same cycle as RotateTower4 but choosing direction instead of speed; it writes the shared
        // stackRotateDir, leaving it at the last piece's direction for later users such as
        // MoveStack.
        int left = UnityEngine.Random.Range(1, 8);
        int right = UnityEngine.Random.Range(1, 8);
        for (int i = 0; i < stackList.Count; i++)
        {
            int item_leftRight = i % (left + right);
            float totalT = 5;
            if (item_leftRight < left)
            {
                stackRotateDir = 1;
            }
            else
            {
                stackRotateDir = -1;
            }
            stackList[i].transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), totalT, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
        }
    }

    /// <summary>
    /// 开始下一关计算
    /// </summary>
    void OnTowerEnterFinished()
    {
        // Both entry paths, the 2-second spin and PlayTowerEntry, end here; the entry spin is
        // killed and the angle reset so the steady rotation starts from zero.
        DOTween.Kill("Stack_2");
        StackEngineSp.HideTowerInEffect();
        transform.localEulerAngles = Vector3.zero;

        // At low quality every style falls back to the whole-tower spin, matching the check in
        // StopRotation.
        if (CurrentTower.TowerRotateType == StackTower.TowerRotateMode.wholeRot || !QualityManager.IsQualityEnabled)
        {
            //正常状态下 匀速旋转
            transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
        }
        else if (CurrentTower.TowerRotateType == StackTower.TowerRotateMode.LeftRightInter)
        {

            RotateTower1();

        }
        else if (CurrentTower.TowerRotateType == StackTower.TowerRotateMode.InterTwoMove)
        {

            RotateTower3();
        }
        else if (CurrentTower.TowerRotateType == StackTower.TowerRotateMode.FastLowInter)
        {

            RotateTower4();
        }
        else if (CurrentTower.TowerRotateType == StackTower.TowerRotateMode.LeftRightRandomInter)
        {

            RotateTower5();
        }
        // Firing and ball input start only once the tower has finished entering.
        Singleton<PlayerController>.Instance.CurrentTank.SetFireLineEffect(true);

        //动画结束
        Singleton<BallFireController>.Instance.StartInput();
    }


    //移除最后一个
    public void RemoveLast()
    {
        //判断是不是最后一个了

        if (stackList.Count > 0)
        {
            // Takes index 0, the bottom piece, and keeps it in DisablestackList so ClearStack can
            // destroy it later.
            var item = stackList[0].gameObject;
            stackList.RemoveAt(0);
            DisablestackList.Add(item);
            //在飞行起点生成带特效的代替塔

            if (stackList.Count == 0)
            {
                //特殊处理对于连击得币的表现
                int EndCoin = Singleton<LevelPatternManager>.Instance.GetRewardCoin(SaveData.GetCurLevel());
                // At low quality no effect or sound plays; the reward amount goes straight to the
                // HUD update.
                if (QualityManager.IsQualityEnabled)
                {
                    Singleton<BallEffectManager>.Instance.PlayRewardBaseEffect(CurrentTower.objmesh, item.transform.eulerAngles.y, defaultPos, item.transform.localScale, EndCoin);
                    Singleton<SoundManager>.Instance.PlayBombSound();
                }
                else
                {
                    Singleton<UIManager>.Instance.hudui.UpdateCoin(EndCoin);
                }
            }
            else
            {
                // Any other hit plays the hit particles at the base position with the removed
                // piece's angle and scale.
                Singleton<BallEffectManager>.Instance.Play_RightHit_Particle(CurrentTower.objmesh, CurrentTower.objParticlematerial, item.transform.eulerAngles.y, defaultPos, item.transform.localScale);
            }

            float clearEffectTime = 0.1f;
            // Stopping Stack_1 ends any entry move or earlier drop still running, so only one move
            // targets the tower.
            DOTween.Kill("Stack_1");
            // The drop equals the removed piece's height step, read before the shrink tween below;
            // with step 0.5 and y scale 0.8 the tower lowers by 0.4, the gap that piece filled.
            newPos = newPos - new Vector3(0, spaceDiffInHeight * item.transform.localScale.y, 0);
            transform.DOLocalMove(newPos, clearEffectTime).SetEase(Ease.InOutSine).SetId("Stack_1");
            if (QualityManager.IsQualityEnabled)
            {
                // The flash sets _Light to 0, ramps to 0.5 over 0.1 seconds and resets to 0; it
                // also carries Stack_1, so the next hit cuts it short.
                CurrentTower.objmaterial.SetFloat("_Light", 0f);
                CurrentTower.objmaterial.DOFloat(0.5f, "_Light", 0.1f).SetId("Stack_1").OnComplete(delegate ()
                {
                    CurrentTower.objmaterial.SetFloat("_Light", 0f);
                });
            }
            // The piece shrinks to zero over the same 0.1 seconds and is then deactivated, not
            // destroyed.
            item.transform.DOScale(Vector3.zero, clearEffectTime).SetEase(Ease.Linear).OnComplete(delegate ()
            {
                ObjectUtil.SetActiveRecursive(item.gameObject, false);
            });
        }
    }

    void HideSlot()
    {
        SlotObj.transform.DOKill();
        ObjectUtil.SetActiveRecursive(SlotObj.gameObject, false);
    }

    /// <summary>
    /// 格子机开始运动
    /// </summary>
    void StartSlot()
    {
        SlotObj.SlotStart();
    }

    void PlayTowerEntry()
    {
        // Plays Tower_In_A on ParentAnimation with two callbacks: the first fades _Lighting to 0
        // over 0.3 seconds, the second finishes the entry through OnTowerEnterFinished.
        ParentAnimation.PlayAnimator("Tower_In_A", delegate
        {
            CurrentTower.objmaterial.DOKill();
            CurrentTower.objmaterial.DOFloat(0, "_Lighting", 0.3f);
        }, delegate
        {
            OnTowerEnterFinished();
        });

        StackEngineSp.ShowTowerInEffect();
        // _Lighting starts at 1 right after the animation begins; it is a separate shader property
        // from the _Light used for hit flashes.
        CurrentTower.objmaterial.SetFloat("_Lighting", 1f);
    }

    //塔重排
    void ReinitializeStackTower()
    {
        // Rebuilds with the count stored by AssignTowerNum; runs when MoveStack's sink completes.
        InitializeStackTower(currentTowerNumber);
    }
}
