/*
 * Holds a fixed table of bee dances and matches the cells a player clicked against it. Awake finds
 * or creates the single manager and fills the table. CheckDance sorts the clicked cells and
 * compares them with each pattern through BeeDanceStruct's == operator, and GetDanceCells turns a
 * pattern back into text.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeeDanceManager : MonoBehaviour
{
	private static BeeDanceManager mInstance;
	private List<BeeDanceStruct> mBeeDances;
	
	/// <summary>
	/// Creates a manager object on first use when none has been registered.
	/// </summary>
	public static BeeDanceManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				CreateManagerObject();
			}
			return mInstance;
		}
	}
	
	private void Awake()
	{
		if (mInstance == null) 
		{
			mInstance = FindObjectOfType(typeof(BeeDanceManager)) as BeeDanceManager;
			
			if (mInstance == null)
			{
				CreateManagerObject();
			}
		}
		
		// LoadDances fills the list of whichever manager mInstance holds, so a second manager's
		// Awake rebuilds the singleton's table, not its own.
		LoadDances();
	}
	
	private void OnDestory()
	{
		
	}
	
	private static void CreateManagerObject()
	{
		GameObject managerObject = new GameObject("BeeDanceManager");
		mInstance = managerObject.AddComponent<BeeDanceManager>();
	}
	
	private static void LoadDances()
	{
		// Every pattern is listed in ascending order with five distinct cells, because CheckDance
		// compares them position by position against a sorted list.
		List<BeeDanceStruct> tempList = new List<BeeDanceStruct>();
		
		// Dragon Beeeezz dances!
		tempList.Add(new BeeDanceStruct(BeeDanceType.Attack, 				new int[5]  { 1, 2, 3, 4, 6 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Attack_Animal, 		new int[5]  { 1, 5, 10, 15, 19 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Attack_Bee, 			new int[5]  { 6, 8, 10, 12, 14 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Attack_Wasp, 			new int[5]  { 4, 7, 10, 13, 16 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Flower, 				new int[5]  { 5, 7, 8, 13, 18 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Flower_Clover, 		new int[5]  { 5, 7, 8, 13, 15 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Flower_Buckwheat, 		new int[5]  { 5, 7, 10, 15, 17 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Flower_Tupelo, 		new int[5]  { 5, 7, 8, 10, 15 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard, 				new int[5]  { 4, 9, 14, 17, 19 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard_1, 				new int[5]  { 2, 7, 12, 17, 19 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard_2, 				new int[5]  { 2, 7, 12, 15, 18 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard_3, 				new int[5]  { 1, 5, 10, 15, 18 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard_4, 				new int[5]  { 3, 8, 13, 16, 18 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard_5, 				new int[5]  { 6, 11, 16, 18, 19 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard_6, 				new int[5]  { 3, 8, 13, 18, 19 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard_7, 				new int[5]  { 1, 5, 10, 15, 17 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Guard_8, 				new int[5]  { 2, 7, 12, 14, 17 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Return, 				new int[5]  { 14, 16, 17, 18, 19 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Scout, 				new int[5]  { 5, 7, 10, 13, 15 } ));
		tempList.Add(new BeeDanceStruct(BeeDanceType.Water,					new int[5] 	{ 4, 5, 6, 7, 8 } ));
		
		mInstance.mBeeDances = tempList;
	}
	
	public BeeDanceType CheckDance(List<int> dance)
	{
		// Sorts the caller's list in place so clicks in any order can match; for example, clicks
		// 13, 5, 8, 15, 7 become 5, 7, 8, 13, 15, the Flower_Clover pattern.
		dance.Sort();
		foreach (BeeDanceStruct tempStruct in mBeeDances)
		{
			if (tempStruct == dance)
				return tempStruct.mType;
		}
		
		// COUNT is the no-match result, which includes any list that is not five cells long.
		return BeeDanceType.COUNT;
	}
	
	// The cells of a dance, as its picture shows them to the player (e.g. "5 7 8 13 15").
	public string GetDanceCells(BeeDanceType type)
	{
		foreach (BeeDanceStruct tempStruct in mBeeDances)
		{
			if (tempStruct.mType == type)
			{
				string cells = string.Empty;
				// The separator is added only once cells holds text, so {5, 7, 8, 13, 15} gives 5
				// 7 8 13 15 with no leading space; a type not in the table returns an empty
				// string.
				foreach (int cell in tempStruct.mPattern)
				{
					cells += (cells == string.Empty ? string.Empty : " ") + cell;
				}
				return cells;
			}
		}
		
		return string.Empty;
	}
}

// A bee dance: the five cells (1 to 19) the player clicks, in ascending order, and the command they give.
public struct BeeDanceStruct
{
	public BeeDanceType mType;
	public int[] mPattern;
	
	public BeeDanceStruct(BeeDanceType type, int[] pattern)
	{
		mType = type;
		mPattern = pattern;
	}
	
	// True when the sorted list of clicked cells is this dance's pattern.
	public static bool operator ==(BeeDanceStruct lhs, List<int> rhs)
	{
		// A null list, a missing pattern or a different count fails at once, before any index is
		// read.
		if (rhs == null || lhs.mPattern == null || lhs.mPattern.Length != rhs.Count)
			return false;
		
		for (int i = 0; i < lhs.mPattern.Length; ++i)
		{
			if (lhs.mPattern[i] != rhs[i])
				return false;
		}
		return true;
	}
	
	public static bool operator !=(BeeDanceStruct lhs, List<int> rhs)
	{
		return !(lhs == rhs);
	}
}
