using Velmetor.Engine.AgentInterface;
using System;

namespace Velmetor.Engine
{
    /// <summary>
    /// Exposes callbacks, logging and settings to modules; deriving from MarshalByRefObject makes
    /// callers across a remoting boundary reach this one instance by reference instead of a copy.
    /// </summary>
    public class AgentInterfaceImpl : MarshalByRefObject, IAgentInterface
    {
        private IModuleCallbacks _ModuleCallbacks;
        /// <summary>
        /// Getter-only over fields assigned just in the constructor, so no module can swap a member
        /// that the other modules share.
        /// </summary>
        public IModuleCallbacks ModuleCallbacks
        {
            get
            {
                return this._ModuleCallbacks;
            }
        }

        private ILogger _Logger;
        public ILogger Logger
        {
            get
            {
                return this._Logger;
            }
        }

        private ISettingsClass _SettingsClass;
        public ISettingsClass SettingsClass
        {
            get
            {
                return this._SettingsClass;
            }
        }

        private ISettingsDatabase _SettingsDatabase;
        public ISettingsDatabase SettingsDatabase
        {
            get
            {
                return this._SettingsDatabase;
            }
        }

        private IPowerManagement _PowerManagement;
        public IPowerManagement PowerManagement
        {
            get
            {
                return this._PowerManagement;
            }
        }


        /// <summary>
        /// All five members are built once here and never replaced, so every module sees the same
        /// callbacks, logger, settings, settings database and power management for the lifetime of
        /// this instance.
        /// </summary>
        public AgentInterfaceImpl(ServerCommunicator serverCommunicator)
        {
            // Only the callbacks get the server communicator, the same instance that Engine starts
            // and stops; the other four members are built without it.
            this._ModuleCallbacks = new ModuleCallbacksImpl(serverCommunicator);
            this._Logger = new LoggerImpl();
            this._SettingsClass = new SettingsClassImpl();
            this._SettingsDatabase = new SettingsDatabaseImpl();
            this._PowerManagement = new AgentInterface.PowerManagement();
        }

        /// <summary>
        /// Der GC löscht die Instanz des Remote objektes in unbestimmten Zeitabständen.
        /// Damit es also für immer da ist müssen wir die InitializeLifetimeService methode überschreiben
        /// </summary>
        [Obsolete]
        public override object InitializeLifetimeService()
        {
            // A null lease never expires, so module proxies to this object stay valid until its
            // AppDomain unloads instead of failing after idle time.
            return null;
        }
    }
}
