/*
 * A bee gathers from a flower or a water source in batches. Enter resets the counters. Update
 * builds up collect credit at CollectRate per second and, once the credit reaches 2, spends its
 * whole-number part, capped by the bee's free space. From a flower it splits the batch between
 * nectar and pollen; from water it takes water. Guard bees do not collect: they wait
 * GUARD_PAUSE_TIME and then finish. Exit shows worker totals as notifications on the target and
 * then drops the target.
 */
using System;
using UnityEngine;

public class BeeCollect : BasicState
{
    private const float GUARD_PAUSE_TIME    = 0.5f;
    public const float CollectRate = 4.0f;
    public MapEntity mTarget;
    public float mCollectAvailable;
    int mTotalNectorCollected;
    int mTotalPollenCollected;
    int mTotalWaterCollected;
    float mPauseLength;

    
    private BeeCollect() : base()
    {
        // Debug.Break pauses the editor when this constructor runs.
        Debug.LogError("[BeeCollect::BeeCollect()][The private constructor that should never be called has been called, FIX IT!!!]");
        Debug.Break();
        mTarget = null;
        mCollectAvailable = 0.0f;
        mTotalNectorCollected = 0;
        mTotalPollenCollected = 0;
        mTotalWaterCollected = 0;
    }
    
    public BeeCollect(MapEntity entity, MapEntity target):
        base(entity)
    {
        mTarget = target;
        mTotalNectorCollected = 0;
        mTotalPollenCollected = 0;
        mTotalWaterCollected = 0;
    }
    
    public override void Enter ()
    {
        mCollectAvailable = 0.0f;
        mPauseLength = 0.0f;
    }
    
