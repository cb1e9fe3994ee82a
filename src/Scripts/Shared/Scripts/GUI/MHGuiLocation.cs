using UnityEngine;
using System.Xml;
using System.Globalization;

// A named place in a gui document: <Location Name="L" X="0" Y="0" XStep="0" YStep="0"/>.
// Position i of the location is (X + i * XStep, Y + i * YStep), in screen points from the
// top left of the screen. Missing values are 0.
public class MHGuiLocation
{
	private string mName;
	private Vector2 mStart;
	private Vector2 mStep;
	
	public MHGuiLocation(XmlElement root)
	{
		mName = root.GetAttribute("Name");
		mStart = new Vector2(ParseAttribute(root, "X"), ParseAttribute(root, "Y"));
		mStep = new Vector2(ParseAttribute(root, "XStep"), ParseAttribute(root, "YStep"));
	}
	
	public string Name
	{
		get
		{
			return mName;
		}
	}
	
	/// <summary>
	/// For example, X="100" XStep="40" puts position 2 at x 180.
	/// </summary>
	public Vector2 GetPosition(int position)
	{
		return new Vector2(mStart.x + position * mStep.x, mStart.y + position * mStep.y);
	}
	
	private static float ParseAttribute(XmlElement root, string name)
	{
		if(root.HasAttribute(name))
		{
			// Invariant culture, so "1.5" parses the same under any locale. A value that is not a
			// number throws FormatException.
			return float.Parse(root.GetAttribute(name), CultureInfo.InvariantCulture);
		}
		return 0.0f;
	}
}
