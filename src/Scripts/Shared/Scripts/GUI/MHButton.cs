using UnityEngine;

// A gui button (or bitmap), shown by the GUITexture on its game object, with its text in
// a child label.
// The object stays at the screen's origin with no scale (its z is the depth), so the
// texture covers just its pixel inset, which is the button's rect turned to the screen's
// bottom left origin.
public class MHButton : MHGuiElement
{
	// in screen points, from the top left of the screen
	private Rect mRect;
	// where the text's top left corner goes, from the button's top left corner (y up)
	private Vector2 mTextPos;
	private MHLabel mLabel;
	
	public MHLabel Label
	{
		get
		{
			return mLabel;
		}
	}
	
	public float Width
	{
		set
		{
			mRect.width = value;
			UpdatePosition();
		}
	}
	
	public float Height
	{
		set
		{
			mRect.height = value;
			UpdatePosition();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		mRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
		mTextPos = Vector2.zero;
		
		GameObject label_obj = new GameObject("Label");
		label_obj.AddComponent<GUIText>();
		mLabel = label_obj.AddComponent<MHLabel>();
		mLabel.MouseEnabled = false;
		label_obj.transform.parent = transform;
		label_obj.transform.localPosition = Vector3.zero;
		
		transform.localScale = Vector3.zero;
		UpdatePosition();
	}
	
	public override bool Visible
	{
		get
		{
			return base.Visible;
		}
		set
		{
			base.Visible = value;
			if(mLabel != null)
			{
				mLabel.Visible = value;
			}
		}
	}
	
	public void SetStyle(string style)
	{
		StyleName = style;
	}
	
	public void SetText(string text)
	{
		mLabel.SetText(text);
	}
	
	// x right and y up, from the button's top left corner.
	public void SetTextPos(float x, float y)
	{
		mTextPos = new Vector2(x, y);
		UpdatePosition();
	}
	
	// x, y is the button's top left corner in screen points, from the top left of the screen.
	public void ChangePosition(float x, float y)
	{
		mRect.x = x;
		mRect.y = y;
		UpdatePosition();
	}
	
	public void SetTexture(Texture2D texture)
	{
		guiTexture.texture = texture;
	}
	
	public override bool IsOverElement(Vector3 pos)
	{
		return guiTexture.HitTest(pos);
	}
	
	private void UpdatePosition()
	{
		float top = Screen.height - mRect.y;
		guiTexture.pixelInset = new Rect(mRect.x, top - mRect.height, mRect.width, mRect.height);
		mLabel.SetPos(new Vector2(mRect.x + mTextPos.x, top + mTextPos.y));
	}
}
