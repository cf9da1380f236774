using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Velmetor.Tests
{
    /// <summary>
    /// One web service stand-in for all tests, and the settings (a registry folder of the test's
    /// own) that point the engine at it.
    /// </summary>
    public sealed class Stub : IDisposable
    {
        public const string ModuleId = "3f2b8c1e-6d4a-4e0b-9a57-2c81d5e7f046";
        private static readonly Random random = new Random();
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "velmetor-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;

        public string Url { get; }

        public Stub()
        {
            Directory.CreateDirectory(dataDir);
            // Set before the first Set call, so the settings below land under this fixture's own
            // temp folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dataDir, "registry"));
            // Climbs from the test build output to the repository root, so a different output
            // depth breaks this path.
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "webservice_stub.py");
            process = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" \"{dataDir}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the script prints its first line, which is read as the service URL.
            Url = process.StandardOutput.ReadLine();
            Set("WebServiceUrl", Url);
            Set("CredentialIdentifier", Guid.NewGuid().ToString());
            Set("ComputerIdentifier", Guid.NewGuid().ToString());
            Set("NewTaskLookUpIntervallInMiliseconds", "200");
            Set("SupportTag", "SPT-TEST");
        }

        public static int NewTaskId()
        {
            // Random is not thread-safe. Ids run from 1 to int.MaxValue - 1, so they are never
            // zero.
            lock (random)
                return random.Next(1, int.MaxValue);
        }

        public static void Set(string name, string value)
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Velmetor"))
                key.SetValue(name, value);
        }

        public void SetOpenWork(object tasks, params string[] highAccuracyModules)
        {
            File.WriteAllText(Path.Combine(dataDir, "open.json"), JsonConvert.SerializeObject(new { tasks, highAccuracyModules }));
        }

        public List<JObject> Records()
        {
            string path = Path.Combine(dataDir, "recorded.jsonl");
            // No file yet means nothing has been recorded. Each line is one JSON record.
            return File.Exists(path) ? File.ReadAllLines(path).Select(JObject.Parse).ToList() : new List<JObject>();
        }

        /// <summary>
        /// The records of this operation that match, once there are at least this many.
        /// </summary>
        public List<JObject> WaitFor(string operation, Func<JObject, bool> match, int count = 1, int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            for (;;)
            {
                var found = Records().Where(r => (string)r["operation"] == operation && match(r)).ToList();
                // On timeout the shorter list is returned for callers to assert on. A count of 0
                // returns at once.
                if (found.Count >= count || watch.ElapsedMilliseconds > timeoutMs)
                    return found;
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    /// <summary>
    /// Every class in this collection shares one Stub, and xUnit runs them one after another.
    /// </summary>
    [CollectionDefinition(nameof(Stub))]
    public class StubCollection : ICollectionFixture<Stub>
    {
    }
}
