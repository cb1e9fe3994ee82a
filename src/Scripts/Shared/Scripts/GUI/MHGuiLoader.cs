/*
 * Builds a whole GUI from an XML description. The root's children give a base screen position, a
 * default menu, named top-level menus and named locations. Both constructors end in Load, which
 * parses everything and then calls SetupGui. SetupGui builds every menu with this loader as the
 * position source and the parent object as the target of FUNCTION actions. It then shows only the
 * default menu's own elements. As an MHGuiMenu, the loader is also the root for FindMenu and
 * FindElement, and it is the Parent of every top-level menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public class MHGuiLoader : MHGuiMenu
{
	private Vector2 mBasePos;
	private string mDefaultMenu;
	
	private Dictionary<string, MHGuiLocation> mLocations;
	private Object mParentObject;
	
	public MHGuiLoader(string document, Object parent)
	{
		mParentObject = parent;
		XmlDocument gui_document = new XmlDocument();
		// With no resolver, external DTDs and entities referenced by the XML are not fetched.
		gui_document.XmlResolver = null;
		// If the resource is missing or is not a TextAsset, `as` yields null and reading text
		// throws.
		TextAsset tasset =  Resources.Load( document ) as TextAsset;
        string xmlString = tasset.text;
        gui_document.LoadXml(xmlString);

		Load (gui_document.DocumentElement);
	}
	
	public MHGuiLoader(XmlElement gui_elem, Object parent)
	{
		mParentObject = parent;
		Load(gui_elem);
	}
	
	private void Load(XmlElement main_element)
	{
		mName = main_element.GetAttribute("Name");

		mSubMenus = new Dictionary<string, MHGuiMenu>();
		mLocations = new Dictionary<string, MHGuiLocation>();		
		XmlNodeList gui_elements = main_element.ChildNodes;
		for(int i = 0; i < gui_elements.Count; ++i)
		{
			if(gui_elements[i].NodeType == XmlNodeType.Element)
			{
				XmlElement elem = gui_elements[i] as XmlElement;
				if(elem != null)
				{
					if(elem.Name == "BasePos")
					{
						mBasePos = new Vector2();
						string x = elem.GetAttribute("X_Pos");
						string y = elem.GetAttribute("Y_Pos");
						// Keywords map to screen sizes. On a 1920-wide screen, HALF_SCREEN_WIDTH
						// gives 960. Anything else is parsed with the invariant culture, so "12.5"
						// reads the same in every locale, while a missing or non-numeric value
						// throws.
						if(x == "SCREEN_WIDTH")
						{
							mBasePos.x = Screen.width;
						}
						else if(x == "HALF_SCREEN_WIDTH")
						{
							mBasePos.x = Screen.width * 0.5f;
						}
						else if(x == "SCREEN_START")
						{
							mBasePos.x = 0.0f;
						}
						else 
						{
							mBasePos.x = float.Parse(x, CultureInfo.InvariantCulture);
						}
						if(y == "SCREEN_HEIGHT")
						{
							mBasePos.y = Screen.height;
						}
						else if(y == "HALF_SCREEN_HEIGHT")
						{
							mBasePos.y = Screen.height * 0.5f;
						}
						else if(y == "SCREEN_START")
						{
							mBasePos.y = 0.0f;
						}
						else
						{
							mBasePos.y = float.Parse(y, CultureInfo.InvariantCulture);	
						}
					}
					else if (elem.Name == "DefaultMenu")
					{
						mDefaultMenu = elem.GetAttribute("Name");
					}
					else if (elem.Name == "Menu")
					{
						// Menu and location names must be unique at this level; a duplicate makes
						// Dictionary.Add throw.
						MHGuiMenu sub_menu = new MHGuiMenu(elem);
						mSubMenus.Add(sub_menu.Name, sub_menu);
					}   
					else if (elem.Name == "Location")
					{
						MHGuiLocation loc = new MHGuiLocation(elem);
						mLocations.Add(loc.Name, loc);
					}
				}
			}
		}
	
		SetupGui();
	}
	
	private void SetupGui()
	{
		foreach(MHGuiMenu menu in mSubMenus.Values)
		{
			menu.SetupMenu(this, this, mParentObject);	
		}
		// Shown non-recursively, so only the default menu's own elements appear and its submenus
		// stay hidden as built.
		if(mDefaultMenu != string.Empty && mDefaultMenu != null)
		{
			if(mSubMenus.ContainsKey(mDefaultMenu))
			{
				mSubMenus[mDefaultMenu].SetVisible(true, false);
			}
		}
	}
	
	/// <summary>
	/// Example: base (960, 540) plus a location offset of (100, -50) gives (1060, 490). An unknown
	/// location yields the base position alone.
	/// </summary>
	public Vector2 GetPosition(string location, int position)
	{
		if(mLocations.ContainsKey(location))
		{
			return mBasePos + mLocations[location].GetPosition(position);
		}
		return mBasePos;
	}
}
