using UnityEngine;

/// <summary>
/// Basic Idle state for bees.
/// </summary>
public class BeeIdle : BasicState
{
    private float mBeeIdleTime;
    private MapEntity mFollowTarget;

    /// <summary>
    /// Default Constructor.  Default time is set to 5 sec.
    /// </summary>
    public BeeIdle()
    {
        mBeeIdleTime = 5.0f;
        mFollowTarget = null;
    }

    /// <summary>
    /// Constructor to specify idle time.
    /// </summary>
    /// <param name="time">time to idle for.</param>
    public BeeIdle(float time)
    {
        mBeeIdleTime = time;
        mFollowTarget = null;
    }

    /// <summary>
    /// constructor to specify if this Idle state should idle with the other entity.
    /// </summary>
    /// <param name="target">entity to idle with</param>
    public BeeIdle(MapEntity target)
    {
        // -1 marks follow mode, and Update checks for this exact value.
        mBeeIdleTime = -1f;
        mFollowTarget = target;
    }

    /// <summary>
    /// called on entering the state.
    /// </summary>
    override public void Enter()
    {
    }

    /// <summary>
    /// called every frame.
    /// </summary>
    /// <param name="elapsed"></param>
    override public void Update(float elapsed)
    {
        if (mIsDone) return;

        // The timer counts down unless both the -1 marker and a follow target are set. A -1 time
        // with a null target counts down from -1 and ends on the first update.
        if (mBeeIdleTime != -1f || mFollowTarget == null)
        {
            mBeeIdleTime -= elapsed;

            if (mBeeIdleTime <= 0.0f)
            {
                mIsDone = true;
            }
        }
        else
        {
            // if the target state has finished or is changed we are done idling.
            if (mFollowTarget.SaveData.mStateMachine.CurrentState == null || mFollowTarget.SaveData.mStateMachine.CurrentState is MoveState)
                mIsDone = true;
        }
    }

    /// <summary>
    /// called on exiting the state.
    /// </summary>
    override public void Exit()
    {
    }
}
