/*
 * Base for states that oversee a state machine as well as an entity. The machine is held through a
 * WeakReference, so the StateMachine getter returns null once the machine has been collected.
 */
using System;

public abstract class BasicGlobalState : BasicState
{
    private WeakReference mStateMachine;
    
    public StateMachine StateMachine
    {
        get
        {
            // Target is read before IsAlive is checked, so a non-null obj is a live machine.
            StateMachine obj = mStateMachine.Target as StateMachine;
            if(true == mStateMachine.IsAlive)
            {
                return obj;
            }
            return null;
        }
        set{mStateMachine = new WeakReference(value);}
    }

    public BasicGlobalState():
        base()
    {
        mStateMachine = new WeakReference(null);
    }

    public BasicGlobalState(StateMachine state):
        base()
    {
        mStateMachine = new WeakReference(state);
    }
    
    public BasicGlobalState(MapEntity entity, StateMachine state):
        base(entity)
    {
        mStateMachine = new WeakReference(state);
    }
}
