/*
 * Counts down a particle's lifetime and destroys it at zero. If the particle has an owning system,
 * it tells that system first, so the system can drop it from its list.
 */
using UnityEngine;

public class BeeParticle : MonoBehaviour
{
	private BeeParticleSystem mParent = null;
	private float mLifeLeft = 0.0f;
	
	// Use this for initialization
	public void Awake()
	{
		// AddComponent runs Awake at once, so LifeTime must be set after adding the component.
		// Otherwise the zero life here ends the particle on its first Update.
		mParent = null;
		mLifeLeft = 0;
	}
	
	// Update is called once per frame
	public void Update()
	{
		mLifeLeft -= Time.deltaTime;
		if(mLifeLeft <= 0.0f)
		{
			if(mParent)
			{
				// This must run before Destroy, so the system drops the particle and frees its
				// material.
				mParent.ForgetParticle( this );
			}
			Destroy( gameObject );
		}
	}

	public BeeParticleSystem Parent
	{
		get{ return mParent;}
		set{ mParent = value; }
	}

	public float LifeTime
	{
		get{ return mLifeLeft;}
		set{ mLifeLeft = value; }
	}
}
