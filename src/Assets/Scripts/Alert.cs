using UnityEngine;

// An alert bubble over a map entity. It shows while ShowConstant is set, or for some
// seconds after ShowTemp. The component sits on the root of the alert's prefab and
// that root stays active (so GetComponentInChildren keeps finding it); the bubble's
// art is the root's children, which are switched on and off.
public class Alert : MonoBehaviour
{
	private bool mShowConstant;
	private float mTempTimeLeft;

	public void Awake()
	{
		UpdateVisible();
	}

	// Update is called once per frame
	public void Update()
	{
		if (mTempTimeLeft > 0.0f)
		{
			mTempTimeLeft -= Time.deltaTime;
			if (mTempTimeLeft <= 0.0f)
			{
				mTempTimeLeft = 0.0f;
				UpdateVisible();
			}
		}
	}

	// shown until set to false again
	public bool ShowConstant
	{
		get
		{
			return mShowConstant;
		}
		set
		{
			mShowConstant = value;
			UpdateVisible();
		}
	}

	// shown for the given number of seconds (game time), unless it is shown longer already
	public void ShowTemp(float seconds)
	{
		if (seconds > mTempTimeLeft)
		{
			mTempTimeLeft = seconds;
		}
		UpdateVisible();
	}

	private void UpdateVisible()
	{
		bool visible = mShowConstant || mTempTimeLeft > 0.0f;
		for (int i = 0; i < transform.GetChildCount(); ++i)
		{
			transform.GetChild(i).gameObject.SetActiveRecursively(visible);
		}
	}
}
