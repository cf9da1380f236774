using System;

namespace Velmetor.Utils
{
    public static class Constants
    {
        /// <summary>
        /// The engine's version, sent to the web service as clientVersion.
        /// </summary>
        public static readonly Version Version = typeof(Constants).Assembly.GetName().Version;

        public static string GetProgramEventlogSource()
        {
            return "Velmetor";
        }
    }
}
