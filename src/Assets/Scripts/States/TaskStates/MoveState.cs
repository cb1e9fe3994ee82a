/*
 * Walks an entity along a path by driving a MapEntityPathInfo. Enter starts the path, Update
 * advances it and marks the state done once it finishes, and Exit cancels a path that is still
 * running.
 */
using UnityEngine;

public class MoveState : BasicState
{
	public MapEntityPathInfo mPath;
	private float mDistance;
	private MapEntity mTarget;
	
	#region Super Bad Programming Techniques
	private MoveState()
	{
		Debug.LogError("[MoveState::MoveState()][The private constructor that should never be called has been called, FIX IT!!!]");
		Debug.Break();
		mPath = null;
		mDistance = -1.0F;
		mTarget = null;
	}
	#endregion
	
	public MoveState(MapEntity entity, GridNode target) : base(entity)
	{
		mPath = new MapEntityPathInfo(entity, target);
		// -1 means no stopping distance, so the walk goes all the way to the node.
		mDistance = -1.0F;
		mTarget = null;
	}
	public MoveState (MapEntity entity, MapEntity target, float distance) : base(entity)
	{
		mPath = new MapEntityPathInfo(entity, target.CurrentNode);
		mDistance = distance;
		mTarget = target;
	}
	
	public override void Enter ()
	{
		mPath.Start(true);
	}
	
	public override void Update (float elapsed)
	{
		// If the path is active, then we need to have it continue its thing
		if (!mPath.Finished)
		{
			mPath.Update();
			
			if (mDistance != -1.0F)
			{
				// Measures the target's live position, while the path leads to the node it stood
				// on at construction; the walk stops once the target is within mDistance.
				float dist = Vector3.Distance(Entity.Position, mTarget.Position);
				
				if (dist <= mDistance)
				{
					mPath.Cancel();
				}
			}
			
			// Once the path is finished, we need to set us as done!
			if (mPath.Finished)
				mIsDone = true;
		}
	}
	
	public override void Exit ()
	{	
		if (!mPath.Finished)
			mPath.Cancel();
	}
	
	public bool Finished
	{
		get { return mPath.Finished;}
	}
	
	/// <summary>
	/// Both flags are ignored; the path is cancelled and the state ends.
	/// </summary>
	public void Cancel(bool snapEnd, bool snapNext)
	{
		mPath.Cancel();
		mIsDone = true;
	}
	public void Pause()
	{
		mPath.Active = false;
	}
	public void Resume()
	{
		mPath.Active = true;
	}
}
