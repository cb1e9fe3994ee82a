/*
 * Keeps an entity's global state and its current state and ticks both on each Update, the global
 * one first. Changing the current state runs Exit on the old state, keeps it as the previous state
 * and runs Enter on the new one. The entity is held weakly, and setting a new entity pushes it
 * into all three held states.
 */
using UnityEngine;
using System;

/// <summary>
/// Defines a state machine
/// </summary>
public class StateMachine
{
	/// <summary>
	/// Weak, so the machine does not keep its entity alive; Entity returns null once the object has
	/// been collected.
	/// </summary>
	private WeakReference mEntity;
	private BasicGlobalState mGlobalState;
	private BasicState mCurrentState;
	private BasicState mPreviousState;
	
	public StateMachine()
	{	
		mEntity = new WeakReference(null);
		mGlobalState = null;
		mCurrentState = null;
		mPreviousState = null;
	}
	public StateMachine(MapEntity entity)
	{	
		mEntity = new WeakReference(entity);
		mGlobalState = null;
		mCurrentState = null;
		mPreviousState = null;
	}

	public void Update(float elapsed)
	{
		if (mGlobalState != null)
		{
			mGlobalState.Update(elapsed);
		}
		
		if (mCurrentState != null)
		{
			mCurrentState.Update(elapsed);
		}
	}
	
	
	
	public BasicState CurrentState { get { return mCurrentState; } }
	public BasicGlobalState GlobalState { get { return mGlobalState; } }
	public BasicState PerviousState { get { return mPreviousState; } }
	
	public MapEntity Entity 
	{
		get 
		{ 
			MapEntity target = mEntity.Target as MapEntity;
			return mEntity.IsAlive == true ? target : null; 
		}
		set
		{
			if (mGlobalState != null)
			{
				mGlobalState.Entity = value;
			}
			if (mCurrentState != null)
			{
				mCurrentState.Entity = value;
			}
			if (mPreviousState != null)
			{
				mPreviousState.Entity = value;
			}
			mEntity = new WeakReference(value);
		}
	}
	
	/// <summary>
	/// Changes the current state
	/// </summary>
	public void ChangeCurrentState(BasicState state)
	{
		if (mCurrentState != null)
			mCurrentState.Exit();
		
		// RevertCurrentState relies on this: reverting from B back to A makes B the previous
		// state, so a second revert returns to B.
		mPreviousState = mCurrentState;
		mCurrentState = state;
		
		if (mCurrentState != null)
			mCurrentState.Enter();
	}
	
	/// <summary>
	/// Changes global state
	/// </summary>
	public void ChangeGlobalState(BasicGlobalState state)
	{
		if (mGlobalState != null)
			mGlobalState.Exit();
		
		mGlobalState = state;
		
		if (mGlobalState != null)
		{
			// Only the global state gets this back link; current states are given just the entity.
			mGlobalState.StateMachine = this;
			mGlobalState.Enter();
		}
	}
	
	/// <summary>
	/// Reverts the state back to the previous state
	/// </summary>
	public void RevertCurrentState()
	{
		ChangeCurrentState(mPreviousState);
	}
	
	/// <summary>
	/// Reset all the information in this thing
	/// </summary>
	public void Reset()
	{
		// Drops the states without calling Exit on them; the entity reference stays.
		mGlobalState = null;
		mCurrentState = null;
		mPreviousState = null;
	}
}
