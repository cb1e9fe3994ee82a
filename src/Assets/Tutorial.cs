/*
 * Runs tutorial missions as a persistent singleton. Load reads the finished-tutorial record,
 * except in the web player, then Initialize parses the "tutorials" XML resource into missions,
 * dropping finished ones and ones whose Time requirements are not yet reached. Update moves
 * waiting missions whose requirements pass into the active list, building their GUI, and checks
 * active missions for completion every frame. CompleteMission, reached through
 * Mission.CloseOutMission, records the name and removes the mission, and Save clears the runtime
 * lists and writes the record.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Tutorial : MonoBehaviour 
{
	public Tutorial()
	{

	}
	
	void Awake()
	{
		// Adopts a Tutorial already in the scene, or creates a GameObject carrying one. Each Awake
		// then gives this component fresh save data and leaves the instance inactive until
		// Initialize runs.
		if( mInstance == null )
		{
			mInstance = FindObjectOfType(typeof(Tutorial)) as Tutorial;
			if (mInstance == null)
			{
				CreateTutorial();
			}
		}
		
		mData = new TutorialSaveData();
		DontDestroyOnLoad(mInstance.gameObject);
		
		mInstance.mTutorialActive = false;
	}
	
	public void CreateTutorial()
	{
	    GameObject tut = new GameObject("Tutorial");
	    mInstance = tut.AddComponent<Tutorial>() ;
	}

	void Initialize()
	{
		mActiveMissions = new List<Mission>();
		mMissions = new List<Mission>();
		mLastCheckTime = 0;

		// In demo mode the lists are emptied and nothing is parsed, so mTutorialActive keeps its
		// earlier value.
		if(InGame.DemoClicked == true)
		{
			return;
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset textAsset = Resources.Load("tutorials") as TextAsset;
		string xmlText = textAsset.text;
		xmlDoc.LoadXml(xmlText);
		
		XmlNodeList topLevelNodes = xmlDoc.DocumentElement.ChildNodes;
		
		if(topLevelNodes.Count <= 0)
		{
			return;
		}
		
		XmlElement rootElement = null;
		
		for(int i = 0; i < topLevelNodes.Count; ++i)
		{
			if(topLevelNodes[i].NodeType != XmlNodeType.Element)
				continue;
			
			rootElement = (XmlElement)topLevelNodes[i];
			
			if(rootElement ==  null)
				continue;
			
			switch(rootElement.LocalName)
			{
			case "Tutorial":
				{
					// Skipping finished tutorials needs mData set first, which Load and Reset both
					// do before calling Initialize.
					if(IsTutorialDone(rootElement.Attributes["Name"].Value) == true)
						continue;

					Mission temp = new Mission(rootElement);
					if(temp.IsThisLevel())
					{
						// The parent is set here so Tutorial requirements and CloseOutMission can
						// reach this object.
						temp.mParent = this;
						mMissions.Add(temp);
					}
					
				}
				break;
			}
		}
		
		mTutorialActive = true;
	}
	
	// Use this for initialization
	public void Start () 
	{
		
	}
	
	public void Load()
	{
		if (false == Application.isWebPlayer) {
			// Demo and full games use separate files. A missing or unreadable file gives null,
			// which is replaced by an empty record below.
			mData = (TutorialSaveData)(Utilities.Instance.Load( (InGame.DemoClicked ) ? ("demo_tutorial.bcs") : ("tutorial.bcs")));
		}
		if(mData == null)
		{
			mData = new TutorialSaveData();
		}
		
		Initialize();
	}
	
	public void Save()
	{
		// With the lists cleared and the tutorial inactive, Update does nothing until Load runs
		// Initialize again; only the finished-name record is written.
		mTutorialActive = false;
		mActiveMissions = new List<Mission>();
		mMissions = new List<Mission>();
		mLastCheckTime = 0;
		if (false == Application.isWebPlayer) {
			Utilities.Instance.Save( (InGame.DemoClicked ) ? ("demo_tutorial.bcs") : ("tutorial.bcs"), mData);
		}
	}

	public void Reset(bool init)
	{
		// Forgets every finished tutorial. With init false the mission lists are not rebuilt.
		mData = new TutorialSaveData();
		if(init == true)
		{
			Initialize();
		}
	}
	
	public static Tutorial GetInstance()
	{
		return mInstance;
	}
	// Update is called once per frame
	public void Update () 
	{
		if(mTutorialActive == false)
		{
			return;
		}
		
		// With fewer than 4 active missions, a check runs every 0.5 seconds, and the break below
		// moves at most one mission per check.
		if(mActiveMissions.Count < 4 && mMissions.Count  > 0)
		{
			mLastCheckTime -= Time.deltaTime;
			if(mLastCheckTime <= 0)
			{
				mLastCheckTime = 0.5f;
				for(int i = 0; i < mMissions.Count; ++i)
				{
					if(mMissions[i].IsAbleToShow() == true)
					{
						if( UnityEngine.Random.value > 0.5f )

						{
							AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mTaskGenNew);
						}
						else
						{
							AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mTaskMikeNew);
						}
						MHGUI.Skin = mGuiSkin;
						// The GUI is built only now, from the stored XML, and the reward amount is
						// appended to the text of both reward elements.
						mMissions[i].mGuiObject = new MHGuiLoader(mMissions[i].mGuiXml,mMissions[i]);
						MHGuiMenuElement element = null;
						if(mMissions[i].mGuiObject.FindElement("ActiveBoxReward",ref element) == true)
						{
							element.Text = element.Text + mMissions[i].mReward.ToString();
						}
						element = null;
						if(mMissions[i].mGuiObject.FindElement("CompleteBoxReward", ref element) == true)
						{
							element.Text = element.Text + mMissions[i].mReward.ToString();
						}
						// Force-shown missions open their active box at once and pause through the
						// mission's button.
						if(mMissions[i].mForceShowStart == true)
						{
							MHGuiMenu menu = null;
							if(mMissions[i].mGuiObject.FindMenu("ActiveBox", ref menu) == true)
							{
								menu.SetVisible(true, true);
							}
							element = null;
							mMissions[i].mGuiObject.FindElement("ActiveMissionButton", ref element);
							mMissions[i].PauseGame(element);
						}
						mActiveMissions.Add(mMissions[i]);
						mMissions.RemoveAt(i--);
						UpdateActiveMissionPos();
						break;
					}
				}
			}
		}
		
		if(mActiveMissions.Count > 0)
		{
			for(int i = 0; i < mActiveMissions.Count; ++i)
			{
				// Complete is true only once per mission, so the sound and boxes appear a single
				// time. The mission stays in the active list until CompleteMission removes it.
				if(mActiveMissions[i].Complete() == true)
				{
					float value = UnityEngine.Random.value;
					if(value > 0.75f )
					{
						AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mTaskComplete1);
					}
					else if(value > 0.5f)
					{
						AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mTaskComplete2);
					}
					else if ( value > 0.25f)
					{
						AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mTaskComplete3);
					}
					else 
					{
						AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mTaskComplete4);
					}

					MHGuiMenu menu = null;
					if(mActiveMissions[i].mGuiObject.FindMenu("CompleteBox", ref menu) == true)
					{
						menu.SetVisible(true, false);
						mActiveMissions[i].PauseGame(null);
					}
					menu = null;
					if(mActiveMissions[i].mGuiObject.FindMenu("ActiveBox", ref menu) == true)
					{
						menu.SetVisible(false, true);
					}
					
					MHGuiMenuElement element = null;
					mActiveMissions[i].mGuiObject.FindElement("ActiveMissionButton", ref element);
					mActiveMissions[i].PauseGame(element);
				}
			}
		}
	}
	
	public bool IsTutorialDone(string name)
	{
		return mData.mFinishedTutorials.Contains(name);
	}
	
	/// <summary>
	/// The name is recorded once. Only the first active mission with that name is removed, and the
	/// mission's GUI must still exist when it is hidden here.
	/// </summary>
	public void CompleteMission(Mission mission)
	{
		if(mData.mFinishedTutorials.Contains(mission.mName) == false)
		{
			mData.mFinishedTutorials.Add(mission.mName);
		}
		for( int i = 0; i < mActiveMissions.Count; ++i)
		{
			if(mActiveMissions[i].mName == mission.mName)
			{
				mActiveMissions.RemoveAt(i);
				break;
			}
		}	
		mission.mGuiObject.SetVisible(false, true);
		
		mission.mGuiObject = null;
		UpdateActiveMissionPos();
	}

	/* Private Members */
	private void UpdateActiveMissionPos()
	{
		bool pause = false;
		for(int i = 0; i < mActiveMissions.Count; ++i)
		{
			MHGuiMenuElement element = null;
			if(mActiveMissions[i].mGuiObject != null   && mActiveMissions[i].mGuiObject.FindElement("ActiveMissionButton", ref element) == true)
			{
				element.Position = i;
				if(mActiveMissions[i].mPausesGame == true)
				{
					pause = true;
				}
			}
		}
		Camera.main.GetComponent<InGame>().PauseClock = pause;
	}

	private static Tutorial mInstance;
	
	public GUISkin mGuiSkin;
	
	private List<Mission> mMissions;
	private List<Mission> mActiveMissions;
	
	private TutorialSaveData mData;
	
	private float mLastCheckTime;
	
	private bool mTutorialActive;
}
