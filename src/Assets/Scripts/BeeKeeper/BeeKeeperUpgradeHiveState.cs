/*
 * Applies a HiveUpgradeProduct to a hive. The product can add a super and create worker, guard and
 * queen bees at the hive's node. The product is looked up in the constructor. A product with zero
 * setup time is applied on the first Update, and any other product is applied after SetupTime
 * seconds with a progress bar. Exit posts an alert chosen by the product's Image name, with a
 * sound, only when the job ran to completion.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeeKeeperUpgradeHiveState : BasicState
{
    Hive mTarget;
    HiveUpgradeProduct mProduct;

    float mCurrentProgress;

    // This constructor is not meant to be called.
    private BeeKeeperUpgradeHiveState()
    {
        Debug.LogError( "[BeeKeeperUpgradeHiveState::BeeKeeperUpgradeHiveState()][The private constructor that should never be called has been called, FIX IT!!!]" );
        Debug.Break();
        mTarget = null;
        mProduct = null;
    }

    public BeeKeeperUpgradeHiveState( MapEntity entity, Hive target, int productID )
        : base( entity )
    {
        mTarget = target;
        mProduct = ProductManager.Instance.GetUpgradeProduct( productID );
    }

    public override void Enter()
    {
        if( mProduct == null )
        {
            mIsDone = true;
            return;
        }

        // Only timed products show a progress bar; instant ones finish on the first Update.
        if( mProduct.SetupTime > 0.0f )
        {
            BeeKeeper bk = Entity as BeeKeeper;
            bk.Progress.ShowConstant = true;
            bk.Progress.UpdateTexture( 0.0f, 1.0f );
        }

        mCurrentProgress = 0.0f;
    }

     public override void Update( float elapsed )
    {
        if( mIsDone )
        {
            return;
        }
        BeeKeeper bk = Entity as BeeKeeper;
        if( bk == null )
        {
            mIsDone = true;
            return;
        }

        if( mTarget == null )
        {
            mIsDone = true;
            return;
        }

        if(mProduct == null)
        {
            mIsDone = true;
            return;
        }

        // Zero setup time applies the product at once, without waiting another frame.
        if( mProduct.SetupTime == 0.0f )
        {
            UpgradeHive();
            mIsDone = true;
            return;
        }

        mCurrentProgress += elapsed;
        bk.Progress.UpdateTexture( mCurrentProgress, mProduct.SetupTime );

        if( mCurrentProgress >= mProduct.SetupTime )
        {
            UpgradeHive();
            mIsDone = true;
            return;
        }
    }

    public override void Exit()
    {
        GameObject camera = GameObject.Find( "Main Camera" );
        if( camera )
        {
            InGame ig = camera.GetComponent<InGame>();
            // Completion is tested as progress at least SetupTime. An instant product passes
            // because 0 >= 0, while a job that ended early gets no alert.
            if( ig && mProduct != null && mTarget != null && mCurrentProgress >= mProduct.SetupTime )
            {
                Vector3 pos = mTarget.Position;
                pos.y = mTarget.collider.bounds.max.y;
                AlertType t = AlertType.AT_COUNT;

                // The alert type follows the product's Image string. An unmatched name leaves
                // AT_COUNT, and the "+" notification is still posted.
                switch(mProduct.Image){
                    case "Super":
                    t = AlertType.AT_SUPER_ADDED;
                    break;
                case "Super_Duper":
                    t = AlertType.AT_SUPER_DUPER_ADDED;
                    break;
                case "Queen_Bee":
                    t = AlertType.AT_QUEEN_CREATED;
                        break;
                case "Worker Bee":
                    t = AlertType.AT_WORKER_CREATED;
                        break;
                case "Guard_Bee":
                    t = AlertType.AT_GUARD_CREATED;
                        break;

                }
                 mTarget.AddNotification("+", Color.green, t);
                AudioManager.GetInstance().PlaySound( AudioManager.GetInstance().mBeeCreated );
            }
        }
        BeeKeeper bk = Entity as BeeKeeper;
        bk.Progress.ShowConstant = false;
        mTarget = null;
        mProduct = null;
    }

    void UpgradeHive()
    {
        // The super is added whether or not the bees below can be created.
        if( mProduct.AddSuperToHive )
        {
            mTarget.UpgradeHive();
            mTarget.SetHiveGraphic();
        }

        // Bees are created only when the main camera has an InGame component.
        InGame ig = Camera.mainCamera.GetComponent<InGame>();
        if( ig )
        {

            Bee newBee;

            for( int i = 0; i < mProduct.NumberWorkerBees; ++i )
            {
                // Each worker starts from fresh save data and is placed on the hive's node and
                // registered with the hive. It then gets a global state whose only order is
                // FACTORY at this hive.
                newBee = ig.CreateBeeWorker( new BeeSaveData(),mTarget );

                newBee.GetComponent<SphereCollider>().isTrigger = false;

                newBee.SetPositionAndNode( mTarget.CurrentNode );
                mTarget.AddWorkerBee( newBee );

                newBee.StartAnimateUp();
                 newBee.BeeHive = mTarget;

                List<BeeCommand> commands = new List<BeeCommand>();
                commands.Add( new BeeCommand(mTarget, BeeCommandTypes.FACTORY));

                BeeGlobalState gs = new BeeGlobalState(commands);
                newBee.SetGlobalState(gs);
            }

            for( int i = 0; i < mProduct.NumberGuardBees; ++i )
            {
                // Guards are set up like workers, except that they get no global state here.
                newBee = ig.CreateBeeGuard( new BeeSaveData(), mTarget );
                newBee.GetComponent<SphereCollider>().isTrigger = false;

                newBee.SetPositionAndNode( mTarget.CurrentNode );
                mTarget.AddGuardBee( newBee );
                newBee.StartAnimateUp();
                newBee.BeeHive = mTarget;
            }

            for( int i = 0; i < mProduct.NumberQueenBees; ++i )
            {
                 // Queens take the product's QueenType and are not given the hive at creation.
                 // Their collider is left as created.
                 newBee = ig.CreateBeeQueen( new BeeSaveData(), mProduct.QueenType );
                newBee.SetPositionAndNode( mTarget.CurrentNode );
                mTarget.AddQueenBee( newBee );
                newBee.StartAnimateUp();
                newBee.BeeHive = mTarget;
                
            }
        }

        // The caller in Update also sets done, so finishing here is already covered on both call
        // paths.
        mIsDone = true;
    }
}
