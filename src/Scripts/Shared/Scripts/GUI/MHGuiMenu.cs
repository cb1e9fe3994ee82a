/*
 * A named node in a tree of menus, holding its own elements by name and its child menus by name.
 * The XML constructor recurses: each child "Menu" tag becomes a submenu and every other child
 * element becomes an MHGuiMenuElement. SetupMenu must run after parsing; it links parents and
 * builds GUI objects depth-first. SetVisible and SetChildVisible toggle visibility, and FindMenu
 * and FindElement search the tree by name.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class MHGuiMenu
{
	protected string mName;
	protected int mDepth;
	protected Dictionary<string, MHGuiMenuElement> mMenuElements;
	protected Dictionary<string, MHGuiMenu> mSubMenus;

	protected MHGuiMenu mParentMenu;
	
	/// <summary>
	/// Used by MHGuiLoader; it leaves mSubMenus null for the loader to fill in Load.
	/// </summary>
	protected MHGuiMenu()
	{
		mMenuElements = new Dictionary<string, MHGuiMenuElement>();
	}
	
	public MHGuiMenu(XmlElement root)
	{
		// A null root leaves both dictionaries null.
		if(root == null)
		{
			return;	
		}

		mName = root.GetAttribute("Name");
		// Depth is required; a missing attribute makes int.Parse throw.
		mDepth = int.Parse(root.GetAttribute("Depth"));
		XmlNodeList elements = root.ChildNodes;
			
		mMenuElements = new Dictionary<string, MHGuiMenuElement>();
		mSubMenus = new Dictionary<string, MHGuiMenu>();

		for(int i = 0; i < elements.Count; ++i)
		{
			if(elements[i].NodeType == XmlNodeType.Element)
			{	
				XmlElement elem = elements[i] as XmlElement;
				if(elem != null)
				{
					if(elem.Name == "Menu")
					{
						MHGuiMenu sub_menu = new MHGuiMenu(elem);
						mSubMenus.Add(sub_menu.mName, sub_menu);
					}
					else
					{		
						MHGuiMenuElement item= new MHGuiMenuElement(elem);
						mMenuElements.Add(item.Name, item);
					}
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
	
	public MHGuiMenu Parent
	{
		get
		{
			return mParentMenu;	
		}	
	}
	
	public void SetupMenu(MHGuiLoader loader, MHGuiMenu parent_menu, Object action_object)
	{
		mParentMenu = parent_menu;
		// Elements without their own Depth inherit this value in BuildElement. It is not restored
		// afterwards, so after the loop it holds the last submenu's depth.
		MHGUI.Depth = mDepth;
		foreach(MHGuiMenuElement elem in mMenuElements.Values)
		{
			elem.BuildElement(loader, action_object);	
		}
		
		foreach(MHGuiMenu menu in mSubMenus.Values)
		{
			menu.SetupMenu(loader, this, action_object);	
		}
	}
	
	public void SetVisible(bool visible, bool recursive)
	{
		foreach(MHGuiMenuElement menu_elem in mMenuElements.Values)
		{
			menu_elem.SetVisible(visible);	
		}
		if(recursive)
		{
			foreach(MHGuiMenu menu in mSubMenus.Values)
			{
				menu.SetVisible(visible, recursive);	
			}
		}
	}
	
	/// <summary>
	/// Touches only submenus; this menu's own elements keep their visibility.
	/// </summary>
	public void SetChildVisible(bool visible, bool recursive)
	{
		
		foreach(MHGuiMenu menu in mSubMenus.Values)
		{
			menu.SetVisible(visible, recursive);	
		}
	}
	
	/// <summary>
	/// Checks this menu first, then submenus depth-first, and the first match wins. menu_out is
	/// left unchanged when the result is false.
	/// </summary>
	public bool FindMenu(string name, ref MHGuiMenu menu_out)
	{
		if(name == mName)
		{
			menu_out = this;
			return true;	
		}
		foreach(MHGuiMenu menu in mSubMenus.Values)
		{
			if(menu.FindMenu(name, ref menu_out))
			{
				return true;	
			}
		}
		return false;
	}
	/// <summary>
	/// Names only need to be unique within one menu; across menus the first match in depth-first
	/// order is returned.
	/// </summary>
	public bool FindElement(string name, ref MHGuiMenuElement elem_out)
	{
		if(mMenuElements.ContainsKey(name))
		{
			elem_out = mMenuElements[name];
			return true;	
		}
		foreach(MHGuiMenu menu in mSubMenus.Values)
		{
			if(menu.FindElement(name, ref elem_out))
			{
				return true;	
			}
		}
		return false;
	}
	
}
