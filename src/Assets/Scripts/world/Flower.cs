/*
 * A map flower moves through young, normal and old states driven by its pollen and nectar values,
 * and keeps every persistent value in a FlowerSaveData object that is also the base class's mData.
 * The Nector, Pollen and State setters and the received-pollen methods re-run the alert checks,
 * and some of them also rescale the flower or change its state, while writing fields through Data
 * directly skips these updates. A young flower turns normal once its total received pollen reaches
 * a threshold set by its type, which refills pollen and nectar. A normal flower turns old when
 * both reach zero. Clicking the flower takes selection focus, pauses the game and fills a resource
 * dialog from the current state.
 */
using UnityEngine;
using System.Runtime.Serialization;

public class Flower : MapEntity {
	public const float MAX_PLANT_SIZE = 1.0f;
	public const float MIN_PLANT_SIZE = 0.5f;

	/// <summary>
	/// Nectar step size for scaling, and the level below which a normal flower shows its death
	/// alert.
	/// </summary>
	public const float FLOWER_INCREMENTS = 50.0f;	
	public const float PCT_INCREMENT = 0.05f;	
	/// <summary>
	/// Highest N of the child objects named "FlowerState_N" toggled by SetFlowerGraphic, so the
	/// loop there visits 0, 1 and 2.
	/// </summary>
	public const float MAX_FLOWER_STATE = 2;

	public const float STARTING_NECTAR = 500.0f;	
	public const float STARTING_POLLEN = 500.0f;

    /// <summary>
    /// Typed view of mData, kept pointing at the same object by Awake and SaveDataSet.
    /// </summary>
    protected FlowerSaveData mFlowerData;
	Alert mDeathAlert;	// Alert will display when we are about to die.
	Alert mPollinatedAlert;	// Alert will display when we are about to become pollinated. (young)
	MHGuiLoader mGuiObject = null;
	
	public Flower () { 
	}
	
	public override void Awake(){
		base.Awake ();
        mFlowerData = new FlowerSaveData();
        // Assigning the same instance to mData lets base-class code and this class share one data
        // object.
        mData = mFlowerData;
	}
	
	public void Start() {
		MHGUI.Skin = mData.mGuiSkin;
		mGuiObject = new MHGuiLoader ("ResourceDialog", this);				

		SetMinimapIconColor(new Color(0, 1, 0));
	}
	
	/// <summary>
	/// Re-casts after the base stores new data; data that is null or of another type logs an error
	/// and pauses the editor through Debug.Break.
	/// </summary>
	protected override void SaveDataSet(){
		base.SaveDataSet();
        mFlowerData = mData as FlowerSaveData;

		if (mFlowerData == null) {
            Debug.LogError("[Flower::SaveDataSet()][You have set improper data to a flowe, it can not be converted to FlowerSaveData or is null]", this);
            Debug.Break();
		}
	}

    public FlowerSaveData Data {
        get { return mFlowerData; }
    }
	// Accessors / Mutators
	public FlowerType Type {
		get { return (mData as FlowerSaveData).mType; }
		set { (mData as FlowerSaveData).mType = value; }
	}

	public FlowerState State {
		get { return (mData as FlowerSaveData).mState; }
		// Only alerts are refreshed here; the visible graphic changes only when SetFlowerGraphic
		// is called.
		set { (mData as FlowerSaveData).mState = value; UpdateAlertStatus();}
	}
	
	/// <summary>
	/// Order matters: alerts first, then scale from the new nectar, then the check that may turn
	/// the flower old.
	/// </summary>
	public float Nector {
		get { return (mData as FlowerSaveData).mNector; }
		set { (mData as FlowerSaveData).mNector = value; 
			 UpdateAlertStatus(); 
			 UpdateFlowerScale(); 
			 UpdateFlowerStateToOld();}
	}

	public float Pollen {
		get { return (mData as FlowerSaveData).mPollen; }
		set { (mData as FlowerSaveData).mPollen = value; UpdateAlertStatus(); UpdateFlowerStateToOld();}
	}

