using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Velmetor.Engine.AgentInterface;
using Velmetor.Module;

// The engine finds a module by these three attributes: its name, the full name of its entry type,
// and its identifier, which the server's tasks name.
[assembly: AssemblyTitle("DriveSpace")]
[assembly: AssemblyDescription("Velmetor.Modules.DriveSpace.DriveSpaceModule")]
[assembly: Guid("3f2b8c1e-6d4a-4e0b-9a57-2c81d5e7f046")]

namespace Velmetor.Modules.DriveSpace
{
    /// <summary>
    /// An example module: a task names a drive (e.g. "/" or "C:\"), and the result is that drive's
    /// free space, with the value that the last run found.
    /// </summary>
    public class DriveSpaceModule : ModuleBase
    {
        /// <summary>
        /// Returns false only for an empty task. A name DriveInfo rejects throws from its
        /// constructor and is not caught here.
        /// </summary>
        public override bool Run(int taskId, string taskAsXml)
        {
            if (string.IsNullOrWhiteSpace(taskAsXml))
            {
                SendError("The task names no drive.", 0, taskId);
                return false;
            }

            // The machine stays awake until the result is sent.
            using (new PowerManagement.AutoPreventSleepAndShutdown(AgentInterface.PowerManagement, Identifier, taskId, "Reading free space"))
            {
                var drive = new DriveInfo(taskAsXml.Trim());
                // The key uses drive.Name, so different spellings of one drive, such as "C:" and
                // "C:\", share one stored value.
                string key = "FreeSpace " + drive.Name;
                var result = new FreeSpace
                {
                    Drive = drive.Name,
                    FreeBytes = drive.AvailableFreeSpace,
                    FreeBytesLastRun = AgentInterface.SettingsDatabase.GetCustomData(key),
                    SupportTag = SupportTag
                };

                // The value is stored as decimal text, the same form later read back into
                // FreeBytesLastRun.
                AgentInterface.SettingsDatabase.SetCustomData(key, result.FreeBytes.ToString());
                SendResult(taskId, result);
            }

            return true;
        }
    }

    public class FreeSpace
    {
        public string Drive;
        public long FreeBytes;
        public string FreeBytesLastRun;
        public string SupportTag;
    }
}
