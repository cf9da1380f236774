using System;
using System.Collections.Generic;
using System.IO;
using Velmetor.AssemblyLoader;
using Velmetor.Module;
using Velmetor.Utils;

namespace Velmetor.Engine.Manager
{
    /// <summary>
    /// Loads every module of the engine's Modules folder, each in its own AppDomain, and unloads
    /// them again.
    /// </summary>
    public class ModuleManager
    {
        #region fields

        private readonly ServerCommunicator serverCommunicator;
        private readonly IAgentInterface agentInterface;
        private readonly AssemblyLoader<ModuleBase> assemblyLoader = new AssemblyLoader<ModuleBase>();
        private readonly Dictionary<Guid, IModuleInterface> modules = new Dictionary<Guid, IModuleInterface>();

        #endregion

        public ModuleManager(ServerCommunicator serverCommunicator, IAgentInterface agentInterface)
        {
            this.serverCommunicator = serverCommunicator;
            this.agentInterface = agentInterface;
        }

        private static string ModulesPath
        {
            // Resolved against the current AppDomain's base directory, not the working directory.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules"); }
        }

        /// <summary>
        /// A module that fails to load is logged and left out; the others still load.
        /// </summary>
        public void Start(Action<string>? trustFileAction)
        {
            Logger.Info("ModuleManager starting...");

            // A false result only logs a warning. The loop below still runs over whatever
            // definitions the loader returns.
            if (assemblyLoader.LoadAllAssemblyDefinitions(ModulesPath, trustFileAction) == false)
                Logger.Warning("No modules found in {0}", ModulesPath);

            foreach (AssemblyLoader<ModuleBase>.AssemblyDefinition definition in assemblyLoader.GetAllAssemblyDefinitions())
            {
                try
                {
                    // A definition whose Guid string is not a valid GUID throws here and is
                    // skipped like any other failed module.
                    var identifier = new Guid(definition.Guid);
                    ModuleBase module = assemblyLoader.GetAssemblyByGuid(identifier);
                    // Initialized before it is stored, so GetModule never returns a module whose
                    // Initialize threw.
                    module.Initialize(agentInterface, definition.Guid, definition.Name, definition.Version);
                    // Locked because GetModule runs on the TaskManager thread. A duplicate GUID
                    // overwrites the earlier entry, which is then neither found nor unloaded
                    // through this map.
                    lock (modules)
                        modules[identifier] = module;
                    Logger.Info("Module {0} {1} ({2}) loaded", definition.Name, definition.Version, definition.Guid);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Module {0} could not be loaded", definition.Name);
                    serverCommunicator.SendErrorToServer(definition.Guid, ex.ToString());
                }
            }
        }

        /// <summary>
        /// The loaded module with this identifier, or null.
        /// </summary>
        public IModuleInterface GetModule(Guid identifier)
        {
            lock (modules)
                return modules.TryGetValue(identifier, out IModuleInterface module) ? module : null;
        }

        /// <summary>
        /// Unload stops each module and reports it unloaded; then their AppDomains are unloaded.
        /// </summary>
        public void Stop()
        {
            lock (modules)
            {
                foreach (IModuleInterface module in modules.Values)
                {
                    try
                    {
                        // A module whose Unload fails is logged, and the remaining modules are
                        // still unloaded.
                        module.Unload();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }

                modules.Clear();
            }

            // Runs outside the lock, after every Unload was tried and the map was cleared, so
            // GetModule already returns null by then.
            assemblyLoader.UnloadAllAssemblies();
            Logger.Info("ModuleManager stopped");
        }
    }
}
