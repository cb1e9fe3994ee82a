using UnityEngine;

// A bar over a map entity showing a current amount out of a maximum: health, or the
// progress of a task. The component sits on the root of the bar's prefab and that root
// stays active (so GetComponentInChildren keeps finding it); the bar's art is the root's
// children, switched on and off by ShowConstant. The child named "Fill" is the filled
// part: its x scale is its full width times current / max.
public class HealthBar : MonoBehaviour
{
	public const string FILL_NAME = "Fill";

	private bool mShowConstant;
	private Transform mFill;
	private float mFillWidth;

	public void Awake()
	{
		UpdateVisible();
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

	// fills the bar to current out of max
	public void UpdateTexture(float current, float max)
	{
		float ratio = 0.0f;
		if (max > 0.0f)
		{
			ratio = current / max;
		}
		if (ratio < 0.0f)
		{
			ratio = 0.0f;
		}
		else if (ratio > 1.0f)
		{
			ratio = 1.0f;
		}

		if (mFill == null)
		{
			mFill = transform.FindChild(FILL_NAME);
			if (mFill == null)
			{
				return;
			}
			mFillWidth = mFill.localScale.x;
		}

		Vector3 scale = mFill.localScale;
		scale.x = mFillWidth * ratio;
		mFill.localScale = scale;
	}

	private void UpdateVisible()
	{
		for (int i = 0; i < transform.GetChildCount(); ++i)
		{
			transform.GetChild(i).gameObject.SetActiveRecursively(mShowConstant);
		}
	}
}
