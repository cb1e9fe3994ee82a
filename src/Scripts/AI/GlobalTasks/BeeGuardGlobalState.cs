using System;
/// <summary>
/// The Global state for the Guard Bee, which is simply a basic global state
/// </summary>
class BeeGuardGlobalState : BasicGlobalState
{
    /// <summary>
    /// Seconds between checks of whether the followed bee is defending.
    /// </summary>
    public const float BEE_DEFEND_COOLDOWN = 0.5f;

    private float mDefendCooldown;
    private Bee mFollowTarget;

    /// <summary>
    /// The default constructor that calls the BasicGlobalState's constructor
    /// </summary>
    public BeeGuardGlobalState()
        : base()
    {
    }

    /// <summary>
    /// A second constructor that sets the target of this guard.
    /// </summary>
    /// <param name="target">The bee being guarded by this bee</param>
    public BeeGuardGlobalState( Bee target)
        : base()
    {
        // The default constructor leaves this null, and Enter reads its CurrentNode.
        this.mFollowTarget = target;
    }

    /// <summary>
    /// A third constructor that sets the target of this guard.
    /// </summary>
    /// <param name="entity">The entity that will be updated by this state</param>
    /// <param name="state">The state machine that will be used by this state</param>
    /// <param name="target">The bee that is being guarded by this state</param>
    public BeeGuardGlobalState(MapEntity entity, StateMachine state, Bee target)
        : base(entity, state)
    {
        this.mFollowTarget = target;
    }

    /// <summary>
    /// Handles any first time set up for the state, called when it is first execured on
    /// </summary>
    public override void Enter()
    {
        this.mDefendCooldown = BeeGuardGlobalState.BEE_DEFEND_COOLDOWN;
        // The guard starts by moving to the followed bee's current node.
        MoveState moveState = new MoveState(this.Entity, this.mFollowTarget.CurrentNode);
        this.StateMachine.ChangeCurrentState(moveState);
    }

    /// <summary>
    /// Updates this state, checking the target bee to see if we need to kick off any other sub state
    /// </summary>
    /// <param name="elapsed">The amount of time since the last update</param>
    public override void Update( float elapsed)
    {
        BasicState subState = this.StateMachine.CurrentState;
        this.mDefendCooldown -= elapsed;
        // The followed bee is only checked every 0.5 s, so the guard joins a fight up to half a
        // second late.
        if (this.mDefendCooldown <= 0.0f)
        {
            this.mDefendCooldown = BeeGuardGlobalState.BEE_DEFEND_COOLDOWN;
            if (this.mFollowTarget != null && this.mFollowTarget.IsDefending == true)
            {
                Bee bee = this.Entity as Bee;
                // The opponent is read from the followed bee's own current BeeDefend sub state.
                BeeDefend targetDefend = this.mFollowTarget.SaveData.mStateMachine.CurrentState as BeeDefend;
                if (targetDefend != null)
                {
                    BeeDefend defend = subState as BeeDefend;
                    // A guard that is already defending queues the new opponent instead of
                    // restarting its defence.
                    if (bee.IsDefending == true && defend != null)
                    {
                        defend.AddTarget(targetDefend.CurrentTarget);
                    }
                    else
                    {
                        // IsDefending is set here, and BeeDefend.Exit clears it.
                        bee.IsDefending = true;
                        defend = new BeeDefend(this.Entity);
                        defend.AddTarget(targetDefend.CurrentTarget);
                        this.StateMachine.ChangeCurrentState(defend);
                        subState = defend;
                    }
                }
            }
        }
        if (subState != null && subState.IsDone == true)
        {
            //Once the sub state is done, either idle beside the followed bee or move back to it
            if (this.Entity.CurrentNode == this.mFollowTarget.CurrentNode)
            {
                BeeIdle idle = new BeeIdle(this.mFollowTarget);
                this.Entity.SetCurrentState(idle);
                subState = idle;
            }
            else
            {
                 MoveState moveState = new MoveState(this.Entity, this.mFollowTarget.CurrentNode);
                 this.Entity.SetCurrentState(moveState);
                 subState = moveState;
            }
        }
    }

    /// <summary>
    /// Handles any last time cleanup
    /// </summary>
    public override void Exit()
    {
    }

    /// <summary>
    /// If the bee is currently attacking a target
    /// </summary>
    public Boolean Attacking
    {
        get
        {
            return (this.StateMachine.CurrentState is BeeAttack);
        }
    }

    /// <summary>
    /// A simple funcion to set the target the bee should attack
    /// </summary>
    /// <param name="target">The entity to attack</param>
    public void Attack(MapEntity target)
    {
        BeeAttack attackState = new BeeAttack(this.Entity, target);
        this.StateMachine.ChangeCurrentState(attackState);
    }

	/// <summary>
	/// A simple funcion to set the target the bee should defend
	/// </summary>
	/// <param name="target">The entity being attacked</param>
	public void Defend(MapEntity target)
	{
		BeeDefend defend = new BeeDefend(this.Entity, target);
		this.StateMachine.ChangeCurrentState(defend);
	}
};
