/*
 * Base for every state: the machine calls Enter, Update and Exit, subclasses set mIsDone to report
 * completion, and the entity is held weakly so Entity becomes null once it is collected.
 */
using System;

public abstract class BasicState 
{
	private WeakReference mEntity;
	protected bool mIsDone;
	
	public MapEntity Entity 
	{
		get
		{
			MapEntity obj = mEntity.Target as MapEntity;
			if(true == mEntity.IsAlive)
			{
				return obj;
			}
			return null;
		}
		set{mEntity = new WeakReference(value);}
	}

	public bool IsDone {get {return mIsDone;}}

	public BasicState()
	{
		mIsDone = false;
		mEntity = new WeakReference(null);
	}
	
	public BasicState(MapEntity entity)
	{
		mEntity = new WeakReference(entity);
		mIsDone = false;
	}
	
	public abstract void Enter();
	public abstract void Update(float elapsed);
	public abstract void Exit();		
}
