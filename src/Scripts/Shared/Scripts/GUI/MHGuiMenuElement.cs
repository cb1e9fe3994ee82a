/*
 * Describes one Bitmap, Label or Button menu item read from XML, later turned into an MHButton or
 * MHLabel through MHGUI. The constructor reads layout, enabled and disabled variants of style,
 * text and label offset, tooltips, and child action elements. Sizes and offsets are scaled by
 * MHGUI's screen ratios, with 1280×720 as the default size. BuildElement creates the GUI object
 * and registers OnClick, OnMouseEnter and OnMouseExit so that object calls back here. DoAction
 * then runs the matching actions: it either calls a named method on the action target or shows and
 * hides menus found through the loader. The property setters push changes into the built object,
 * and tooltips go through the shared MHGUI.CurrenToolTip.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Being an Object lets it serve as MHGuiElement.MsgReceiver. It is not a GameObject, so its event
/// methods are reached by reflection with no arguments.
/// </summary>
public class MHGuiMenuElement : Object
{
	public enum MHGuiActionType
	{
		at_FUNCTION,
		at_HIDE_MENU,
		at_HIDE_CHILD_MENUS,
		at_HIDE_LOWER_LEVEL_MENUS,
        at_HIDE_SAME_AND_LOWER_LEVEL_MENUS,
		at_SHOW_MENU,
		/// <summary>
		/// Unknown Type strings map to at_COUNT, which DoAction never acts on.
		/// </summary>
		at_COUNT,	
	}
	
	private string mName;
	private MHGuiMenuElementType mType;
	private string mStyle;
	private string mText;
	
	private string mLocation;
	private int mPosition;
	private float mWidth;
	private float mHeight;
	private List<MHGuiAction> mActions;
	private MHGuiElement mGuiObject;
	private int mDepth;
	private float mAlphaThreshold;
	private Vector2 mLabelOffset;
	private MHGuiLoader mLoader;
	
	private string mDisabledStyle;
	private string mDisabledText;
	private Vector2 mDisabledLabelOffset;
	
	private string mTooltip;
	public string mDisTooltip;
    public string ToolTip
    {
        get
        {
            return mTooltip;
        }
        set
        {
            // If this element's tooltip is the one showing, the display switches to the new text.
            // The non-empty check keeps an empty tooltip from matching an empty current one.
            if (mTooltip != string.Empty && MHGUI.CurrenToolTip == mTooltip)
            {
                MHGUI.CurrenToolTip = value;
            }
            mTooltip = value;
        }
    }
	
	private class MHGuiAction
	{
		public GUIEVENT mEvent;
		public MHGuiActionType mAction;
		/// <summary>
		/// Holds the method name for FUNCTION actions and a menu name for all others.
		/// </summary>
		public string mFocus;
		/// <summary>
		/// Set in BuildElement, and only for FUNCTION actions.
		/// </summary>
		public Object mTarget;
		
		public MHGuiAction(GUIEVENT evnt, MHGuiActionType action, string focus)
		{
			mEvent = evnt;
			mAction = action;
			mFocus = focus;
			mTarget = null;
		}
	}
	
	public MHGuiMenuElement(XmlElement root)
	{
		if(root == null)
		{
			return;	
		}
		
		// The tag name selects the kind; unknown tags become met_COUNT, for which BuildElement
		// creates no object.
		mType = StringToElementType(root.Name);
		mName = root.GetAttribute("Name");
		mStyle = root.GetAttribute("Style");
		if(root.HasAttribute("Text"))
		{
			mText = root.GetAttribute("Text");
		}
		else
		{
			mText = string.Empty;
			
		}
		mLocation = root.GetAttribute("Location");
		mPosition = int.Parse(root.GetAttribute("Position"));
		
		if(root.HasAttribute("Width"))
		{
			// Example: Width="200" with ScreenWidthRatio 1.5 gives 300.
			mWidth = float.Parse(root.GetAttribute("Width"), CultureInfo.InvariantCulture) * MHGUI.ScreenWidthRatio;
		}
		else
		{
			mWidth = 1280.0f * MHGUI.ScreenWidthRatio;	
		}
		if(root.HasAttribute("Height"))
		{
			mHeight = float.Parse(root.GetAttribute("Height"), CultureInfo.InvariantCulture) * MHGUI.ScreenHeightRatio;
		}
		else
		{
			mHeight = 720.0f * MHGUI.ScreenHeightRatio;	
		}
		if(root.HasAttribute("AlphaThreshold"))	
		{
			mAlphaThreshold = float.Parse(root.GetAttribute("AlphaThreshold"), CultureInfo.InvariantCulture);
		}
		else
		{
			mAlphaThreshold = 0;	
		}
		// -10000 marks an unset axis; an offset is applied only when both X and Y are given, so
		// LabelX alone is ignored.
		mLabelOffset = new Vector2(-10000,-10000);
		if(root.HasAttribute("LabelX"))
		{
			mLabelOffset.x = float.Parse(root.GetAttribute("LabelX"), CultureInfo.InvariantCulture) * MHGUI.ScreenWidthRatio;
		}
		if(root.HasAttribute("LabelY"))
		{
			mLabelOffset.y = float.Parse(root.GetAttribute("LabelY"), CultureInfo.InvariantCulture) * MHGUI.ScreenHeightRatio;
		}
		if(root.HasAttribute("Depth"))
		{
			mDepth = int.Parse(root.GetAttribute("Depth"));
		}
		else
		{
			mDepth = -1;	
		}
		
		if(root.HasAttribute("DisStyle"))	
		{
			mDisabledStyle = root.GetAttribute("DisStyle");
		}
		else
		{
			// Missing disabled variants fall back to the enabled ones.
			mDisabledStyle = mStyle;
		}
		if(root.HasAttribute("DisText"))	
		{
			mDisabledText = root.GetAttribute("DisText");
		}
		else
		{
			mDisabledText = mText;	
		}
		
		if(root.HasAttribute("DisLabelX") && root.HasAttribute("DisLabelY"))
		{
			mDisabledLabelOffset = new Vector2(float.Parse(root.GetAttribute("DisLabelX"), CultureInfo.InvariantCulture) * MHGUI.ScreenWidthRatio, float.Parse(root.GetAttribute("DisLabelY"), CultureInfo.InvariantCulture) * MHGUI.ScreenHeightRatio);	
		}
		else
		{
			// Without both disabled coordinates, the enabled offset is reused, unset marker
			// included.
			mDisabledLabelOffset = mLabelOffset;
		}
		
		// Load the tooltip if there is one
		if(root.HasAttribute("Tooltip"))
		{
			// Turns the two-character sequence \n in the attribute into a real line break.
			mTooltip = root.GetAttribute("Tooltip").Replace("\\n","\n");
		}
		else
		{
			mTooltip = string.Empty;
		}
		if(root.HasAttribute("DisTooltip"))	
		{
			mDisTooltip = root.GetAttribute("DisTooltip").Replace("\\n","\n");
		}
		else
		{
			mDisTooltip = string.Empty;
		}
		mGuiObject = null;
		XmlNodeList action_list = root.ChildNodes;
		mActions = new List<MHGuiAction>(action_list.Count);
		for(int i = 0; i < action_list.Count; ++i)
		{
			if(action_list[i].NodeType == XmlNodeType.Element)
			{
				XmlElement elem = action_list[i] as XmlElement;
				if(elem != null)
				{		
						// Every child element is read as an action; missing Event or Type
						// attributes give COUNT values that never match.
						MHGuiAction action = new MHGuiAction(StringToGuiEvent(elem.GetAttribute("Event")), StringToActionType(elem.GetAttribute("Type")), elem.GetAttribute("Target"));
						mActions.Add(action);
				}
			}
		}
	}
	
	public string Name
	{
		get
		{
			return mName;
		}
	}
	
	public float Width
	{
		get
		{
			return mWidth;
		}
		set
		{
			mWidth = value;
			// Only buttons are resized; labels keep their size.
			if(mGuiObject != null && mGuiObject is MHButton)
			{
				(mGuiObject as MHButton).Width = value;
			}
		}
	}
	
	public string Text
	{
		get
		{
			return mText;
		}
		set
		{
			mText = value;
			if(mGuiObject != null)
			{
				if(mGuiObject is MHLabel)
				{
					(mGuiObject as MHLabel).SetText(value);
				}
				else if(mGuiObject is MHButton)
				{
					(mGuiObject as MHButton).SetText(value);	
				}
			}
		}
	}
	
	public string Style
	{
		get
		{
			return mStyle;
		}
		set
		{
			mStyle = value;
			if(mGuiObject != null)
			{
				if(mGuiObject is MHLabel)
				{
					(mGuiObject as MHLabel).SetStyle(value);
				}
				else if(mGuiObject is MHButton)
				{
					(mGuiObject as MHButton).SetStyle(value);	
				}
			}
		}
	}
	
	public int Position
	{
		get
		{
			return mPosition;
		}
		set
		{
			mPosition = value;
			if(mLoader != null && mGuiObject != null)
			{
				Vector2 pos = mLoader.GetPosition(mLocation, mPosition);
				if(mGuiObject is MHLabel)
				{
					// Labels take y flipped against the 720 reference. With ratio 1, y=100 becomes
					// 620, while buttons take y unchanged.
					pos.y = 720.0f * MHGUI.ScreenHeightRatio - pos.y;
					(mGuiObject as MHLabel).SetPos(pos);	
					if(mDepth >= 0)
					{
						mGuiObject.SetZDepth(mDepth);	
					}	
				}
				else
				{
					(mGuiObject as MHButton).ChangePosition(pos.x, pos.y);
					if(mDepth >= 0)
					{
						mGuiObject.SetZDepth(mDepth);	
					}
				}
			}
		}
	}
	
	private static GUIEVENT StringToGuiEvent(string str)
	{
		if(str == "ON_MOUSE_ENTER")
		{
			return GUIEVENT.GEVT_ON_MOUSE_ENTER;	
		}
		else if(str == "ON_MOUSE_EXIT")
		{
			return GUIEVENT.GEVT_ON_MOUSE_EXIT;	
		}
		else if(str == "ON_MOUSE_DOWN")
		{
			return GUIEVENT.GEVT_ON_MOUSE_DOWN;	
		}
		else if(str == "ON_MOUSE_UP")
		{
			return GUIEVENT.GEVT_ON_MOUSE_UP;	
		}
		else if(str == "CLICK")
		{
			return GUIEVENT.GEVT_CLICK;	
		}
        else if (str == "DOUBLE_CLICK")
        {
            return GUIEVENT.GEVT_DOUBLE_CLICK;
        }
		// Unknown event strings yield GEVT_COUNT, which no element ever raises.
		return GUIEVENT.GEVT_COUNT;		
	}
	
	private static MHGuiMenuElementType StringToElementType(string str)
	{
		if(str == "Bitmap")
		{
			return MHGuiMenuElementType.met_BITMAP;	
		}
		else if(str == "Label")
		{
			return MHGuiMenuElementType.met_LABEL;	
		}
		else if(str == "Button")
		{
			return MHGuiMenuElementType.met_BUTTON;	
		}
		return MHGuiMenuElementType.met_COUNT;	
	}
	
	private static MHGuiActionType StringToActionType(string str)
	{
		
		if(str == "FUNCTION")
		{
			return MHGuiActionType.at_FUNCTION;	
		}
		else if(str == "HIDE_MENU")
		{
			return MHGuiActionType.at_HIDE_MENU;	
		}
		else if(str == "HIDE_CHILD_MENUS")
		{
			return MHGuiActionType.at_HIDE_CHILD_MENUS;	
		}
		else if(str == "HIDE_LOWER_LEVEL_MENUS")
		{
			return MHGuiActionType.at_HIDE_LOWER_LEVEL_MENUS;	
		}
		else if(str == "HIDE_SAME_AND_LOWER_LEVEL_MENUS")
		{
			return MHGuiActionType.at_HIDE_SAME_AND_LOWER_LEVEL_MENUS;	
		}
		else if(str == "SHOW_MENU")
		{
			return MHGuiActionType.at_SHOW_MENU;	
		}
		
		return MHGuiActionType.at_COUNT;	
	}
	
	public void BuildElement(MHGuiLoader loader, Object action_target)
	{
		mLoader = loader;
		// The global depth is saved and restored at the end, so an element's own Depth does not
		// leak into its siblings.
		int old_depth = MHGUI.Depth;
		if(mDepth != -1)
		{
			MHGUI.Depth = mDepth;
		}
		if(mType == MHGuiMenuElementType.met_BITMAP)
		{
			Vector2 pos = loader.GetPosition(mLocation,mPosition);
			MHButton btn = MHGUI.Button(mName, new Rect(pos.x,pos.y,mWidth,mHeight), mText);
			btn.SetStyle( mStyle );
			// A bitmap is not interactive unless it has a tooltip, in which case it gets the same
			// three listeners as a button.
			btn.MouseEnabled = false;
            // Objects are created hidden; MHGuiMenu.SetVisible reveals them.
            btn.Visible = false;
			if(mDepth >= 0)
			{
				btn.SetZDepth(mDepth);	
			}
			else
			{
				// Adopting the current depth lets the Position setter reapply it later.
				mDepth = MHGUI.Depth;	
			}
			if(mLabelOffset.x != -10000 && mLabelOffset.y != -10000)
			{
				btn.SetTextPos(mLabelOffset.x, mLabelOffset.y);	
			}
			mGuiObject = btn;
			
			if(mTooltip != string.Empty || mDisTooltip != string.Empty)
			{
				btn.MouseEnabled = true;
				btn.MsgReceiver = this;	
	            btn.AddEventListner(GUIEVENT.GEVT_CLICK, "OnClick" );
				btn.AddEventListner(GUIEVENT.GEVT_ON_MOUSE_ENTER, "OnMouseEnter");
				btn.AddEventListner(GUIEVENT.GEVT_ON_MOUSE_EXIT, "OnMouseExit");
			}
		}
		else if(mType == MHGuiMenuElementType.met_LABEL)
		{
			Vector2 pos = loader.GetPosition(mLocation,mPosition);
			pos.y = 720.0f * MHGUI.ScreenHeightRatio - pos.y;
			MHLabel lbl = MHGUI.Label(mName,mText, pos);
			lbl.SetStyle(mStyle);
			lbl.MouseEnabled = false;
			if(mDepth >= 0)
			{
				lbl.SetZDepth(mDepth);	
			}
			else
			{
				mDepth = MHGUI.Depth;	
			}
			mGuiObject = lbl; 
            lbl.Visible = false;
		}
		else if(mType == MHGuiMenuElementType.met_BUTTON)
		{
			Vector2 pos = loader.GetPosition(mLocation,mPosition);
			MHButton btn = MHGUI.Button(mName, new Rect(pos.x,pos.y,mWidth,mHeight), mText);
			btn.SetStyle(mStyle);
			btn.AlphaThreshhold = mAlphaThreshold;
			// With this element as receiver, the button calls OnClick, OnMouseEnter and
			// OnMouseExit by name.
			btn.MsgReceiver = this;

			btn.Visible = false;

			btn.AddEventListner(GUIEVENT.GEVT_CLICK, "OnClick" );
			btn.AddEventListner(GUIEVENT.GEVT_ON_MOUSE_ENTER, "OnMouseEnter");
			btn.AddEventListner(GUIEVENT.GEVT_ON_MOUSE_EXIT, "OnMouseExit");
			if(mDepth >= 0)
			{
				btn.SetZDepth(mDepth);	
			}
			else
			{
				mDepth = MHGUI.Depth;	
			}
			if(mLabelOffset.x != -10000 && mLabelOffset.y != -10000)
			{
				btn.SetTextPos(mLabelOffset.x, mLabelOffset.y);
			}		
			mGuiObject = btn;
		}
		
		// Only mouse-enabled objects are registered, at the depth active before it is restored.
		if(mGuiObject.MouseEnabled && ClickManager.GetInstance() != null)
		{
			ClickManager.GetInstance().AddElement(mGuiObject, (uint)MHGUI.Depth);
		}
		MHGUI.Depth = old_depth;
		// FUNCTION actions call into the action object passed down from the loader; other actions
		// work through mLoader.
		foreach(MHGuiAction action in mActions)
		{
			if(action.mAction == MHGuiActionType.at_FUNCTION)
			{
				action.mTarget = action_target;
			}
		}
	}
	
	public void SetVisible(bool visible)
	{
		// The implicit bool of Unity's Object is false for null or destroyed objects.
		if(mGuiObject)
		{
			mGuiObject.Visible = visible;
		}
		// Hiding clears the shared tooltip only when it shows this element's text.
		if(!visible && ((mTooltip != string.Empty && mTooltip == MHGUI.CurrenToolTip) || (mDisTooltip != string.Empty && mDisTooltip == MHGUI.CurrenToolTip)))
        {
            MHGUI.CurrenToolTip = string.Empty;
        }
	}
	
	public void OnMouseExit()
	{
        // The element counts as enabled when its object's style is mStyle; otherwise the disabled
        // tooltip applies.
        if(mGuiObject.StyleName == mStyle)
		{
			if(MHGUI.CurrenToolTip == mTooltip)
			{
				MHGUI.CurrenToolTip = string.Empty;
			}
		}
		else
		{
			if(MHGUI.CurrenToolTip == mDisTooltip)
			{
                MHGUI.CurrenToolTip = string.Empty;
			}
		}
		DoAction(GUIEVENT.GEVT_ON_MOUSE_EXIT);
	}
	
	public void OnMouseEnter()
	{
		if(mGuiObject.StyleName == mStyle)
		{
			if(mTooltip != string.Empty)
			{
				MHGUI.CurrenToolTip = mTooltip;
			}
		}
		else
		{
			if(mDisTooltip != string.Empty)
			{
				MHGUI.CurrenToolTip = mDisTooltip;
			}
		}
		DoAction(GUIEVENT.GEVT_ON_MOUSE_ENTER);	
	}
	
	public void OnClick()
	{
		DoAction(GUIEVENT.GEVT_CLICK);
	}

	private void DoAction(GUIEVENT gevent)
	{
		// Every action bound to this event runs, in XML order.
		foreach(MHGuiAction action in mActions)
		{
			if(action.mEvent == gevent)
			{
				if(action.mAction == MHGuiActionType.at_FUNCTION)
				{
					System.Type mvType = action.mTarget.GetType();
					System.Reflection.MethodInfo mi = mvType.GetMethod(action.mFocus);
					// Calls the target's public method named mFocus with this element as its only
					// argument.
					mi.Invoke(action.mTarget, new object[]{this});
				}
				else if(action.mAction == MHGuiActionType.at_HIDE_CHILD_MENUS)
				{
					MHGuiMenu menu = null;
					if(mLoader.FindMenu(action.mFocus, ref menu))
					{
						menu.SetChildVisible(false, true);		
					}
				}
				else if(action.mAction == MHGuiActionType.at_HIDE_LOWER_LEVEL_MENUS)
				{
					MHGuiMenu menu = null;
					if(mLoader.FindMenu(action.mFocus, ref menu))
					{
						// Hides the parent's whole subtree, then reshows the parent's direct
						// submenus without recursion. The named menu and its siblings stay visible
						// while their descendants are hidden.
						menu.Parent.SetChildVisible(false, true);
						menu.Parent.SetChildVisible(true, false);		
					}
				}
				else if(action.mAction == MHGuiActionType.at_HIDE_MENU)
				{
					MHGuiMenu menu = null;
					if(mLoader.FindMenu(action.mFocus, ref menu))
					{
						menu.SetVisible(false, false);	
					}
				}
				else if(action.mAction == MHGuiActionType.at_HIDE_SAME_AND_LOWER_LEVEL_MENUS)
				{
					MHGuiMenu menu = null;
                    if (mLoader.FindMenu(action.mFocus, ref menu))
					{
                        // Hides the named menu, its siblings and all their descendants. For a
                        // top-level menu the parent is the loader.
                        menu.Parent.SetChildVisible(false, true);
					}
				}
				else if(action.mAction == MHGuiActionType.at_SHOW_MENU)
				{
					MHGuiMenu menu = null;
					if(mLoader.FindMenu(action.mFocus, ref menu))
					{
						menu.SetVisible(true, false);	
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Swaps between the enabled and disabled style, text and label offset. Types other than Label
	/// are treated as MHButton. Disabling turns off both the component and its mouse events, so the
	/// element's actions stop firing.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		if(mGuiObject == null)
		{
			return;	
		}
		if(enabled)
		{
			if(mType == MHGuiMenuElementType.met_LABEL)
			{
				MHLabel lbl = mGuiObject as MHLabel;
				lbl.SetStyle(mStyle);
				lbl.SetText(mText);
			}
			else
			{
				MHButton btn = mGuiObject as MHButton;
				btn.SetStyle(mStyle);
				btn.SetText(mText);
				if(mLabelOffset.x != -10000 && mLabelOffset.y != -10000)
				{
					btn.SetTextPos(mLabelOffset.x, mLabelOffset.y);	
				}
			}
		}
		else
		{
			if(mType == MHGuiMenuElementType.met_LABEL)
			{
				MHLabel lbl = mGuiObject as MHLabel;
				lbl.SetStyle(mDisabledStyle);
				lbl.SetText(mDisabledText);
			}
			else
			{
				MHButton btn = mGuiObject as MHButton;
				btn.SetStyle(mDisabledStyle);
				btn.SetText(mDisabledText);
				if(mDisabledLabelOffset.x != -10000 && mDisabledLabelOffset.y != -10000)
				{
					btn.SetTextPos(mDisabledLabelOffset.x, mDisabledLabelOffset.y);	
				}
			}
		}
		// Only the enabled tooltip is cleared here.
		if(!enabled && mTooltip != string.Empty && mTooltip == MHGUI.CurrenToolTip)
		{
			MHGUI.CurrenToolTip = string.Empty;
		}
		mGuiObject.enabled = enabled;
		mGuiObject.MouseEnabled = enabled;
	}
}
