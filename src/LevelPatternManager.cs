/*
 * Builds each level as a short run of ring-pattern sub-levels drawn from four difficulty pools,
 * and hands out per-sub-level hit counts, reward flags and coin amounts. CreateNewLevel seeds
 * Unity's random generator from the saved level plus a clock value captured in Start, then
 * CreateSubLevelCount and SetPatterns run in that order. CreateSubLevelCount destroys the previous
 * clones, resets currentPatternNo and fixes subLevelCount. SetPatterns sizes every per-sub-level
 * array from that count and fills it. Gameplay then reads the arrays at currentPatternNo, which
 * CheckLevelClear advances. InitPatterns fills the pools from prefabs ahead of time.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPatternManager : Singleton<LevelPatternManager>
{
    // 每个模式对应的难度列表
    public List<PresetPattern> EasyPatterns;
    public List<PresetPattern> MediumPatterns;
    public List<PresetPattern> HardPatterns;
    public List<PresetPattern> ExpertPatterns;
	/// <summary>
	/// Instantiated clones for the current level, one per sub-level; an entry can stay null when a
	/// branch of SetPatterns fills fewer slots than subLevelCount.
	/// </summary>
	public PresetPattern[] SelectedPatterns;
    public int[] HitValuesArray;
    public int[] RewardHitValuesArray;
    public bool[] RewardLevelArray;
    public int subLevelCount;
    public int currentPatternNo;
    /// <summary>
    /// Second of the wall clock at Start (0..59), added to the level to form the seed.
    /// </summary>
    int RandomSeed;

    // 初始化设置各个难度对应的Ring模式
    [ContextMenu("InitPatterns")]
    void InitPatterns() {

        // Editor-only helper run from the inspector context menu; the lists are cleared first, so
        // running it again does not duplicate entries.
        Debug.Log("init Patterns");
        // 各个难度预制体
        EasyPatterns.Clear();
        MediumPatterns.Clear();
        HardPatterns.Clear();
        ExpertPatterns.Clear();
        // The position in this array decides the target list: 0 Easy, 1 Medium, 2 Hard, 3 Expert.
        string[] Diffculty = new string[] { "Easy", "Medium", "Hard", "Expert" };
        string filepath = Application.dataPath + "/Resources/Data/Ring/";
        for (int i = 0; i < Diffculty.Length; i++) 
        {
            // 获取地址字典
            Dictionary<string, string> pathsByName = ResourceFileUtility.GetFilePathNamePathsDic(filepath + Diffculty[i], new string[] { "prefab" });
            //资源不在内存中，让资源回到内存
            Dictionary<string, GameObject> loadedByName = ResourceFileUtility.GetFileNameGameObjDic(pathsByName);
            Dictionary<string, GameObject> patternsByName = new Dictionary<string, GameObject>();
            //资源分类     类型化
            foreach (KeyValuePair<string, string> item in pathsByName)
            {
                string fileName = item.Key;
                // A file found on disk but not loaded is logged by name and left out of the pool.
                if (!loadedByName.ContainsKey(fileName)) 
                {
                    Debug.LogError(fileName);
                    continue;
                }
                patternsByName.Add(fileName, loadedByName[item.Key]);
            }
            foreach (KeyValuePair<string, GameObject> item in patternsByName) 
            {
                PresetPattern config = item.Value.GetComponent<PresetPattern>();
                if (i == 0) {
                    EasyPatterns.Add(config);
                }
                else if (i == 1) {
                    MediumPatterns.Add(config);
                }
                else if (i == 2) {
                    HardPatterns.Add(config);
                }
                else if (i == 3) {
                    ExpertPatterns.Add(config);
                }
            }
        }
        Debug.Log("init Patterns finish");
    }
    public int GetCurrentRewardHitValue()
    {
        // Indexed by currentPatternNo, so it is valid only after SetPatterns has sized the arrays
        // for the current level.
        return RewardHitValuesArray[currentPatternNo];
    }

    public PresetPattern GetCurrentPattern()
    {
        return SelectedPatterns[currentPatternNo];
    }
    // 创建一个新的等级
    public void CreateNewLevel()
    {
        // The same level in the same session gives the same seed and so the same pattern picks.
        // For example, level 12 with RandomSeed 30 gives seed 42.
        UnityEngine.Random.seed = SaveData.GetCurLevel() + RandomSeed;
        // Must run before SetPatterns, because SetPatterns allocates its arrays from
        // subLevelCount.
        CreateSubLevelCount();
        SetPatterns();
    }

    public int GetRewardCoin(int level)
    {
        // Tiers come from levelList: below 7 and below 22 both give 5..10, then 10..15 below 50,
        // 15..20 below 100, and 20..25 from 100 on. The upper bound of the int Range is exclusive.
        if (level < levelList[0])
        {
            return UnityEngine.Random.Range(5, 11);
        }
        if (level < levelList[1])
        {
            return UnityEngine.Random.Range(5, 11);
        }
        if (level < levelList[2])
        {
            return UnityEngine.Random.Range(10, 16);
        }
        if (level < levelList[3])
        {
            return UnityEngine.Random.Range(15, 21);
        }
        return UnityEngine.Random.Range(20, 26);
    }

    void Start()
    {
        // Captured once per session, so every CreateNewLevel call in the session shares it.
        RandomSeed = System.DateTime.Now.Second;
    }

    public bool CheckLevelClear()
    {
        // On the last sub-level it reports clear without advancing. With subLevelCount 3, the
        // calls go 0→1 false, 1→2 false, then true.
        if (currentPatternNo >= subLevelCount-1)
        {
            return true;
        }
        currentPatternNo++;
        return false;
    }
    //  ---基本难度、特殊难度  
	//    1、基本难度 设置
    PresetPattern InitEasyNormalPattern(int fixedIndex = -1)
    {       
        PresetPattern returnValue = null;
        // A fixed index picks a known prefab and sets rotationType 0 on every ring; a random pick
        // sets rotationType 1.
        if (fixedIndex != -1)
        {
            GameObject pageObject = Instantiate(EasyPatterns[fixedIndex].gameObject) as GameObject;
            returnValue = pageObject.GetComponent<PresetPattern>();
            for (int i = 0; i < returnValue.RingList.Count; i++)
            {               
                returnValue.RingList[i].rotationType = 0;
            }    
        }
        //    不是定值1、2  
        else
        {
            GameObject pageObject = Instantiate(EasyPatterns[UnityEngine.Random.Range(0, EasyPatterns.Count)].gameObject) as GameObject;
            returnValue = pageObject.GetComponent<PresetPattern>();
            for (int i = 0; i < returnValue.RingList.Count; i++)
            {               
                returnValue.RingList[i].rotationType = 1;
            }
        }
        // 3、增加壁球个数
        returnValue.HitCounter = UnityEngine.Random.Range(38, 45);
        returnValue.HitCounter += UnityEngine.Random.Range(9, 18);
        if (!QualityManager.IsQualityEnabled)
        {
            returnValue.HitCounter = UnityEngine.Random.Range(5, 12);
        }
        return returnValue;
    }
    public int GetAllHitValue()
    {       
        // A reward sub-level uses a flat base of 36 instead of its stored hit value.
        // RewardHitValuesArray entries start at 0 when SetPatterns allocates them.
        if (RewardLevelArray[currentPatternNo])
        {
            return 36 + RewardHitValuesArray[currentPatternNo];
        }
        return HitValuesArray[currentPatternNo] + RewardHitValuesArray[currentPatternNo];      
    }
    // 中等难度
    PresetPattern InitEasyMedianPattern() {
        PresetPattern returnValue = null;
        // Two chances in three take a Medium prefab. Otherwise an easy pattern is reused with
        // every rotationDuration scaled by 0.95 and truncated, for example 100 becomes 95.
        if (UnityEngine.Random.Range(0, 3) != 0)
        {
            GameObject pageObject = Instantiate(MediumPatterns[Random.Range(0, MediumPatterns.Count)].gameObject) as GameObject;
            // 获取当前难度的中点类型
            returnValue = pageObject.GetComponent<PresetPattern>();
        }
        else {
            returnValue = InitEasyNormalPattern(-1);
            // 缩短下一个特殊难度时间
            for (int i = 0; i < returnValue.RingList.Count; i++) {
                returnValue.RingList[i].rotationDuration = (int)(returnValue.RingList[i].rotationDuration * 0.95f);
            }
        }
        for (int i = 0; i < returnValue.RingList.Count; i++) {
            // Overwrites the rotationType 1 set by the easy fallback, so every result of this
            // method carries type 2.
            returnValue.RingList[i].rotationType = 2;
        }
        // Replaces any count the easy fallback set; the total is 38..52, or 5..11 with quality
        // disabled.
        returnValue.HitCounter = UnityEngine.Random.Range(32, 42);
        returnValue.HitCounter += UnityEngine.Random.Range(6, 12);
        if (!QualityManager.IsQualityEnabled)
        {
            returnValue.HitCounter = UnityEngine.Random.Range(5, 12);
        }
        return returnValue;
    }
    public int GetSlotRewardCoin(int level)
    {
        // Same level tiers as GetRewardCoin with higher amounts: 20..25, 25..30, 30..35, 35..40,
        // then 45..50 from level 100 on.
        if (level < levelList[0])
        {
            return UnityEngine.Random.Range(20, 26);
        }
        if (level < levelList[1])
        {
            return UnityEngine.Random.Range(25, 31);
        }
        if (level < levelList[2])
        {
            return UnityEngine.Random.Range(30, 36);
        }
        if (level < levelList[3])
        {
            return UnityEngine.Random.Range(35, 41);
        }
        return UnityEngine.Random.Range(45, 51);
    }
	//要设置的模式
    public void SetPatterns()
    {
        int level = SaveData.GetCurLevel();
        // All four arrays are rebuilt at the size from CreateSubLevelCount; each branch below
        // writes indices 0 and 1, which relies on that count being at least 2.
        SelectedPatterns = new PresetPattern[subLevelCount];
        HitValuesArray = new int[subLevelCount];
        RewardHitValuesArray = new int[subLevelCount];
        RewardLevelArray = new bool[subLevelCount];
		//简单难度            循环
        if (level<=1)
        {
            SelectedPatterns[0] = InitEasyNormalPattern(0);
            SelectedPatterns[1] = InitEasyNormalPattern(1);
        }
        else if (level<3)
        {
            SelectedPatterns[0] = InitEasyNormalPattern(Random.Range(1,3));
            // Fixed indices up to 9 here, so EasyPatterns needs at least 10 entries for this
            // branch.
            SelectedPatterns[1] = InitEasyNormalPattern(Random.Range(2, 10));
        }
        else if (level<10)
        {
            for (int i = 0; i < subLevelCount; i++)
            {
                SelectedPatterns[i] = InitEasyNormalPattern(-1);
            }
        }
        else if (level<20)
        {
            SelectedPatterns[0] = InitEasyNormalPattern(-1);
            SelectedPatterns[1] = InitEasyNormalPattern(-1);
            for (int i = 2; i < subLevelCount; i++)
            {
                SelectedPatterns[i] = InitEasyMedianPattern();
            }
        }
        else if (level<30)
        {
            SelectedPatterns[0] = InitEasyNormalPattern(-1);
            for (int i = 1; i < subLevelCount; i++)
            {
                // Even odds per slot between a medium and an easy pattern.
                if (UnityEngine.Random.Range(0, 2) != 0)
                {
                    SelectedPatterns[i] = InitEasyMedianPattern();
                }
                else
                {
                    SelectedPatterns[i] = InitEasyNormalPattern(-1);
                }
            }
        }
        else if (level<40)
        {
            SelectedPatterns[0] = InitEasyNormalPattern(-1);
            SelectedPatterns[1] = InitEasyMedianPattern();
            for (int i = 2; i < subLevelCount; i++)
            {
                SelectedPatterns[i] = GetHardMedianPattern();
            }
        }
        else if (level<50)
        {
            SelectedPatterns[0] = InitEasyNormalPattern(-1);
            SelectedPatterns[1] = InitEasyMedianPattern();
            for (int i = 2; i < subLevelCount; i++)
            {
                // For levels 40..49: 0..4 medium (50%), 5..7 hard (30%), 8..9 expert (20%).
                int randomLevel = UnityEngine.Random.Range(0, 10);
                if (randomLevel < 5)
                {
                    SelectedPatterns[i] = InitEasyMedianPattern();
                }
                else if (randomLevel >= 8)
                {
                    SelectedPatterns[i] = GetExpertMedianPattern();
                }
                else
                {
                    SelectedPatterns[i] = GetHardMedianPattern();
                }
            }
        }
        else if (level >= 60) {
            SelectedPatterns[0] = InitEasyNormalPattern(-1);
            SelectedPatterns[1] = InitEasyMedianPattern();
            for (int i = 2; i < subLevelCount; i++) {
                // For levels 60 and up: 0..3 medium (40%), 4..6 hard (30%), 7..9 expert (30%).
                int randomLevel = UnityEngine.Random.Range(0, 10);
                if (randomLevel < 4) {
                    SelectedPatterns[i] = InitEasyMedianPattern();
                }
                //30% 专家模式概率
                else if (randomLevel >= 7) {
                    SelectedPatterns[i] = GetExpertMedianPattern();
                }
                else {
                    SelectedPatterns[i] = GetHardMedianPattern();
                }
            }
        }
        else
        {
            SelectedPatterns[0] = InitEasyNormalPattern(-1);
            SelectedPatterns[1] = InitEasyMedianPattern();
            for (int i = 2; i < subLevelCount; i++)
            {
                int randomLevel = UnityEngine.Random.Range(0, 10);
                if (randomLevel < 4)
                {
                    SelectedPatterns[i] = InitEasyMedianPattern();
                }
                else if (randomLevel >= 8)
                {
                    SelectedPatterns[i] = GetExpertMedianPattern();
                }
                else
                {
                    SelectedPatterns[i] = GetHardMedianPattern();
                }
            }
        }
        // 获取碰撞次数
        for (int i = 0; i < subLevelCount; i++)
        {
            // A null slot keeps the default hit value 0.
            if(SelectedPatterns[i] == null) {
                continue;
            }
            HitValuesArray[i] = SelectedPatterns[i].HitCounter;
        }
        //奖励
        for (int i = 0; i < subLevelCount; i++) {
            RewardLevelArray[i] = false;
            //最后一关 有奖励 加到最后
            if (i == subLevelCount-1 && IsHasRewardLevel(level))
            {               
                RewardLevelArray[i] = true;                      
            }
        }       
    }
    PresetPattern GetHardMedianPattern() {
        PresetPattern returnValue = null;
        // Same two-in-three split as the medium method. The fallback scales durations by 0.965 on
        // top of whatever the medium path already applied, so an easy-derived hard pattern is
        // scaled 0.95 and then 0.965.
        if (UnityEngine.Random.Range(0, 3) != 0)
        {
            GameObject pageObject = Instantiate(HardPatterns[Random.Range(0, HardPatterns.Count)].gameObject) as GameObject;
            // 获取当前难度的中点类型
            returnValue = pageObject.GetComponent<PresetPattern>();
        }
        else {
             returnValue = InitEasyMedianPattern();
            // 缩短下一个特殊难度时间
            for (int i = 0; i < returnValue.RingList.Count; i++) {
                returnValue.RingList[i].rotationDuration = (int)(returnValue.RingList[i].rotationDuration * 0.965f);
            }
        }
        for (int i = 0; i < returnValue.RingList.Count; i++) {
            returnValue.RingList[i].rotationType = 3;
        }
        // Total 29..42, or 5..11 with quality disabled. The nested fallback also draws its own
        // counts first, which shifts the seeded sequence.
        returnValue.HitCounter = UnityEngine.Random.Range(25, 35);
        returnValue.HitCounter += UnityEngine.Random.Range(4, 9);
        if (!QualityManager.IsQualityEnabled)
        {
            returnValue.HitCounter = UnityEngine.Random.Range(5, 12);
        }
        return returnValue;
    }
	//碰撞次数
    public int GetCurrentHitValue()
    {
        return HitValuesArray[currentPatternNo];       
    }
	//是否有奖励
    public bool GetCurrentRewardLevel(int index = -1)
    {
        if (index == -1)
        {
            // Only the implicit-index form guards against an empty array; an explicit index is
            // used as given.
            if (RewardLevelArray.Length <= 0)
            {
                return false;
            }
            return RewardLevelArray[currentPatternNo];
        }
        return RewardLevelArray[index];
    }
    /// <summary>
    /// Level thresholds shared by both coin tables and IsHasRewardLevel.
    /// </summary>
    int[] levelList = new int[] { 7, 22, 50, 100 };
    /// <summary>
    /// Reward spacing per tier; the fifth entry covers levels from 100 on.
    /// </summary>
    int[] RewardLevelInter = new int[] { 2,3,4,5,6 };

    // 难度层数
    public void CreateSubLevelCount()
    {
        // 清除以前的额度模式
        for (int i = 0; i < SelectedPatterns.Length; i++)
        {
            // Clones are destroyed before currentPatternNo resets, so objects from the previous
            // level do not pile up.
            if (SelectedPatterns[i] != null)
            {
                GameObject.Destroy(SelectedPatterns[i].gameObject);
            }
        }
        currentPatternNo = 0;
        int level = SaveData.GetCurLevel();
        // Outside progression: up to level 10 gives 2, levels 11..30 give 2..3, and above 30 gives
        // 2..4.
        if (!Singleton<GameManager>.Instance.Is_Progression)
        {
            if (level <= 10)
            {
                subLevelCount = 2;
            }
            else if (level > 30)
            {
                subLevelCount = UnityEngine.Random.Range(2, 5);
            }
            else
            {
                subLevelCount = UnityEngine.Random.Range(2, 4);
            }
        }
        else
        {
            // In progression: up to level 5 gives 2, 6..20 gives 3, 21..40 gives 4, and above 40
            // gives 5.
            if (level <= 5)
            {
                subLevelCount = 2;
            }
            else if (level <= 20)
            {
                subLevelCount = 3;
            }
            else if (level > 40)
            {
                subLevelCount = 5;
            }
            else
            {
                subLevelCount = 4;
            }
        }
        // 获取一个奖励关
        if (IsHasRewardLevel(level))
        {
            // For example, progression level 9 has a base of 3, is a reward level, and ends with 4
            // sub-levels.
            subLevelCount++;
        }
    }
    // 是否有奖励关
    public bool IsHasRewardLevel(int level)
    {
        // With quality disabled, no level is a reward level.
        if (QualityManager.IsQualityEnabled)
        {
            // 1-7
            if (level < levelList[0])
            {
                // Below 7, even levels qualify, for example 2, 4 and 6.
                if (level % RewardLevelInter[0] == 0)
                {
                    return true;
                }
            }
            //7-22
            else if (level < levelList[1])
            {
                // Levels 7..21 qualify when (level-7)%3 is 2, giving 9, 12, 15, 18 and 21.
                if ((level - levelList[0]) % RewardLevelInter[1] == RewardLevelInter[1] - 1)
                {
                    return true;
                }
            }
            //22-50
            else if (level < levelList[2])
            {
                // Levels 22..49 step by 4 from 25: 25, 29, ..., 49.
                if ((level - levelList[1]) % RewardLevelInter[2] == RewardLevelInter[2] - 1)
                {
                    return true;
                }
            }
            //50-100
            else if (level < levelList[3])
            {
                // Levels 50..99 step by 5 from 54: 54, 59, and so on.
                if ((level - levelList[2]) % RewardLevelInter[3] == RewardLevelInter[3] - 1)
                {
                    return true;
                }
            }
            //100+
            else if ((level - levelList[3]) % RewardLevelInter[4] == RewardLevelInter[4] - 1)
            {
                return true;
            }
        }
        else
        {
            return false;
        }
        return false;
    }

    // 专家难度
    PresetPattern GetExpertMedianPattern() {
        PresetPattern returnValue = null;
        if (UnityEngine.Random.Range(0, 3) != 0)
        {
            GameObject pageObject = Instantiate(ExpertPatterns[Random.Range(0, ExpertPatterns.Count)].gameObject) as GameObject;
            // 获取当前难度的中点类型
            returnValue = pageObject.GetComponent<PresetPattern>();
        }
        else {
            // The fallback can chain through hard, medium and easy. Each step applies its own
            // factor, up to 0.95, then 0.965, then 0.98, truncating after each step.
            returnValue = GetHardMedianPattern();
            // 缩短下一个特殊难度时间
            for (int i = 0; i < returnValue.RingList.Count; i++) {
                returnValue.RingList[i].rotationDuration = (int)(returnValue.RingList[i].rotationDuration * 0.98f);
            }
        }
        for (int i = 0; i < returnValue.RingList.Count; i++) {
            returnValue.RingList[i].rotationType = 4;
        }
        // Total 25..36, or 5..11 with quality disabled; rotationType 4 above overrides any type a
        // fallback set.
        returnValue.HitCounter = UnityEngine.Random.Range(22, 31);
        returnValue.HitCounter += UnityEngine.Random.Range(3, 7);
        if (!QualityManager.IsQualityEnabled)
        {
            returnValue.HitCounter = UnityEngine.Random.Range(5, 12);
        }
        return returnValue;
    }
}