	public float PollenReceived {
		// Counts only pollen of this flower's own type, unlike GetTotalPollenRecived.
		get { return mFlowerData.mPollenRecived[(int)mFlowerData.mType]; }
	}

	public float GetPollenRecived(FlowerType type) {
		return (mData as FlowerSaveData).mPollenRecived[(int)type];	
	}

	public float GetTotalPollenRecived() {
		FlowerSaveData data = mData as FlowerSaveData;
		// Sums exactly the four listed types; any other slot in the array is ignored.
		return data.mPollenRecived[(int)FlowerType.WILD] + data.mPollenRecived[(int)FlowerType.CLOVER] + 
			data.mPollenRecived[(int)FlowerType.BUCKWHEAT] + data.mPollenRecived[(int)FlowerType.TUPELO];
	}
	
	public void SetPollenRecived(FlowerType type, float amount) {
		(mData as FlowerSaveData).mPollenRecived[(int)type] = amount; UpdateAlertStatus();
	}
	
	/// <summary>
	/// After adding, a young flower that now meets its threshold becomes normal.
	/// </summary>
	public void AddPollenRecived(FlowerType type, float amount) {
		mFlowerData.mPollenRecived[(int)type] += amount; 
		UpdateAlertStatus();
		UpdateFlowerStateToNormal();
	}

	public int GetPollenForPollination() {
		switch(Type) {
		case FlowerType.WILD:
			return 25;
		case FlowerType.CLOVER:
			return 25;
		case FlowerType.BUCKWHEAT:
			return 50;
		case FlowerType.TUPELO:
			return 100;
		}

		// Incase we are stupid
		return 25;
	}

	public void UpdateAlertStatus() {
		if (State == FlowerState.YOUNG) {
			if (mDeathAlert != null) {
				mDeathAlert.ShowConstant = false;
			}

			if (mPollinatedAlert != null) {
				// The total is truncated before subtracting: a buckwheat flower needing 50 with
				// 42.7 received gives 50 - 42 = 8, so the alert shows.
				int pollenNeeded = GetPollenForPollination() - ((int)GetTotalPollenRecived());
				mPollinatedAlert.ShowConstant = (pollenNeeded <= 10);
			}
		} else if (State == FlowerState.NORMAL) {
			if (mPollinatedAlert != null) {
				mPollinatedAlert.ShowConstant = false;
			}

			if (mDeathAlert != null) {
				// Either resource under 50 is enough to show the warning.
				mDeathAlert.ShowConstant = (Pollen < FLOWER_INCREMENTS || Nector < FLOWER_INCREMENTS);
			}
		} else {
			if (mDeathAlert != null) {
				mDeathAlert.ShowConstant = false;
			}
	
			if (mPollinatedAlert != null) {
				mPollinatedAlert.ShowConstant = false;
			}
		}
	}

	public Alert DeathAlert {
		get { return mDeathAlert; }
		set { mDeathAlert = value; UpdateAlertStatus(); }
	}

	public Alert PollinatedAlert {
		get { return mPollinatedAlert; }
		set { mPollinatedAlert = value; UpdateAlertStatus();}
	}

