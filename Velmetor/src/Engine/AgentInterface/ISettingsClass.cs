/*
 * Exposes agent settings: identifiers, service URLs, proxy, update, polling and logging switches,
 * and a support tag. Only the web service URL and error reporting are writable.
 */
using System;

namespace Velmetor.Engine.AgentInterface {
 
    public interface ISettingsClass
    {
        Guid CredentialIdentifier { get; }

        Guid ComputerIdentifier { get;  }

        string WebServiceUrl { get; set; }

        string NotifyServiceUrl { get; }

        bool DisableProxy { get; }

        bool DoModuleUpdate { get; }

        int NewTaskLookUpIntervallInMiliseconds { get; }

        bool SendErrorsToServer { get; set; }

        bool DoFullLogging { get; }

        bool EnableEventLog { get; }

        bool DoMonitoring { get; }

        string SupportTag { get; }
    }

}
