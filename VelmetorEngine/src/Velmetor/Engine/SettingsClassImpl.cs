using Velmetor.Engine.AgentInterface;
using System;
using Settings = Velmetor.Utils.Registry.SettingsClass;

namespace Velmetor.Engine
{
    /// <summary>
    /// ISettingsClass on the agent's registry settings, for modules in other AppDomains.
    /// </summary>
    public class SettingsClassImpl : MarshalByRefObject, ISettingsClass
    {
        public Guid CredentialIdentifier { get { return Settings.CredentialIdentifier; } }
        public Guid ComputerIdentifier { get { return Settings.ComputerIdentifier; } }
        /// <summary>
        /// The setter writes straight through to the shared settings, so a module's change is seen
        /// by the whole agent.
        /// </summary>
        public string WebServiceUrl { get { return Settings.WebServiceUrl; } set { Settings.WebServiceUrl = value; } }
        public string NotifyServiceUrl { get { return Settings.NotifyServiceUrl; } }
        public bool DisableProxy { get { return Settings.DisableProxy; } }
        public bool DoModuleUpdate { get { return Settings.DoModuleUpdate; } }
        public int NewTaskLookUpIntervallInMiliseconds { get { return Settings.NewTaskLookUpIntervallInMiliseconds; } }
        public bool SendErrorsToServer { get { return Settings.SendErrorsToServer; } set { Settings.SendErrorsToServer = value; } }
        public bool DoFullLogging { get { return Settings.DoFullLogging; } }
        public bool EnableEventLog { get { return Settings.EnableEventLog; } }
        public bool DoMonitoring { get { return Settings.DoMonitoring; } }
        public string SupportTag { get { return Settings.SupportTag; } }

        /// <summary>
        /// Returning null gives this object an infinite remoting lease, so the proxies held by
        /// modules in other AppDomains never expire while the agent runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