    public override void Update (float elapsed)
    {
        if(true == mIsDone)
        {
            return;
        }
        
        if(mTarget)
        {	
            Bee bee = Entity as Bee;
            if(!bee)
            {
                return;
            }
            else if(bee.Type == BeeType.GUARD)
            {
                mPauseLength += Time.deltaTime;
                if(mPauseLength >= GUARD_PAUSE_TIME)
                {
                    mIsDone = true;
                }
                return;
            }
            
            // Example: at elapsed 0.2 the credit grows by 0.8 per frame, so after three frames it
            // is 2.4; 2 is spent and 0.4 carries over.
            mCollectAvailable += elapsed * CollectRate;
            
            if(mCollectAvailable < 2.0f)
            {
                return;
            }
            
            float fAvailableCollect = bee.GetAvailableSpace();
            
            // Only the whole-number part is spent; the fraction stays in mCollectAvailable for the
            // next batch.
            float flooredCollect = (int)mCollectAvailable;
            mCollectAvailable = mCollectAvailable - flooredCollect;
            
            // The batch is capped by free space; with 1.5 space and a batch of 2, only 1.5 is
            // collected.
            if(fAvailableCollect > flooredCollect)
            {
                fAvailableCollect = flooredCollect;
            }
            
            Flower flower = mTarget as Flower;
            if(flower)
            {
                // Half the batch is offered to nectar first. Example: with a batch of 2 and 5
                // nectar and 5 pollen, the bee takes 1 nectar and then 1 pollen. With only 0.4
                // nectar it takes 0.4 nectar and then 1.6 pollen.
                flooredCollect = (fAvailableCollect*.5f);
                float pollen = flower.Pollen;
                float nector = flower.Nector;
                
                if(nector < flooredCollect)
                {
                    fAvailableCollect -= nector;
                    bee.AddNector(flower.Type, nector);
                    // Totals are truncated per transfer, so a 0.4 take adds 0 to the notified
                    // total.
                    mTotalNectorCollected += (int)nector;
                    flower.Nector = 0.0f;
                    nector = 0;
                }
                else
                {
                    // The remaining half of the batch is left for pollen.
                    fAvailableCollect = flooredCollect;
                    bee.AddNector(flower.Type, flooredCollect);
        	        mTotalNectorCollected += (int)flooredCollect;
                    nector -= flooredCollect;
                    flower.Nector = nector;
                }
                
                if(pollen < fAvailableCollect)
                {
                    bee.AddPollen(flower.Type, pollen);
                    flower.Pollen = 0.0f;
                    mTotalPollenCollected += (int)pollen;
                    fAvailableCollect -= pollen;
                    pollen = 0;
                }
                else
                {
                    bee.AddPollen(flower.Type, fAvailableCollect);
                    flower.Pollen = pollen - fAvailableCollect;
                    mTotalPollenCollected += (int)fAvailableCollect;
                    fAvailableCollect = 0;
                }
                
                // Space left over because pollen ran short goes back to the flower's remaining
                // nectar.
                if(fAvailableCollect > 0 && nector > 0)
                {
                    if(nector < flooredCollect)
                    {
                        fAvailableCollect -= nector;
                        bee.AddNector(flower.Type, nector);
                        mTotalNectorCollected += (int)nector;
                        flower.Nector = 0.0f;
                        nector = 0;
                    }
                    else
                    {
                        bee.AddNector(flower.Type, fAvailableCollect);
                        flower.Nector = nector - fAvailableCollect;
                        mTotalNectorCollected += (int)fAvailableCollect;
                        fAvailableCollect = 0;
                    }
                }
                
                // The state is done when the bee is full or both the nectar and pollen locals have
                // dropped to zero in this batch.
                if(bee.GetAvailableSpace() <= 0 || (nector <= 0 && pollen <= 0))
                {
                    mIsDone = true;
                }
            }
            else
            {
                Water water = mTarget as Water;
                if(water)
                {
                    float waterLeft = water.WaterAmount;
                    
                    
                    // Takes all the remaining water if it is less than the capacity, otherwise
                    // fills the capacity.
                    if(waterLeft < fAvailableCollect)
                    {
                        bee.AddWater(waterLeft);
                        water.WaterAmount = 0.0f;
                        mTotalWaterCollected += (int)waterLeft;
                        fAvailableCollect -= waterLeft;
                        waterLeft = 0;
                    }
                    else
                    {
                        bee.AddWater(fAvailableCollect);
                        water.WaterAmount = waterLeft - fAvailableCollect;
                        mTotalWaterCollected += (int)fAvailableCollect;
                        fAvailableCollect = 0;
                    }
                    
                    if(bee.GetAvailableSpace() <= 0 || waterLeft <= 0)
                    {
                        mIsDone = true;
                    }
                }
            }
        }
    }
    
    public override void Exit ()
    {
        // Notifications appear only if an object named "Main Camera" with an InGame component
        // exists.
        GameObject cameraObject = GameObject.Find("Main Camera");
        if(cameraObject)
        {
            InGame inGame = cameraObject.GetComponent<InGame>();
            if(inGame)
            {
                Vector3 notificationPos = mTarget.Position;
                notificationPos.y = mTarget.collider.bounds.max.y;
                string notificationText = string.Empty;
                // Only worker bees show collection totals; each resource is shown only if its
                // total is above zero.
                if((Entity as Bee).Type == BeeType.WORKER)
                {
                    if(mTotalNectorCollected > 0)
                    {
                        notificationText = "+" + mTotalNectorCollected;
                        mTarget.AddNotification(notificationText, Color.yellow, AlertType.AT_COLLECT_NECTAR);
                    }
                    if(mTotalPollenCollected > 0)
                    {
                        notificationText = "+" + mTotalPollenCollected;
                        mTarget.AddNotification(notificationText, Color.yellow, AlertType.AT_COLLECT_POLLEN);
                    }
                    if(mTotalWaterCollected > 0)
                    {
                        notificationText = "+" + mTotalWaterCollected;
                        mTarget.AddNotification(notificationText, Color.yellow, AlertType.AT_COLLECT_WATER);
                    }
                }
            }
        }
        // After Exit, Target returns null.
        mTarget = null;
    }
    
    public MapEntity Target{ 
        get{ 
            return mTarget;
        }
    }
}
