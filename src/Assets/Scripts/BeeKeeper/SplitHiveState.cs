/*
 * Moves a chosen set of bees between hives in two 5-second steps that show a progress bar. Gather
 * removes the listed bees from the hive they leave, and deliver adds them to the receiving hive
 * and puts them on its node. The bee list comes straight from the command, so both steps use
 * whatever the list holds when the timer ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplitHiveState : BasicState
{
    private const float TRANSFER_TIME = 5.0f;
    Hive mHive;
    List<Bee> mBees;

    float mGatherTime;
    BeeKeeperCommandType mType;

    public SplitHiveState( MapEntity entity, BeeKeeperCommandType type, Hive hive, List<Bee> bees )
        : base( entity )
    {
        mHive = hive;
        mType = type;
        mBees = bees;
    }

    public override void Enter()
    {
        mGatherTime = 0.0f;
        BeeKeeper expBK = (Entity as BeeKeeper);
        expBK.Progress.ShowConstant = true;
        // The bar is scaled from 0 to TRANSFER_TIME in seconds, not from 0 to 1.
        expBK.Progress.UpdateTexture( 0f, TRANSFER_TIME );
    }
	
	public override void Update (float elapsed)
	{
        if( mIsDone )
        {
            return;
        }

        mGatherTime += elapsed;
        (Entity as BeeKeeper).Progress.UpdateTexture( mGatherTime, TRANSFER_TIME );

        if( mGatherTime >= TRANSFER_TIME )
        {
            if( mType == BeeKeeperCommandType.bkc_Split_Hive_Gather )
            {
                for( int i = 0; i < mBees.Count; i++ )
                {
                    Bee bee = mBees[i];
                    switch( bee.Type )
                    {
                        case BeeType.WORKER:
                            mHive.RemoveWorkerBee( bee );
                            break;
                        case BeeType.GUARD:
                            mHive.RemoveGuardBee( bee );
                            break;
                        case BeeType.QUEEN_REGULAR:
                        case BeeType.QUEEN_ECONOMY:
                        case BeeType.QUEEN_AFRICAN:
                            // Queens are removed as spare queens with the flag set to false. Bee
                            // types not listed here are left in the hive.
                            mHive.RemoveSpareQueen( bee, false );
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                for( int i = 0; i < mBees.Count; i++ )
                {
                    Bee bee = mBees[i];
                    switch( bee.Type )
                    {
                        case BeeType.WORKER:
                            mHive.AddWorkerBee( bee );
                            break;
                        case BeeType.GUARD:
                            mHive.AddGuardBee( bee );
                            break;
                        case BeeType.QUEEN_REGULAR:
                        case BeeType.QUEEN_ECONOMY:
                        case BeeType.QUEEN_AFRICAN:
                            // Each delivered queen is added and then set as the hive's queen, so
                            // if the list holds several queens the last one in list order ends up
                            // set.
                            mHive.AddQueenBee( bee );
                            mHive.SetQueenBee( bee );
                            break;
                        default:
                            break;
                    }
                    // Every listed bee is moved to the receiving hive's node, including types that
                    // the switch did not add.
                    bee.SetPositionAndNode( mHive.CurrentNode );
                }
            }
            mIsDone = true;
        }

	}
	
	public override void Exit ()
	{
        (Entity as BeeKeeper).Progress.ShowConstant = false;
	}
}
