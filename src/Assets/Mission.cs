/*
 * Turns one mission entry of XML into checks and a reward. Requirements decide when the mission
 * may appear, conditions decide when it counts as done, Money sets the reward, and the Gui subtree
 * is kept raw for later building. Requirements stores each check in two int fields and one string
 * field, whose meaning depends on the element name. The owning Tutorial calls IsThisLevel once at
 * load, IsAbleToShow while the mission waits, and Complete while it is active. CloseOutMission
 * then resumes the game, pays the reward and hands the mission back to its parent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// One parsed requirement or condition, whose element name picks the kind and what each field
/// holds.
/// </summary>
public class Requirements
{
	/// <summary>
	/// Metric kinds store a stat index, a target and a comparison operator string. Time stores a
	/// year, a threshold compared with the in-game time passed, and a season name. Tutorial stores
	/// only a name, with both ints set to -1. Any other element name leaves every field at its
	/// default, and a missing attribute or non-numeric value makes this constructor throw.
	/// </summary>
	public Requirements(XmlElement root)
	{
		switch(root.LocalName)
		{
		case "Metric":
		{
			mType = RequirementsTypes.Metric;
			mIntValue1 = int.Parse(root.Attributes["Type"].Value);
			mIntValue2 = int.Parse(root.Attributes["Value"].Value);
			mStringValue1 = root.Attributes["Comparison"].Value;
			// False means IsAbleToShow and Complete read the index as a SeasonalStats value.
			mGlobal = false;
		}
		break;
		case "Metric_Global":
		{
			mType = RequirementsTypes.Metric;
			mIntValue1 = int.Parse(root.Attributes["Type"].Value);
			mIntValue2 = int.Parse(root.Attributes["Value"].Value);
			mStringValue1 = root.Attributes["Comparison"].Value;
			// True means the index is read as a GameStats value instead.
			mGlobal = true;
		}
		break;
		case "Time":
		{
			mType = RequirementsTypes.Time;
			mIntValue1 = int.Parse(root.Attributes["Year"].Value);
			mIntValue2 = int.Parse(root.Attributes["Passed"].Value);
			mStringValue1 = root.Attributes["Season"].Value;
			mGlobal = false;
		}
		break;
		case "Tutorial":
			{
				mType = RequirementsTypes.Tutorial;
				mIntValue1 = -1;
				mIntValue2 = -1;
				mStringValue1 = root.Attributes["Name"].Value;
				mGlobal = false;
			}
		break;
		}
	}
	
	public RequirementsTypes mType;
	
	public int mIntValue1;
	public int mIntValue2;
	public string mStringValue1;
	public bool mGlobal;
}

public class Mission : Object
{
	/// <summary>
	/// The Name attribute is required. ForceShow and Pause are true only when their value is
	/// exactly "t", so an absent attribute or any other value gives false.
	/// </summary>
	public Mission(XmlElement root)
	{
		mRequirements = new List<Requirements>();
		mConditions = new List<Requirements>();
		mParent = null;
		mIsCompleted = false;
		mName = root.Attributes["Name"].Value;

		if(root.HasAttribute("ForceShow") == true)		
			mForceShowStart = (root.Attributes["ForceShow"].Value == "t");
		else
			mForceShowStart = false;
		
		if(root.HasAttribute("Pause") == true)
			mPausesGame = (root.Attributes["Pause"].Value == "t");
		else
			mPausesGame = false;
		
		XmlNodeList topLevelNodes = root.ChildNodes;
		
		// With no child nodes the mission keeps empty lists, no GUI and a reward of 0.
		if(topLevelNodes.Count <= 0)
		{
			return;
		}
		
		XmlElement rootElement = null;
		
		for(int i = 0; i < topLevelNodes.Count; ++i)
		{
			// Text and comment nodes are skipped, and element names other than the four handled
			// below are ignored.
			if(topLevelNodes[i].NodeType != XmlNodeType.Element)
				continue;
			
			rootElement = (XmlElement)topLevelNodes[i];
			
			if(rootElement ==  null)
				continue;
			
			switch(rootElement.LocalName)
			{
			// Repeated Requirements or Conditions sections append to the same list, while a later
			// Gui or Money element replaces the earlier one.
			case "Requirements":
			{
				XmlElement childElement = null;
				for(int j = 0; j < rootElement.ChildNodes.Count; ++j)
				{
					if(rootElement.ChildNodes[j].NodeType != XmlNodeType.Element)
						continue;
					
					childElement = (XmlElement)rootElement.ChildNodes[j];
					
					if(childElement ==  null)
						continue;
					
					Requirements temp = new Requirements(childElement);
					mRequirements.Add(temp);
				}
			}
			break;
			case "Gui":
				{
					// Only the XML is kept here; Tutorial.Update builds the MHGuiLoader from it
					// when the mission is shown.
					mGuiXml = rootElement;
					mGuiObject = null;
				}
			break;
			case "Conditions":
			{
				XmlElement childElement = null;
				for(int j = 0; j < rootElement.ChildNodes.Count; ++j)
				{
					if(rootElement.ChildNodes[j].NodeType != XmlNodeType.Element)
						continue;
					
					childElement = (XmlElement)rootElement.ChildNodes[j];
					
					if(childElement ==  null)
						continue;
					
					Requirements temp = new Requirements(childElement);
					mConditions.Add(temp);
				}
			}
			break;
			case "Rewards":
			{
				XmlElement childElement = null;
				for(int j = 0; j < rootElement.ChildNodes.Count; ++j)
				{
					if(rootElement.ChildNodes[j].NodeType != XmlNodeType.Element)
						continue;
					
					childElement = (XmlElement)rootElement.ChildNodes[j];
					
					if(childElement ==  null)
						continue;
					switch(childElement.LocalName)
					{
					case "Money":
						mReward = int.Parse(childElement.Attributes["Amount"].Value);
						break;
					}
				}
			}
			break;
			}
		}
	}
	
	/// <summary>
	/// Only Time requirements matter, and with none the result is true. Otherwise it returns true
	/// as soon as one of them has a year before the world year, or the same year with its season at
	/// or before the current season. For example, a requirement for year 1 passes when the world is
	/// in year 2.
	/// </summary>
	public bool IsThisLevel()
	{
		bool value = true;
		foreach(Requirements req in mRequirements)
		{
			if(req.mType == RequirementsTypes.Time)
			{
				value = false;
				if(req.mIntValue1 < World.GetInstance().Year)
				{
					return true;
				}
				else if(req.mIntValue1 == World.GetInstance().Year &&
				        Utilities.StringToSeason(req.mStringValue1) <= World.GetInstance().CurrentSeason)
				{
					return true;
				}
			}
		}
		return value;
	}
	
	/// <summary>
	/// Every requirement must pass, and the first failure returns false. An operator string outside
	/// the six handled adds no check, a Time requirement passes once TimePassed reaches its
	/// threshold, and a Tutorial requirement needs mParent set.
	/// </summary>
	public bool IsAbleToShow()
	{
		// The InGame lookup is repeated on each call and is used only by Time requirements.
		InGame ingame = Camera.mainCamera.GetComponent("InGame") as InGame;
		foreach(Requirements req in mRequirements)
		{
			switch(req.mType)
			{
			case RequirementsTypes.Metric:
				{
					int value = req.mGlobal ? Metrics.GetInstance().GetMetricCount((GameStats)req.mIntValue1) : Metrics.GetInstance().GetMetricCount((SeasonalStats)req.mIntValue1);
					switch(req.mStringValue1)
					{
					// With a target of 5, ">" fails at 5 and passes at 6, while ">=" already
					// passes at 5.
					case ">":
						{
							if(value <= req.mIntValue2)
								return false;
						}
						break;
					case "<":
						{
							if(value >= req.mIntValue2)
								return false;
						}
						break;
					case ">=":
						{
							if(value < req.mIntValue2)
								return false;
						}
						break;
					case "<=":
						{
							if(value > req.mIntValue2)
								return false;
						}
						break;
					case "==":
						{
							if(value != req.mIntValue2)
								return false;
						}
						break;
					case "!=":
						{
							if(value == req.mIntValue2)
								return false;
						}
						break;
					}
				}
				break;
			case RequirementsTypes.Time:
			{
					if(req.mIntValue2 > ingame.TimePassed())
						return false;
			}
				break;
			case RequirementsTypes.Tutorial:
				{
					if(mParent.IsTutorialDone(req.mStringValue1) == false)
						return false;
				}
				break;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns true only once. The first call that finds every Metric condition met sets
	/// mIsCompleted, and later calls return false, so Tutorial shows completion a single time.
	/// Conditions of other kinds are not checked, and an empty list completes on the first call.
	/// </summary>
	public bool Complete()
	{
		if(mIsCompleted == true)
			return false;
		
		foreach(Requirements cond in mConditions)
		{
			switch(cond.mType)
			{
			case RequirementsTypes.Metric:
				{
					int value = 0;
					if(cond.mGlobal == true)
					{
						value = Metrics.GetInstance().GetMetricCount((GameStats)cond.mIntValue1);
					}
					else
					{
						value = Metrics.GetInstance().GetMetricCount((SeasonalStats)cond.mIntValue1);
					}
					switch(cond.mStringValue1)
					{
					case ">":
						{
							if(value <= cond.mIntValue2)
								return false;
						}
						break;
					case "<":
						{
							if(value >= cond.mIntValue2)
								return false;
						}
						break;
					case ">=":
						{
							if(value < cond.mIntValue2)
								return false;
						}
						break;
					case "<=":
						{
							if(value > cond.mIntValue2)
								return false;
						}
						break;
					case "==":
						{
							if(value != cond.mIntValue2)
								return false;
						}
						break;
					case "!=":
						{
							if(value == cond.mIntValue2)
								return false;
						}
						break;
					}
				}
				break;
			}
		}
		
		mIsCompleted = true;
		
		return true;
	}
	
	/// <summary>
	/// Order matters here: the game resumes and the reward is paid before the parent removes the
	/// mission from its active list and hides its GUI.
	/// </summary>
	public void CloseOutMission( MHGuiMenuElement element)
	{
		ResumeGame(element);
		Player.GetInstance().Money += mReward;
		// Unity's object-to-bool conversion is false for a null or destroyed parent, which skips
		// the hand-back.
		if(mParent)
		{
			mParent.CompleteMission(this);
		}
	}
	
	public string mName;
	
	public List<Requirements> mRequirements;
	
	
	public XmlElement mGuiXml;
	/// <summary>
	/// Null until Tutorial.Update shows the mission, and nulled again by Tutorial.CompleteMission.
	/// </summary>
	public MHGuiLoader mGuiObject;
	
	public List<Requirements> mConditions;
	
	/// <summary>
	/// Stays 0 unless a Rewards section has a Money element.
	/// </summary>
	public int mReward;
	
	public Tutorial mParent;
	
	public bool mIsCompleted;
	
	/// <summary>
	/// When true, Tutorial opens the active box and pauses the game as soon as the mission is
	/// shown.
	/// </summary>
	public bool mForceShowStart;
	
	/// <summary>
	/// While an active mission with this flag has a GUI button, Tutorial.UpdateActiveMissionPos
	/// keeps the in-game clock paused.
	/// </summary>
	public bool mPausesGame;
	
	public void PauseGame(MHGuiMenuElement element)
	{
		// Only the ActiveMissionButton element has its text cleared; a null or other element just
		// pauses.
		if( element != null && element.Name == "ActiveMissionButton")
		{
			element.Text = string.Empty;
		}
		InGame.PauseGame();
	}	
	
	public void ResumeGame(MHGuiMenuElement element)
	{
		InGame.ResumeGame();
	}
}
