using UnityEngine;

// A line of gui text, shown by the GUIText on its game object.
// The object stays at the screen's origin (its z is the depth), the text is placed by the
// GUIText's pixel offset, where its top left corner goes.
public class MHLabel : MHGuiElement
{
	public void SetStyle(string style)
	{
		StyleName = style;
	}
	
	public void SetText(string text)
	{
		guiText.text = text;
	}
	
	// pos is in screen points, from the bottom left of the screen.
	public void SetPos(Vector2 pos)
	{
		guiText.pixelOffset = pos;
	}
	
	public override bool IsOverElement(Vector3 pos)
	{
		return guiText.HitTest(pos);
	}
}
