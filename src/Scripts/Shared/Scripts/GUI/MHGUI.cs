using UnityEngine;

// Static facade of the MH gui: the current skin, depth and tooltip, the ratios of the
// screen to the 1280 x 720 size the guis are laid out in, and the widget factories.
public static class MHGUI
{
	private const float DESIGN_WIDTH = 1280.0f;
	private const float DESIGN_HEIGHT = 720.0f;
	
	private static GUISkin mSkin;
	private static int mDepth;
	private static string mCurrenToolTip = string.Empty;
	
	public static GUISkin Skin
	{
		get
		{
			return mSkin;
		}
		set
		{
			mSkin = value;
		}
	}
	
	// The depth new widgets are made at, higher is on top.
	public static int Depth
	{
		get
		{
			return mDepth;
		}
		set
		{
			mDepth = value;
		}
	}
	
	public static string CurrenToolTip
	{
		get
		{
			return mCurrenToolTip;
		}
		set
		{
			mCurrenToolTip = value;
		}
	}
	
	public static float ScreenWidthRatio
	{
		get
		{
			// For example, a 1920 x 1080 screen gives a width ratio of 1.5 and a height ratio of
			// 1.5.
			return Screen.width / DESIGN_WIDTH;
		}
	}
	
	public static float ScreenHeightRatio
	{
		get
		{
			return Screen.height / DESIGN_HEIGHT;
		}
	}
	
	public static float ScreenWidthRatioInverse
	{
		get
		{
			// Maps screen points back to the 1280 x 720 layout. With float division, a screen
			// width of 0 gives infinity rather than an exception.
			return DESIGN_WIDTH / Screen.width;
		}
	}
	
	public static float ScreenHeightRatioInverse
	{
		get
		{
			return DESIGN_HEIGHT / Screen.height;
		}
	}
	
	// rect is in screen points, from the top left of the screen.
	public static MHButton Button(string name, Rect rect)
	{
		GameObject obj = new GameObject(name);
		obj.AddComponent<GUITexture>();
		MHButton button = obj.AddComponent<MHButton>();
		button.ChangePosition(rect.x, rect.y);
		button.Width = rect.width;
		button.Height = rect.height;
		// A widget keeps the depth that is current when it is made. Setting Depth later leaves
		// existing widgets where they are.
		button.SetZDepth(mDepth);
		return button;
	}
	
	public static MHButton Button(string name, Rect rect, string text)
	{
		MHButton button = Button(name, rect);
		button.SetText(text);
		return button;
	}
	
	// pos is in screen points, from the bottom left of the screen.
	public static MHLabel Label(string name, string text, Vector2 pos)
	{
		GameObject obj = new GameObject(name);
		obj.AddComponent<GUIText>();
		MHLabel label = obj.AddComponent<MHLabel>();
		label.SetText(text);
		label.SetPos(pos);
		label.SetZDepth(mDepth);
		return label;
	}
}
