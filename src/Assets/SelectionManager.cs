/*
 * A singleton that decides which MonoBehaviour holds input focus. TakeFocus refuses focus while a
 * modal is up, while InGame is placing an object or item, or while the cursor is over the GUI for
 * anything not tagged GuiManager. Otherwise it either moves focus, telling the old holder
 * OnLostFocus, or, while the holder waits for actions, forwards the click to it as an OnResponse
 * event and counts one action down.
 */
using UnityEngine;

public sealed class SelectionManager
{
	private SelectionManager()
	{
		mFocus = null;
		mWaitingForAction = false;
		mNumberOfActions = 0;
		mOverGui = 0;
		mOnGuiModal = false;
	}
	private static readonly SelectionManager mInstance = new SelectionManager();
	
	/// <summary>
	/// A counter rather than a flag. Each true adds one and each false subtracts one, clamped at
	/// zero, so setting true, true, false leaves 1 and still reports over-GUI.
	/// </summary>
	public bool OverGui
	{
		get
		{
			return mOverGui > 0;
		}
		set
		{
			if(value == true)
				++mOverGui;
			else
				--mOverGui;

			if(mOverGui < 0 )
				mOverGui = 0;
		}
	}
	
	public void CompleteReset()
	{
		mFocus = null;
		mWaitingForAction = false;
		mModal = false;
		mNumberOfActions = 0;
		mOverGui = 0;
		mOnGuiModal = false;
	}

	public bool WaitingForAction { get { return mWaitingForAction; } set { mWaitingForAction = value; } }
	/// <summary>
	/// A positive count also turns waiting on, and a count at or below zero stores 0 and turns
	/// waiting off. So decrementing from 1 ends the wait.
	/// </summary>
	public int NumberOfActions
	{
		get
		{
			return mNumberOfActions;
		}
		set
		{
		mWaitingForAction = true;
			mNumberOfActions = value;
			if(value <= 0)
			{
				mWaitingForAction = false;
				mNumberOfActions = 0;
			}
		}
	}
	public bool Modal{ get { return mModal; } set { mModal = value; } }
	public bool OnGuiModal { get { return mOnGuiModal; } set { mOnGuiModal = value; } }
	
	//
	// Accessor
	//
	public static SelectionManager GetInstance()
	{
		return mInstance;
	}

	public bool TakeFocus(MonoBehaviour obj)
	{
		//
		// This should NEVER be allowed to happen
		//
		if( Modal == true ||
			mOnGuiModal == true )
		{
			Debug.LogWarning("Modal is active, nothing can take focus");
			return false;
		}
		// If we have an World object that is being placed, we cannot take focus on ANYTHIGN 3d
		InGame ingame = Camera.main.GetComponent("InGame") as InGame;
		if (ingame.PlacingObject || ingame.PlacingItem)
		{
			Debug.LogWarning("Placing Object, nothing can take focus");
			return false;
		}

		//
		// Cursor is over the GUI, we cannot allow 3D clicks
		//
		if( OverGui == true &&
			obj.tag != "GuiManager" )
		{
			Debug.Log("We are over the GUI, 3D objects can not take control.");
			return false;
		}


		//
		// We aren't awaiting a response from the current manager, or we have no mFocus
		//
		if (mWaitingForAction == false ||
			mFocus == null)
		{
			// The previous holder, even when it is the clicked object itself, gets OnLostFocus
			// before focus moves.
			if (mFocus!=null)
				mFocus.SendMessage("OnLostFocus", SendMessageOptions.DontRequireReceiver);

			Debug.Log(obj.name + " Has Focus");
			mFocus = obj;
			return true;
		}
		else
		{
			//
			// We are awaiting Response, Send the response back to the mFocus
			//
			if (mWaitingForAction ==  true)
			{
				// While waiting, the clicked object does not take focus; the holder receives it as
				// a response and the method returns false.
				mInstance.NumberOfActions--;
				Debug.Log("Selection Manager Take Focus Sending Response Message");   
				SMEvent evt = new SMEvent(obj);
				mFocus.SendMessage("OnResponse",evt,SendMessageOptions.DontRequireReceiver);
			}
		}
		return false;
	}

	private static void SendResponse(SMEvent evt)
	{
		// Nothing happens with no holder or while over the GUI; otherwise one action is counted
		// down, as in TakeFocus.
		if (mInstance.mFocus!=null &&
			mInstance.OverGui == false)
		{
			mInstance.NumberOfActions--;
			mInstance.mFocus.SendMessage("OnResponse",evt,SendMessageOptions.DontRequireReceiver );
		}
	}

	public static void SendResponse(string name)
	{
		SMEvent evt = new SMEvent(name);
		SendResponse(evt);
	}

	public static void SendResponse(MonoBehaviour obj)
	{
		SMEvent evt = new SMEvent(obj);
		SendResponse(evt);
	}

	public void Release()
	{
		if (mFocus!=null)
			mFocus.SendMessage("OnLostFocus", SendMessageOptions.DontRequireReceiver);
			
		Reset();
	}

	/// <summary>
	/// Clears the modal flag, waiting state and holder, but leaves OverGui and OnGuiModal, unlike
	/// CompleteReset.
	/// </summary>
	private void Reset()
	{
		Modal = false;
		NumberOfActions = 0;
		mFocus = null;
	}

	//
	// member Variables
	//
	private MonoBehaviour	mFocus;
	private bool			mWaitingForAction;
	private int				mNumberOfActions;
	private bool			mModal;
	private int				mOverGui;
	private bool			mOnGuiModal;
}
