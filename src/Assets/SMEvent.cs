/*
 * Carries a response name and an optional sender from SelectionManager to the focused object's
 * OnResponse handler. Built from a MonoBehaviour it takes that object's name, and built from null
 * it gets an empty name.
 */
using UnityEngine;

public class SMEvent  
{
	public SMEvent()
	{
		mEventName = string.Empty;
		mTarget = null;
	}
	public SMEvent(string name)
	{
		mEventName = name;
		mTarget = null;
	}
	public SMEvent(MonoBehaviour target)
	{
		if(target!=null)
		{
			mEventName = target.name;
			mTarget = target;
		}
		else
		{
			mEventName = string.Empty;
			mTarget = null;
		}
	}

	/* Accessor Functions */
	public string Name 
	{
		set
		{
			mEventName = value;
		}
		get
		{
			return mEventName;
		}
	}
	public MonoBehaviour Target
	{
		set
		{
			mTarget = value;
		}
		get
		{
			return mTarget;
		}
	}

	/* Member Variables */
	private string			mEventName;
	private MonoBehaviour	mTarget;
}
