using UnityEngine;

// Added by name to a floating "+N" / "-N" text (InGame.MakeFloatingText): the text
// rises from where it was made and removes itself after a short while.
public class FloatingText : MonoBehaviour
{
	public const float RISE_SPEED = 30.0f;   // world units per second
	public const float LIFE_TIME = 2.0f;     // seconds before the text is removed

	private float mLifeLeft;

	public void Awake()
	{
		mLifeLeft = LIFE_TIME;
	}

	// Update is called once per frame
	public void Update()
	{
		transform.position += new Vector3(0.0f, RISE_SPEED * Time.deltaTime, 0.0f);

		mLifeLeft -= Time.deltaTime;
		if (mLifeLeft <= 0.0f)
		{
			Destroy(gameObject);
		}
	}
}
