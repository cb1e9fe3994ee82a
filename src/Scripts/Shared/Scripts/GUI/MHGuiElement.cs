/*
 * A MonoBehaviour base for GUI elements that turns Unity's mouse callbacks into a NORMAL, HOVER or
 * DOWN state and forwards each event to a receiver by method name. AddEventListner stores one
 * method name per GUIEVENT, and SendEventMessage delivers it. A GameObject receiver gets
 * SendMessage with this element as the argument. Any other Object gets a reflection call with no
 * arguments. OnMouseUp decides between click and double click from the time since the previous
 * release. Hovering marks SelectionManager's OverGui flag so other input can tell the pointer is
 * over GUI.
 */
using UnityEngine;

public class MHGuiElement : MonoBehaviour
{	
	/// <summary>
	/// Maximum seconds between two releases for the second one to raise clickCount.
	/// </summary>
	private static float doubleClickSensitivity = .5f;
	protected ButtonState mState;
	
    /// <summary>
    /// Method names per event; an empty name means SendEventMessage sends nothing for that event.
    /// </summary>
    private string mOnMouseEnter = string.Empty;
	private string mOnMouseExit = string.Empty;
	private string mOnMouseDown = string.Empty;
	private string mOnMouseUp = string.Empty;
    private string mOnMouseClick = string.Empty;
    private string mOnMouseDoubleClick = string.Empty;
    /// <summary>
    /// A GameObject receiver gets SendMessage(name, this); any other Object has its public method
    /// of that name invoked with no arguments.
    /// </summary>
    public Object MsgReceiver;
	
    public bool DoubleClickEnabled;
    private float lastClickTime;
    private int clickCount = 1;
	
	protected bool mOverElement;
	/// <summary>
	/// Set true in Awake; while true, OnMouseOver keeps OverGui raised on every hover callback.
	/// </summary>
	protected bool mUseCustomHitTest;
	
	private float mAlphaThreshhold;
	private bool mMouseEnabled;
	
	private string mStyleName;
	public string StyleName
	{
		get
		{
			return mStyleName;
		}
		set
		{
			mStyleName = value;
		}
	}
	
	public bool ButtonDown
	{
		get
		{
			return mState == ButtonState.DOWN;
		}
	}
	/// <summary>
	/// NORMAL and HOVER both count as up; only DOWN does not.
	/// </summary>
	public bool ButtonUp
	{
		get
		{
			return !(mState == ButtonState.DOWN);
		}
	}
	
	public float AlphaThreshhold
	{
		get
		{
			return mAlphaThreshhold;
		}
		set
		{
			mAlphaThreshhold = value;
		}
	}
	
	public bool MouseEnabled
	{
		get
		{
			return mMouseEnabled;
		}
		set
		{
			mMouseEnabled = value;
		}
	}
		
	protected virtual void Awake()
	{
		mOverElement = false;
		mAlphaThreshhold = 0.0f;	
		mUseCustomHitTest = true;
		mMouseEnabled = true;
		gameObject.hideFlags = HideFlags.HideInHierarchy;
	}

	protected virtual void Start()
	{
	}
	
	/// <summary>
	/// A later call for the same event replaces the earlier name, and unlisted events are ignored.
	/// The name is stored even after the error log, but nothing is sent while mMouseEnabled is
	/// false.
	/// </summary>
	public void AddEventListner(GUIEVENT evt, string functionName)
	{
		if(!mMouseEnabled)
		{
			Debug.LogError("Mouse Enabled must be set to true if adding an event listener.",this);	
		}
		switch(evt)
		{
		case GUIEVENT.GEVT_CLICK:
			mOnMouseClick = functionName;
			break;
        case GUIEVENT.GEVT_DOUBLE_CLICK:
            mOnMouseDoubleClick = functionName;
            break;
        case GUIEVENT.GEVT_ON_MOUSE_ENTER:
			mOnMouseEnter = functionName;
			break;
		case GUIEVENT.GEVT_ON_MOUSE_EXIT:
			mOnMouseExit = functionName;
			break;
		case GUIEVENT.GEVT_ON_MOUSE_DOWN:
			mOnMouseDown = functionName;
			break;
		case GUIEVENT.GEVT_ON_MOUSE_UP:
			mOnMouseUp = functionName;
			break;
		default:
			break;
		}
	}
	
