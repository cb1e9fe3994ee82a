/*
 * Finishes once ten seconds of summed elapsed time have passed; it moves nothing and does nothing
 * in Enter or Exit.
 */
using UnityEngine;

public class WildAnimalRetreatState:BasicState
{
    float mElapsed;
    
    public WildAnimalRetreatState()
    {
        mElapsed = 0.0f;
    }
    
    public override void Enter ()
    {
    }
    
    public override void Update (float elapsed)
    {
        if(true == IsDone)
        {
            return;
        }
        mElapsed += elapsed;
        
        if(mElapsed >= 10)
        {
            mIsDone = true;
        }
    }
    
    public override void Exit ()
    {
    }
}
