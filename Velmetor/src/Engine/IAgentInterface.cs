/*
 * Bundles the engine services a module receives when initialized: callbacks, logger, settings,
 * settings store and power management.
 */
namespace Velmetor.Engine {

    public interface IAgentInterface
    {
        Engine.AgentInterface.IModuleCallbacks ModuleCallbacks { get; }

        Engine.AgentInterface.ILogger Logger { get; }

        Engine.AgentInterface.ISettingsClass SettingsClass { get; }

        Engine.AgentInterface.ISettingsDatabase SettingsDatabase { get; }

        Engine.AgentInterface.IPowerManagement PowerManagement { get; }
    }
}
