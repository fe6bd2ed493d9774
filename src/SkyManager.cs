/*
 * Shared sky data: six sky names, a seven-entry bonus coin table and a sky order list.
 * ReSortSkyIndex reshuffles that list.
 */
using System;
using System.Collections.Generic;
public class SkyManager
{
    public const int DayTime = 3600 * 24;

	public const int videoRewardCoin=100;
	public delegate void SkyCallback();
	public enum ForwardBaseLevel{
		None,
		ForwardBase1,
		ForwardBase2,
		ForwardBase3,
		ForwardBase4,
		ForwardBase5,
		ForwardBase6,
		count
	}

	public static int[] BounsNum = new int[]{500,1000,1500,2000,2500,3000,3500};
	public static List<int> skyIndex= new List<int>{0,1,2,3,4,5};
	public static string[] SkyNames;
	static SkyManager()
	{
		SkyNames = new string[]{"Sky_01","Sky_02","Sky_03","Sky_04","Sky_05","Sky_06"};
	}

	public static void ReSortSkyIndex()
	{
		List<int> tempList = new List<int>();
		for (int i = 0; i < SkyNames.Length; i++)
		{
			// The integer Range excludes Count, so each draw picks an existing entry; removing it
			// leaves a random permutation in tempList.
			int random = UnityEngine.Random.Range(0, skyIndex.Count);
			tempList.Add(skyIndex[random]);
			skyIndex.RemoveAt(random);
		}
		skyIndex = tempList;
	}
}
