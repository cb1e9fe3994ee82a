/*
 * A plain data record for one queued beekeeper order: the order kind, the entity to go to, a
 * fallback grid node, a product id and a list of bees to move. Each order-taking constructor
 * stores -1 as the product id when none is given and leaves the bee list null unless bees are
 * passed. The parameterless constructor instead marks the kind as bkc_COUNT, creates an empty bee
 * list and leaves the product id at the int default of 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeeKeeperCommand
{
    public BeeKeeperCommandType mType;
    public MapEntity mTarget;
    public GridNode mTargetNode;
    public int mProductID;
    public List<Bee> mBeesToTransfer;

    public BeeKeeperCommand()
    {
        mTarget = null;
        mType = BeeKeeperCommandType.bkc_COUNT;
        mTargetNode = null;
        mBeesToTransfer = new List<Bee>();
    }

    public BeeKeeperCommand( MapEntity target, BeeKeeperCommandType type, GridNode node )
    {
        mTarget = target;
        mType = type;
        mTargetNode = node;
        mProductID = -1;
        mBeesToTransfer = null;
    }
    public BeeKeeperCommand( MapEntity target, BeeKeeperCommandType type, GridNode node, int productID )
    {
        mTarget = target;
        mType = type;
        mTargetNode = node;
        mProductID = productID;
        mBeesToTransfer = null;
    }

    /// <summary>
    /// The list is stored as passed, so later changes to it by the caller are seen by whoever reads
    /// the command.
    /// </summary>
    public BeeKeeperCommand( MapEntity target, BeeKeeperCommandType type, GridNode node, List<Bee> beesToGather )
    {
        mTarget = target;
        mType = type;
        mTargetNode = node;
        mBeesToTransfer = beesToGather;
        mProductID = -1;
    }
}
