using UnityEngine;
using System.Collections.Generic;

// Gives the mouse events to the MH gui elements: each frame the topmost (highest depth)
// visible, enabled element under the pointer that takes the mouse gets them.
public class ClickManager : MonoBehaviour
{
	private class ClickElement
	{
		public MHGuiElement mElement;
		public uint mDepth;
		
		public ClickElement(MHGuiElement element, uint depth)
		{
			mElement = element;
			mDepth = depth;
		}
	}
	
	private static ClickManager mInstance = null;
	
	// highest depth first, the last added first among the same depth
	private List<ClickElement> mElements;
	private MHGuiElement mOverElement;
	
	public static ClickManager GetInstance()
	{
		return mInstance;
	}
	
	private void Awake()
	{
		mInstance = this;
		mElements = new List<ClickElement>();
		mOverElement = null;
	}
	
	private void OnDestroy()
	{
		if(mInstance == this)
		{
			mInstance = null;
		}
	}
	
	public void AddElement(MHGuiElement element, uint depth)
	{
		int index = 0;
		while(index < mElements.Count && mElements[index].mDepth > depth)
		{
			++index;
		}
		mElements.Insert(index, new ClickElement(element, depth));
	}
	
	private void Update()
	{
		Vector3 mouse_pos = Input.mousePosition;
		MHGuiElement over = null;
		int i = 0;
		while(i < mElements.Count)
		{
			MHGuiElement elem = mElements[i].mElement;
			if(elem == null)
			{
				// destroyed
				mElements.RemoveAt(i);
				continue;
			}
			if(over == null && elem.Visible && elem.MouseEnabled && elem.enabled && elem.IsOverElement(mouse_pos))
			{
				over = elem;
			}
			++i;
		}
		
		if(over != mOverElement)
		{
			// an element hidden while under the pointer has already left
			if(mOverElement != null && mOverElement.MouseEnter)
			{
				mOverElement.OnMouseExit();
			}
			mOverElement = over;
		}
		// also enters again an element that was hidden and shown under the pointer
		if(mOverElement != null && !mOverElement.MouseEnter)
		{
			mOverElement.OnMouseEnter();
		}
		
		if(mOverElement != null)
		{
			if(Input.GetMouseButtonDown(0))
			{
				mOverElement.OnMouseDown();
			}
			if(Input.GetMouseButtonUp(0))
			{
				mOverElement.OnMouseUp();
			}
		}
	}
}
