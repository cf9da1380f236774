using System.Threading;
using Velmetor.Utils.Registry;

namespace Velmetor.Utils
{
    /// <summary>
    /// The configured SupportTag with the count of messages that the server accepted.
    /// </summary>
    public static class SupportTag
    {
        private static int messageCount;

        public static void AddMessage()
        {
            Interlocked.Increment(ref messageCount);
        }

        public static string GetSupportTag()
        {
            return string.Format("{0}:{1}", SettingsClass.SupportTag, Volatile.Read(ref messageCount));
        }
    }
}