	public void UpdateFlowerScale() {
		// Young and old flowers always draw at full size.
		if(mFlowerData.mState != FlowerState.NORMAL){
			Scale = new Vector3(1.0f, 1.0f, 1.0f);
			return;		
		}

		// Apply the MATH!
		float mathScale = 0.0f;
		// Example: nectar 120 gives (120 + 50) / 50 = 3.4, floored to 3, so scale is 0.5 + 0.05 *
		// 3 = 0.65; nectar 500 gives 11 and 1.05, which falls to the full-size branch.
		mathScale = (mFlowerData.mNector + FLOWER_INCREMENTS) / FLOWER_INCREMENTS;		
		mathScale = Mathf.Floor(mathScale);
	
		// Let's check if we're in fact zero. Because... LOGIC.
		if (mFlowerData.mNector == 0){
			Scale = new Vector3(MIN_PLANT_SIZE, MIN_PLANT_SIZE, MIN_PLANT_SIZE);		
		}
		else if (MIN_PLANT_SIZE + (PCT_INCREMENT * mathScale) < 1.0f){
			Scale = new Vector3(1.0f, 1.0f, 1.0f) * (MIN_PLANT_SIZE + (PCT_INCREMENT * mathScale));
		}
		else{
			Scale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
	
	public void UpdateFlowerStateToNormal()
	{
		// Truncation means 24.9 received by a flower needing 25 does not qualify.
		if (mFlowerData.mState == FlowerState.YOUNG && 
			((int)GetTotalPollenRecived()) >= GetPollenForPollination()){
			mFlowerData.mState = FlowerState.NORMAL;
			SetFlowerGraphic();

			// Reset the values
			mFlowerData.mPollen = STARTING_POLLEN;
			mFlowerData.mNector = STARTING_NECTAR;
			UpdateFlowerScale();
		}
	}
	
	public void UpdateFlowerStateToOld()
	{
		// Uses exact equality, so both values must land on 0.0 for the flower to turn old.
		if (mFlowerData.mState == FlowerState.NORMAL && 
			mFlowerData.mPollen == 0.0f && 
			mFlowerData.mNector == 0.0f){
			mFlowerData.mState = FlowerState.OLD;
			SetFlowerGraphic();	
		}
	}
	
	public void SetFlowerGraphic(){
		// Go through, setting the enabled flag for each state of the flower.
		for (int curState = 0; curState <= MAX_FLOWER_STATE; ++curState){
			string stateName = "FlowerState_" + curState;
			// Only the child whose N equals the integer value of State is activated; the others
			// are deactivated.
			bool enableState = curState == (int)State;
			
			Transform child = transform.FindChild(stateName);
			if (child != null){
				child.gameObject.SetActiveRecursively(enableState);
			}
		}
	}
	
	public override void Update() {
		base.Update();
	}
	
	public override void OnMouseUpAsButton() {
		// If focus is refused, the click does nothing.
		if (SelectionManager.GetInstance().TakeFocus( this ) == true) {
			base.OnMouseUpAsButton();
            ShowGui(true);

			// The stat is picked by offset: a type whose integer value is 1 maps to
			// SS_CLICKED_FLOWER_CLOVER, and each higher value maps to the following stat.
			SeasonalStats seasonStat = (SeasonalStats)(((int)mFlowerData.mType - 1) + (int)SeasonalStats.SS_CLICKED_FLOWER_CLOVER);
			Metrics.GetInstance().IncrementMetricCount(seasonStat);
		}
	}
	
	public void ShowGui(bool visible){
		if (visible){
            // Opening pauses the game and makes selection modal; the else branch undoes both when
            // the dialog closes.
            InGame.PauseGame();
            MHGUI.Skin = mData.mGuiSkin;
			SelectionManager.GetInstance().Modal = true;
			
			MHGuiMenu menu = null;
			if (mGuiObject.FindMenu("BaseMenu", ref menu)){
				menu.SetVisible( true, false );
			
				MHGuiMenuElement element = null;
				if (menu.FindElement("ResourceBackground", ref element)){
					// WILD has no case, so the label keeps whatever text it already had.
					switch(mFlowerData.mType){
					case FlowerType.CLOVER:
						element.Text = "Clover";
						break;
					case FlowerType.BUCKWHEAT:
						element.Text = "Buckwheat";
						break;
					case FlowerType.TUPELO:
						element.Text = "Tupelo";
						break;
					}
				}
				
				element = null;
				if (menu.FindElement("ResourceGuageBorder1", ref element)){
					switch(mFlowerData.mState){
					case FlowerState.YOUNG:
						element.Text = "Pollinated:";
						break;
					case FlowerState.NORMAL:
						element.Text = "Nectar:";
						break;
					case FlowerState.OLD:
						element.SetVisible(false);
						break;
					}
				}
				
				element = null;
				if (menu.FindElement("ResourceGuageBar1", ref element)){
					switch(mFlowerData.mState){
					case FlowerState.YOUNG:
						// The bar width is the fraction of the full 237-unit width scaled to the
						// screen: 25 of 50 pollen fills half.
						element.Width = (GetTotalPollenRecived() / (float)GetPollenForPollination()) * (237.0f * MHGUI.ScreenWidthRatio);
						break;
					case FlowerState.NORMAL:
						element.Width = (mFlowerData.mNector / STARTING_NECTAR) * (237.0f * MHGUI.ScreenWidthRatio);
						break;
					case FlowerState.OLD:
						element.SetVisible(false);
						break;
					}
				}
				
				element = null;
				if (menu.FindElement("ResourceGuageBorder2", ref element)){
					switch(mFlowerData.mState){
					case FlowerState.YOUNG:
						element.SetVisible(false);
						break;
					case FlowerState.NORMAL:
						element.SetVisible(true);
						element.Text = "Pollen:";
						break;
					case FlowerState.OLD:
						element.SetVisible(false);
						break;
					}
				}
				
				element = null;
				if (menu.FindElement("ResourceGuageBar2", ref element)){
					switch(mFlowerData.mState){
					case FlowerState.YOUNG:
						element.SetVisible(false);
						break;
					case FlowerState.NORMAL:
						element.SetVisible(true);	
						element.Width = (mFlowerData.mPollen / STARTING_POLLEN) * (237.0f * MHGUI.ScreenWidthRatio);
						break;
					case FlowerState.OLD:
						element.SetVisible(false);				
						break;
					}
				}
				
				element = null;
				if (menu.FindElement("ResourceButton", ref element)){
					element.SetVisible(false);
				}
			}
		} else {
			// Hides the dialog, then releases focus, clears modal mode and resumes the game.
			mGuiObject.SetVisible( false, true );
			SelectionManager.GetInstance().Release();
			SelectionManager.GetInstance().Modal = false;
			InGame.ResumeGame();
		}
	}
	
	/// <summary>
	/// Dialog callback for the close button.
	/// </summary>
	public void OnCloseClicked( MHGuiMenuElement element ){
		ShowGui(false);		
	}
}

[System.Serializable]
public class FlowerSaveData : MapEntitySaveData{
	public FlowerType mType;
	public FlowerState mState;
	public float mNector;
	public float mPollen;
	public float[] mPollenRecived;

	public FlowerSaveData() {
		// COUNT marks type and state as not yet assigned.
		mType = FlowerType.COUNT;
		mState = FlowerState.COUNT;
		mNector = 0;
		mPollen = 0;
		// One slot per flower type, indexed by the enum's integer value.
		mPollenRecived = new float[(int)FlowerType.COUNT];

		for (int i = 0; i < (int)FlowerType.COUNT; ++i) {
			mPollenRecived[i] = 0.0f;
		}
	}
	
	/// <summary>
	/// Deserialization constructor. The keys must match the names written in GetObjectData, and the
	/// enums are read back from ints.
	/// </summary>
	public FlowerSaveData( SerializationInfo info, StreamingContext ctxt ) : base(info, ctxt ) {
        mType = (FlowerType)(int)info.GetValue("Type", typeof(int));
        mState = (FlowerState)(int)info.GetValue("State", typeof(int));
        mNector = (float)info.GetValue("Nectar", typeof(float));
        mPollen = (float)info.GetValue("Pollen", typeof(float));
        mPollenRecived = (float[])info.GetValue("PollenReceived", typeof(float[]));
    }
	
    public override void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
        base.GetObjectData(info, ctxt);
        info.AddValue("Type", (int)mType);
        info.AddValue("State", (int)mState);
        info.AddValue("Nectar", mNector);
        info.AddValue("Pollen", mPollen);
        info.AddValue("PollenReceived", mPollenRecived);
    }
}
