namespace Velmetor.Engine.AgentInterface {

    /// <summary>
    /// One open request to keep the machine awake, handed back to EnableSleepAndShutdown.
    /// </summary>
    public interface IPowerManagementContext
    {
    }

}
