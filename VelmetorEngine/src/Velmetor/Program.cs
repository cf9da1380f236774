using System;
using System.Threading;

namespace Velmetor.Engine
{
    internal static class Program
    {
        /// <summary>
        /// Starts the engine and stops it on Enter or Ctrl+C.
        /// </summary>
        private static void Main()
        {
            var engine = new Engine();
            engine.Start(null, false, false);

            var end = new ManualResetEvent(false);
            // Setting e.Cancel keeps the process alive after Ctrl+C, so engine.Stop still runs.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; end.Set(); };
            // Without a console to read from, only Ctrl+C (SIGINT) ends the engine.
            new Thread(() => { if (Console.ReadLine() != null) end.Set(); }) { IsBackground = true }.Start();
            end.WaitOne();

            engine.Stop();
        }
    }
}
