using System;
using Microsoft.Win32;

namespace Velmetor.Utils.Registry
{
    /// <summary>
    /// The agent's settings, read from HKEY_LOCAL_MACHINE\SOFTWARE\Velmetor on every access (under
    /// Mono from the folder that MONO_REGISTRY_PATH names). An absent or unreadable value gives its
    /// default.
    /// </summary>
    public static class SettingsClass
    {
        private const string KeyPath = @"SOFTWARE\Velmetor";

        public static Guid CredentialIdentifier { get { return Guid.TryParse(Read("CredentialIdentifier"), out Guid value) ? value : Guid.Empty; } }

        public static Guid ComputerIdentifier { get { return Guid.TryParse(Read("ComputerIdentifier"), out Guid value) ? value : Guid.Empty; } }

        public static string WebServiceUrl
        {
            get { return Read("WebServiceUrl") ?? string.Empty; }
            set { Write("WebServiceUrl", value); }
        }

        public static string NotifyServiceUrl { get { return Read("NotifyServiceUrl") ?? string.Empty; } }

        public static bool DisableProxy { get { return ReadBool("DisableProxy"); } }

        public static bool DoModuleUpdate { get { return ReadBool("DoModuleUpdate"); } }

        public static int NewTaskLookUpIntervallInMiliseconds { get { return int.TryParse(Read("NewTaskLookUpIntervallInMiliseconds"), out int value) ? value : 60000; } }

        public static bool SendErrorsToServer
        {
            get { return ReadBool("SendErrorsToServer"); }
            set { Write("SendErrorsToServer", value.ToString()); }
        }

        public static bool DoFullLogging { get { return ReadBool("DoFullLogging"); } }

        public static bool EnableEventLog { get { return ReadBool("EnableEventLog"); } }

        public static bool DoMonitoring { get { return ReadBool("DoMonitoring"); } }

        public static string SupportTag { get { return Read("SupportTag") ?? string.Empty; } }

        private static string Read(string name)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                return key?.GetValue(name)?.ToString();
            }
        }

        /// <summary>
        /// "1" and "true" (any case) are on; anything else is off.
        /// </summary>
        private static bool ReadBool(string name)
        {
            string value = Read(name);
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static void Write(string name, string value)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value);
            }
        }
    }
}
