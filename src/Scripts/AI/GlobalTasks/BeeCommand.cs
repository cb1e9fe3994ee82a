/// <summary>
/// A simple class to hodl the command types, and target of the bee robots
/// </summary>
public class BeeCommand
{
    /// <summary>
    /// Null means there is nowhere to move to. The global states then only start a SCOUT command.
    /// </summary>
    public MapEntity mTarget;
    public BeeCommandTypes mType;
    /// <summary>
    /// Only the three-argument constructor sets this.
    /// </summary>
    public Bee mLeaderBee;
    
    /// <summary>
    /// A blank constructor to defult values, to be removed
    /// </summary>
    public BeeCommand()
    {
        this.mTarget = null;
        // COUNT matches no case in the global states' command switches.
        this.mType = BeeCommandTypes.COUNT;
        this.mLeaderBee = null;
    }

    /// <summary>
    /// A constructor to set the target and type of command
    /// </summary>
    /// <param name="target">The entity to move to to perform this command</param>
    /// <param name="type">The type of command to perform</param>
    public BeeCommand(MapEntity target, BeeCommandTypes type)
    {
        this.mTarget = target;
        this.mType = type;
        this.mLeaderBee = null;
    }

    /// <summary>
    /// A constructor to set the target and type of command
    /// </summary>
    /// <param name="target">The entity to move to to perform this command</param>
    /// <param name="type">The type of command to perform</param>
    /// <param name="leader">The bee that is acting as the leader for the bee that will be attacking with this command</param>
    public BeeCommand(MapEntity target, BeeCommandTypes type, Bee leader)
    {
        this.mTarget = target;
        this.mType = type;
        this.mLeaderBee = leader;
    }
}
