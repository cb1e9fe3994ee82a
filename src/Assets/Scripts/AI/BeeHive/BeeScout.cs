using UnityEngine;

/// <summary>
/// This state is for when a bee has a high wander attribute to itself.  when a bee is scouting the hive indicates that the bee shouldn't be anywhere in the hive in particular
/// and it is a high wander bee.  
/// </summary>
public class BeeScout : BasicState
{
    public MapEntityPathInfo mPath;

    /// <summary>
    /// Never called.
    /// </summary>
    private BeeScout()
    {
        Debug.LogError("[BeeScout::BeeScout()][The private constructor that should never be called has been called, FIX IT!!!]");
        Debug.Break();
        mPath = null;
    }

    /// <summary>
    /// Used by default.
    /// </summary>
    /// <param name="entity"></param>
    public BeeScout(MapEntity entity)
        : base(entity)
    {
        mPath = null;
    } 

    /// <summary>
    /// Called when state becomes active.
    /// </summary>
    override public void Enter()
    {
        // Enter builds the path. Update, Exit and the path methods all expect it to be set.
        FindNextFog();
    }

    /// <summary>
    /// Called on every frame.
    /// </summary>
    /// <param name="elapsed"></param>
    override public void Update(float elapsed)
    {
        mPath.Update();
        if (mPath.Finished)
        {
            // On arrival the bee picks the closest fog again, so it keeps scouting until the state
            // changes.
            FindNextFog();
        }
    }

    /// <summary>
    /// Called when state stops being active.
    /// </summary>
    override public void Exit()
    {
        if (mPath.Finished == false)
        {
            // Only an unfinished path needs cancelling.
            mPath.Cancel();
        }
    }

    public bool Finished
    {
        get
        {
            return mPath.Finished;
        }
    }

    public void Cancel(bool snapEnd, bool snapNext)
    {
        mPath.Cancel();
    }

    public void Pause()
    {
        mPath.Active = false;
    }

    public void Resume()
    {
        mPath.Active = true;
    }

    public void FindNextFog()
    {
        FogOfWar nearest = World.GetInstance().GetClosestFog(Entity);
        mPath = new MapEntityPathInfo(Entity, nearest.CurrentNode);
        mPath.Start(true);
    }
}
