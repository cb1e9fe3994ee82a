/*
 * Emits one mesh particle at a time above this object, at mRate particles per second, and tracks
 * them in a list until each one expires. Each particle gets its own material copy in mColor and
 * lives for mLifetime seconds. When a particle expires, it calls ForgetParticle, which removes it
 * from the list and destroys that material.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeeParticleSystem : MonoBehaviour
{
	public Mesh mMesh;
	public Material mMaterial;
	public Color mColor;
	public float mRate;
	public float mLifetime;

	private List<BeeParticle> mParticles;
	private float mNextPaticlesTime;
	private float mTimeBetweenParticles;
	
	// Use this for initialization
	public void Awake()
	{
		mParticles = new List<BeeParticle>();
		// With mRate 4 the interval is 0.25 s. With mRate 0 the float division gives infinity, so
		// the countdown never reaches zero and no particle is emitted.
		mTimeBetweenParticles = 1.0f / mRate;
		mNextPaticlesTime = mTimeBetweenParticles;
	}
	
	// Update is called once per frame
	public void Update()
	{
		// Emit new particles
		mNextPaticlesTime -= Time.deltaTime;
		if(mNextPaticlesTime <= 0.0f)
		{
			// Adding the interval, rather than resetting to it, keeps the long-run rate. For
			// example, with a 0.25 s interval and a 0.6 s frame, the timer goes to -0.35 and then
			// to -0.1, so the next frame emits again. At most one particle is emitted per frame.
			mNextPaticlesTime += mTimeBetweenParticles;
			GameObject newParticle = new GameObject();
			// Setup
			newParticle.hideFlags = HideFlags.HideInHierarchy;
			newParticle.tag = "BeeParticle";
			newParticle.name = "BeeParticle";
			Transform transform = newParticle.GetComponent<Transform>();
			MeshFilter mf = newParticle.AddComponent<MeshFilter>();
			MeshRenderer mr = newParticle.AddComponent<MeshRenderer>();
			BeeParticle particle = newParticle.AddComponent<BeeParticle>();
			// Transform
			transform.position =
				gameObject.transform.position
					+ new Vector3( 0.0f, 4.0f, 0.0f);
			// Tilts 90 degrees about X relative to the emitter, so the mesh lies flat, 4 units
			// above the emitter and at double scale.
			transform.rotation = Quaternion.Euler(
				gameObject.transform.rotation.eulerAngles 
					+ new Vector3( 90.0f, 0.0f, 0.0f)
			);
			transform.localScale = new Vector3( 2.0f, 2.0f, 2.0f );
			// Mesh Filter
			mf.mesh = mMesh;
			// Mesh Renderer
			mr.castShadows = false;
			mr.receiveShadows = false;
			// A separate material copy per particle lets each one be tinted on its own, and
			// ForgetParticle destroys that copy.
			mr.material = new Material( mMaterial );
			mr.material.color = mColor;
			// Particle
			particle.Parent = this;
			particle.LifeTime = mLifetime;

			mParticles.Add( particle );
		}
	}

	public void ForgetParticle( BeeParticle particle )
	{
		mParticles.Remove( particle );
		// Destroys the material copy made at emission, so it does not outlive the particle.
		Destroy( particle.renderer.sharedMaterial );
	}
}