	public virtual bool Visible
	{
        get
        {
            if (gameObject == null)
            {
                return false;
            }
            return gameObject.active;
        }

		set
		{
            if (gameObject == null)
            { 
                return;
            }
			gameObject.active = value;
			// don't reset the state if we are simply enabling this gui element again.
			// The GUI system will deactivate elements which have not been touch.
			if(!value && mOverElement)
			{
				// Hiding while hovered runs the exit path so the state returns to NORMAL and
				// OverGui is cleared.
				OnMouseExit();
			}
		}
	}
	
	/// <summary>
	/// Keeps x and y and replaces only the world z with the depth value.
	/// </summary>
	public virtual void SetZDepth(float depth)
	{
		Vector3 pos = this.gameObject.transform.position;
		this.gameObject.transform.position = new Vector3(pos.x, pos.y, depth);
	}
	
	public bool MouseEnter
	{
		get
		{
			return mOverElement;
		}
	}
	
	public virtual void OnMouseEnter()
	{
		if(!mMouseEnabled)
		{
			return;
		}
		mOverElement = true;
		mState = ButtonState.HOVER;
		SelectionManager.GetInstance().OverGui = true;
		SendEventMessage( mOnMouseEnter );
	}
	
	public virtual void OnMouseOver()
	{
		if(!mMouseEnabled)
		{
			return;
		}
		
		if(mUseCustomHitTest)
		{
			SelectionManager.GetInstance().OverGui = true;
		}
	}
	
	public virtual void OnMouseDown()
	{
		if(!mMouseEnabled)
		{
			return;
		}
		mState = ButtonState.DOWN;
		SendEventMessage( mOnMouseDown );
	}
	
	/// <summary>
	/// Messages are dropped when the name is empty or the mouse is disabled, so a disabled element
	/// fires no events.
	/// </summary>
	private void SendEventMessage(string msgFunction)
	{
		if(msgFunction == string.Empty || !mMouseEnabled)
		{
			return;
		}
		
		// Ok, for some reason SendMessage is causing us GC problems.
		// So, we will avoid it if we can.
		if(MsgReceiver is GameObject)
		{
			GameObject obj = MsgReceiver as GameObject;
			// There IS still a GC collection here, but we don't
			// know how to get around it (without not using this path).	
			obj.SendMessage(msgFunction, this);
		}
		else
		{
			//**WARNING**, using reflection is probably slow.
			System.Type mvType = MsgReceiver.GetType();
            System.Reflection.MethodInfo mi = mvType.GetMethod(msgFunction);
            // Added object[] as an explicit cast to this method.  We want no parameters passed in.
            mi.Invoke(MsgReceiver, (object[])null);
		}
	}
	
	public virtual void OnMouseUp()
	{
		if(!mMouseEnabled)
		{
			return;
		}
		SendEventMessage( mOnMouseUp );
		
		// Example: releases at t=10.0 and t=10.4 differ by 0.4 ≤ 0.5, so clickCount becomes 2. A
		// release at t=11.0 differs by 0.6, so it resets to 1. lastClickTime starts at 0, so a
		// release in the first half second of play counts as a repeat.
		if(Time.time - lastClickTime <= doubleClickSensitivity)
		{
			clickCount++;
		}
		else
		{
			clickCount = 1;
		}
		// A click fires only if the press began on this element (state DOWN); otherwise the
		// release just returns to HOVER. With double clicks disabled, repeated fast releases still
		// each send a single click.
		if(mState == ButtonState.DOWN)
		{
			mState = ButtonState.HOVER;

			if (clickCount == 1)
			{
				SendEventMessage( mOnMouseClick );
			}
			else if(DoubleClickEnabled)
			{
				SendEventMessage( mOnMouseDoubleClick );
			}
            else
			{
				SendEventMessage( mOnMouseClick );
			}
		}
		else
		{
			mState = ButtonState.HOVER;	
		}
		lastClickTime = Time.time;
	}
	
	/// <summary>
	/// Shared exit steps that leave mOverElement untouched; OnMouseExit clears it first.
	/// </summary>
	protected void MouseExit()
	{
		if(!mMouseEnabled)
		{
			return;
		}
		mState = ButtonState.NORMAL;
        SelectionManager.GetInstance().OverGui = false;
		SendEventMessage( mOnMouseExit );
	}
	
	public virtual void OnMouseExit()
	{
		if(!mMouseEnabled)
		{
			return;
		}
		mOverElement = false;
		MouseExit();
	}
	
	/// <summary>
	/// The default hit test never reports a hit; derived elements override it.
	/// </summary>
	public virtual bool IsOverElement(Vector3 pos)
	{
		return false;
	}
}
