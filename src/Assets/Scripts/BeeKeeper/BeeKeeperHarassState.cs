/*
 * Sends the keeper to a target and harasses it until the job ends. The keeper paths to the
 * target's node and repaths toward the node north-east of the target whenever the target changes
 * node. After arrival, time builds up until the total harass time is reached. At that point a hive
 * is destroyed, while a wild animal is either killed outright, for a product with zero setup time,
 * or damaged once per period until it dies or retreats.
 */
using UnityEngine;

class BeeKeeperHarassState : BasicState
{
    private const float HARASS_TIME = 2.0f;

    private const int BASE_HARASS_DAMAGE = 20;
    /// <summary>
    /// Random.Range with int bounds excludes the upper one, so the offset is -10 to 9 and a hit
    /// deals 10 to 29 damage.
    /// </summary>
    private const int MIN_EXTRA_DAMAGE = -10;
    private const int MAX_EXTRA_DAMAGE = 10;

    MapEntityPathInfo mPath;
    MapEntity mTarget;
    Product mProduct;
    private float mHarassTime;
    private float mTotalHarassTime;
    private bool mInstant;
    private int mProductID;
    private GridNode mPrevTargetNode;

    public BeeKeeperHarassState( MapEntity entity, MapEntity target )
        : base( entity )
    {
        mTarget = target;
        mProduct = null;
        mPath = null;
        mPrevTargetNode = null;
    }

    public BeeKeeperHarassState( MapEntity entity, MapEntity target, int productID )
        : base( entity )
    {
        mTarget = target;
        mProductID = productID;
        mPath = null;
        mPrevTargetNode = null;
    }

    public override void Enter()
    {
        mHarassTime = 0.0f;

        // A product is looked up only when the id isn't -1. Without a product the harass lasts
        // HARASS_TIME, which is 2 seconds, and mInstant keeps its current value.
        if( mProductID != -1 )
        {
            mProduct = ProductManager.Instance.GetProductByID( mProductID );
        }

        if( mProduct != null )
        {
            mTotalHarassTime = mProduct.SetupTime;
            mInstant = mProduct.SetupTime == 0.0f;
        }
        else
        {
            mTotalHarassTime = HARASS_TIME;
        }

        // Remembering the target's node lets Update detect when the target has moved and a new
        // path is needed.
        mPrevTargetNode = mTarget.CurrentNode;
        mPath = new MapEntityPathInfo( Entity, mTarget.CurrentNode );
        mPath.Start( true );
    }

    public override void Update( float elapsed )
    {
        if( mIsDone )
        {
            return;
        }

        // if it's a bear stop attacking when it's dead or when it's retreating
        if( mTarget is WildAnimal )
        {
            // Cuts the job short as soon as the animal is dead or its global state says it is
            // retreating, even before arrival.
            WildAnimalGlobalState ws = ( mTarget.SaveData.mStateMachine.GlobalState as WildAnimalGlobalState );
            if( ( mTarget as WildAnimal ).Health <= 0 || ws.IsRetreating() )
            {
                mIsDone = true;
                return;
            }
        }

        // The path is advanced only while the target keeps its node, and attacks start only once
        // the keeper has arrived.
        if( mTarget.CurrentNode == mPrevTargetNode )
        {
            mPath.Update();
            
            if( mPath.Finished )
            {    
                Attack( elapsed );            
            }
        }
        else
        {
            // The old path is cancelled before a new one is started toward the target's new
            // north-east neighbour. The harass timer is not reset.
            mPath.Cancel( false, true );
            mPath = new MapEntityPathInfo( Entity, mTarget.CurrentNode.GetFriend( GridFriendDir.NORTH_EAST ) );
            mPath.Start( true );
            mPrevTargetNode = mTarget.CurrentNode;
        }
    }

    public override void Exit()
    {
        // An unfinished path is cancelled so the keeper does not keep its route after leaving this
        // state.
        if( !mPath.Finished )
        {
            mPath.Cancel( false, true );
        }
    }

    void Attack( float elapsed )
    {
        mHarassTime += elapsed;
        if( mHarassTime >= mTotalHarassTime )
        {
            if( mTarget is Hive )
            {
                (mTarget as Hive).DestroyHive();
                mIsDone = true;
            }
            else if( mTarget is WildAnimal )
            {
                if( mInstant )
                {
                    ( mTarget as WildAnimal ).Health = 0;
                    mIsDone = true;
                    return;
                }

                // damage the animal
                int damage = BASE_HARASS_DAMAGE + UnityEngine.Random.Range( MIN_EXTRA_DAMAGE, MAX_EXTRA_DAMAGE );
                (mTarget as WildAnimal).DamageAnimal( damage );

                // if it's a bear, move on to the next state when it's dead or retreating
                WildAnimalGlobalState ws = ( mTarget.SaveData.mStateMachine.GlobalState as WildAnimalGlobalState );
                if( ( mTarget as WildAnimal ).Health <= 0 || ws.IsRetreating() )
                {
                    mIsDone = true;
                }
                else
                {
                    // The timer is reset for another round, so with no product the animal takes a
                    // hit about every 2 seconds while it stays put.
                    mHarassTime = 0.0f;
                }
            }
        }
    }
}
