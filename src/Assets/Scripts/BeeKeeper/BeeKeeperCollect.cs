using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// class for the bee keeper collecting a swarming bee.  Doesnt take much. just wait till within range and hit a button!
/// </summary>
public class BeeKeeperCollect : BasicState
{
    /// <summary>
    /// Half a second to collect a swarming bee.
    /// </summary>
    private const float COLLECT_RATE = 0.5f;

    Bee mTarget;
    float mCleanRate;

    /// <summary>
    /// construct the state.  with all the new-age bs
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="target"></param>
    public BeeKeeperCollect(MapEntity entity, Bee target)
        : base(entity)
    {
        mTarget = target;
    }

    override public void Enter()
    {
        if (mTarget == null)
        {
            Debug.LogError("No Bee Selected, exiting state.");
            mIsDone = true;
        }
        mCleanRate = 0.0f;
        BeeKeeper expBK = (Entity as BeeKeeper);
		expBK.Progress.ShowConstant = true;
        expBK.Progress.UpdateTexture( 0f, 1f );
    }

    override public void Update(float elapsed)
    {
        if (mIsDone) return;

        mCleanRate += elapsed;

        BeeKeeper expBK = (Entity as BeeKeeper);
        expBK.Progress.UpdateTexture(mCleanRate, COLLECT_RATE);

        if (mCleanRate >= COLLECT_RATE)
        {
            // Only a bee still in BeeSwarm is told, which ends its swarm state.
            BeeSwarm bs = mTarget.SaveData.mStateMachine.CurrentState as BeeSwarm;
            if (bs != null)
            {
                bs.BeeKeeperCollect();
            }
            mTarget.IsSwarming = false;
            List<BeeCommand> commands = new List<BeeCommand>();
            // A fresh global state with a single IDLE command at its own hive sends the bee home.
            commands.Add(new BeeCommand(mTarget.BeeHive, BeeCommandTypes.IDLE));
            mTarget.SetGlobalState(new BeeGlobalState(commands));
            mIsDone = true;
        }
    }

    override public void Exit()
    {
        BeeKeeper expBK = (Entity as BeeKeeper);
		expBK.Progress.ShowConstant = false;
    }
}
