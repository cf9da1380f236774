using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Velmetor.Utils;

using EventLog = System.Diagnostics.EventLog;

namespace Velmetor.AssemblyLoader
{
    /// <typeparam name="TBaseClass"> inheriting class must be reference type </typeparam>
    public class AssemblyLoader<TBaseClass> where TBaseClass : class
    {
        /// <summary>
        /// Maps a plugin's Name, taken from its assembly title, to the domain it runs in. Only
        /// plugins being loaded or already loaded have an entry.
        /// </summary>
        private readonly Dictionary<string, AppDomain> _appDomains = new Dictionary<string, AppDomain>();

        /// <summary>
        /// Discovered definitions; the value stays null until the plugin is instantiated. Struct
        /// keys compare all fields, so the same file read twice is a duplicate, while a copy at
        /// another path is not.
        /// </summary>
        private readonly Dictionary<AssemblyDefinition, TBaseClass> _assemblies =
            new Dictionary<AssemblyDefinition, TBaseClass>();

        private readonly Dictionary<string, TBaseClass> _loadedAssemblyIDs = new Dictionary<string, TBaseClass>();

        public AssemblyLoader()
        {
            // Each loader instance adds its own handler. It only logs and returns null, so a
            // failed resolution proceeds as it would without it.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Logger.Debug("Unable to resolve: " + args.Name);
            return null;
        }

        /// <summary>
        ///     Returns all loaded assemblies
        /// </summary>
        public Dictionary<AssemblyDefinition, TBaseClass> GetAllLoadedAssemblies()
        {
            // A new dictionary is returned; changing it does not change the loader's state.
            return _assemblies.Where(q => q.Key.IsLoaded).ToDictionary(q => q.Key, q => q.Value);
        }

        /// <summary>
        ///     Returns all assembly definitions
        /// </summary>
        public List<AssemblyDefinition> GetAllAssemblyDefinitions()
        {
            return _assemblies.Select(q => q.Key).ToList();
        }

        /// <summary>
        ///     Load assembly by guid
        /// </summary>
        public TBaseClass GetAssemblyByGuid(Guid guid)
        {
            foreach (AssemblyDefinition assemblyKey in _assemblies.Where(q => q.Key.Guid == guid.ToString())
                         .Select(q => q.Key))
            {
                if (!assemblyKey.IsLoaded)
                {
                    // Only the first matching definition is looked at; a loaded one returns its
                    // stored instance.
                    return LoadAssemblyByAssemblyDefinition(assemblyKey);
                }

                // Iterates only to take the first match; the loop body always returns.
                foreach (KeyValuePair<AssemblyDefinition, TBaseClass> assembly in _assemblies.Where(q =>
                             q.Key.Guid == assemblyKey.Guid))
                {
                    return assembly.Value;
                }
            }

            // Also thrown when LoadAllAssemblyDefinitions has not run since the last
            // UnloadAllAssemblies.
            throw new DllNotFoundException(string.Format("No Assembly found with Guid {0}", guid));
        }

        /// <summary>
        ///     Loads the assembly, unloads beforehand if necessary.
        /// </summary>
        public void LoadAssembly(string path)
        {
            // Needed for access to temporary domain
            AppDomain tempAppDomain = null;

            try
            {
                tempAppDomain = CreateTempDomain();
                // The definition is read without being added first, so InstantiateAssembly stores
                // it directly as loaded. If a plugin with the same Name already has a domain,
                // CreateAppDomain throws ArgumentException and the loaded plugin stays.
                AssemblyDefinition assemblyDefinition = GetAssemblyDefinitionFromFile(tempAppDomain, path);

                // A file that is not a plugin or could not be read is skipped without an error.
                if (assemblyDefinition.IsEmpty())
                {
                    return;
                }

                LoadAssemblyByAssemblyDefinition(assemblyDefinition);
            }
            finally
            {
                if (tempAppDomain != null)
                {
                    // Unloading the temporary domain releases the file it loaded to read the
                    // attributes.
                    AppDomain.Unload(tempAppDomain);
                }
            }
        }

        private TBaseClass LoadAssemblyByAssemblyDefinition(AssemblyDefinition assemblyDefinition)
        {
            // A domain already registered under this name belongs to a loaded plugin and stays.
            bool hadAppDomain = _appDomains.ContainsKey(assemblyDefinition.Name);

            try
            {
                CreateAppDomain(assemblyDefinition);
                return InstantiateAssembly(assemblyDefinition);
            }
            catch
            {
                // On any failure the half-made domain is unloaded so a retry can add a domain
                // under the same name.
                if (!hadAppDomain)
                {
                    UnLoadAppDomain(assemblyDefinition);
                }

                // The bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        ///     Add AssemblyDefinition
        /// </summary>
        private void AddAssemblyDefinition(AssemblyDefinition assemblyDefinition)
        {
            _assemblies.Add(assemblyDefinition, null);
        }

        /// <summary>
        ///     Remove an Assembly by Guid
        /// </summary>
        public void UnloadAllAssemblyByGuid(Guid guid)
        {
            foreach (AssemblyDefinition assemblyKey in _assemblies.Where(q => q.Key.Guid == guid.ToString())
                         .Select(q => q.Key))
            {
                if (assemblyKey.IsLoaded)
                {
                    // If unloading throws, the definition stays in _assemblies and the exception
                    // reaches the caller.
                    UnLoadAppDomain(assemblyKey);
                }

                // Removing inside the foreach is safe only because of the return right after; the
                // GC calls below run only when no definition matched.
                _assemblies.Remove(assemblyKey);
                return;
            }

            // Collecting twice around the finalizer wait releases proxies that still point into
            // unloaded domains.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        ///     Remove all loaded Assemblies
        /// </summary>
        /// <exception cref="Exception"></exception>
        public void UnloadAllAssemblies()
        {
            string errorMessages = "";
            // Collects failures so that one domain that will not unload does not leave the others
            // loaded.
            foreach (AssemblyDefinition assemblyKey in _assemblies.Keys.Where(q => q.IsLoaded))
            {
                try
                {
                    // UnLoadAppDomain changes only _appDomains, so the enumeration of _assemblies
                    // is not disturbed.
                    UnLoadAppDomain(assemblyKey);
                }
                catch (Exception e)
                {
                    // Each failure adds the Name, a line break and the full exception text.
                    errorMessages += assemblyKey.Name + Environment.NewLine + e;
                }
            }

            // All definitions are dropped, loaded or not, so LoadAllAssemblyDefinitions must run
            // again before any lookup.
            _assemblies.Clear();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            if (!string.IsNullOrWhiteSpace(errorMessages))
            {
                // Thrown only after the definitions are cleared and the collections have run, so
                // the loader's state is reset either way.
                throw new Exception("Unable to unload: " + Environment.NewLine + errorMessages);
            }
        }


        /// <returns> Null if a DLL was found but not no DLL was loaded, false if no DLL was to be found, otherwise true </returns>
        public bool? LoadAllAssemblyDefinitions(string path, Action<string> trustFileAction,
            SearchOption option = SearchOption.AllDirectories)
        {
            // Only files whose names start with OOSys are found; subfolders are searched by
            // default.
            string[] files;

            // A missing or unreadable folder counts the same as finding no files.
            try
                { files = Directory.GetFiles(path, "OOSys*.dll", option); }
            catch
                { return false; }

            if (!files.Any())
            {
                return false;
            }

            // This domain is never used for reading; GetAssemblyDefinition makes its own per file.
            AppDomain tempAppDomain = CreateTempDomain();

            bool errorOccurred = false;

            try
            {
                foreach (string fullPath in files)
                {
                    // Helper and satellite libraries that match the search pattern are skipped.
                    if (fullPath.ToLower().EndsWith(".xmlserializers.dll") ||
                        fullPath.ToLower().EndsWith(".resources.dll") ||
                        fullPath.ToLower().EndsWith("oosyssharedtools.dll") ||
                        fullPath.ToLower().EndsWith("oosysutils.dll"))
                    {
                        continue;
                    }

                    try
                    {
                        // Runs before the file is read, so it can prepare the file for loading;
                        // its exceptions go to the general catch.
                        trustFileAction?.Invoke(fullPath);
                        // Add throws ArgumentException for a duplicate definition, and the general
                        // catch below logs it.
                        AddAssemblyDefinition(GetAssemblyDefinition(fullPath));
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        Logger.Error(e);
                        // Only this exception type turns the result into null.
                        errorOccurred = true;
                    }
                    catch (FileNotFoundException e)
                    {
                        // FusionLog holds binding details only when assembly binding logging is
                        // enabled.
                        Logger.Error(e.FusionLog);
                        Logger.Error(e.FileName);
                        Logger.Error(e);
                        Logger.Error(fullPath);

                        if (e.InnerException != null)
                        {
                            Logger.Error(e.InnerException);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }
                }
            }
            finally
            {
                AppDomain.Unload(tempAppDomain);
            }

            if (errorOccurred)
            {
                return null;
            }

            // True also when every file was skipped or failed with another exception type, so true
            // does not mean anything was added.
            return true;
        }

        private static AssemblyDefinition GetAssemblyDefinition(string path)
        {
            AssemblyDefinition assemblyDefinition;

            // A fresh domain per file, unloaded right after, so no plugin file stays locked once
            // it has been read.
            AppDomain tempAppDomain = CreateTempDomain();

            try
            {
                assemblyDefinition = GetAssemblyDefinitionFromFile(tempAppDomain, path);

                if (assemblyDefinition.IsEmpty())
                {
                    // An empty definition becomes FileNotFoundException, which
                    // LoadAllAssemblyDefinitions logs without setting its error flag.
                    throw new FileNotFoundException();
                }
            }
            finally
            {
                AppDomain.Unload(tempAppDomain);
            }

            return assemblyDefinition;
        }

        private static AppDomain CreateTempDomain()
        {
            AppDomainSetup tempAppDomainSetup =
                new AppDomainSetup
                {
                    ApplicationName = "TempDomain" + AppDomain.CurrentDomain.FriendlyName,
                    // Mono gives a domain without a base the process's folder, where the engine's
                    // assemblies need not be when the engine runs in a domain of its own.
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory
                };
            // Every temporary domain gets the same friendly name; names need not be unique.
            return AppDomain.CreateDomain("TempDomain" + AppDomain.CurrentDomain.FriendlyName,
                AppDomain.CurrentDomain.Evidence, tempAppDomainSetup);
        }

        private static AssemblyDefinition GetAssemblyDefinitionFromFile(AppDomain tempAppDomain, string filePath)
        {
            try
            {
                // The proxy type is looked up in the assembly named "OOSysAssemblyLoader", which
                // must be resolvable from the temporary domain's base directory.
                if (tempAppDomain.CreateInstanceAndUnwrap("OOSysAssemblyLoader",
                        typeof(LoadAssemblyAttributesProxy).FullName) is LoadAssemblyAttributesProxy proxy)
                {
                    // The proxy throws InvalidOperationException when the file has no subclass of
                    // TBaseClass or lacks a required attribute; the catch below skips such files
                    // without a log entry.
                    return proxy.LoadAssemblyAttributes(filePath);
                }
            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception e)
            {
                // Writing to the event log can itself fail, for example when creating a source
                // needs rights the process lacks; that failure is ignored so discovery goes on.
                try
                {
                    if (!EventLog.SourceExists("Velmetor"))
                    {
                        EventLog.CreateEventSource("Velmetor", "Application");
                    }

                    EventLog.WriteEntry("Velmetor", e.ToString(), EventLogEntryType.Warning);
                }
                catch {}
            }

            // Returns an empty definition on any failure; callers test IsEmpty() instead of
            // catching.
            return default;
        }


        private void CreateAppDomain(AssemblyDefinition definition, bool logUnhandledException = true)
        {
            FileInfo fileInfo = new FileInfo(definition.Path);
            DirectoryInfo directoryInfo = fileInfo.Directory;

            // A path without a directory creates no domain, and the lookup in InstantiateAssembly
            // then throws KeyNotFoundException.
            if (directoryInfo == null)
            {
                return;
            }

            AppDomainSetup appDomainSetup = new AppDomainSetup
            {
                ApplicationName = definition.Name,
                ConfigurationFile = fileInfo.Name + ".config",
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                PrivateBinPath = directoryInfo.FullName
            };


            // Each plugin gets its own domain, keyed by Name; a second plugin with the same title
            // makes the Add below throw, and its new domain is unloaded again.
            AppDomain appDomain = AppDomain.CreateDomain(appDomainSetup.ApplicationName,
                AppDomain.CurrentDomain.Evidence, appDomainSetup);

            if (logUnhandledException)
            {
                appDomain.UnhandledException += AppDomain_UnhandledException;
            }


            // Domains are keyed by Name, while _assemblies is keyed by the whole struct, including
            // IsLoaded.
            try
            {
                _appDomains.Add(definition.Name, appDomain);
            }
            catch
            {
                AppDomain.Unload(appDomain);
                throw;
            }
        }

        private TBaseClass InstantiateAssembly(AssemblyDefinition definition)
        {
            AppDomain appDomain = _appDomains[definition.Name];
            FileInfo fileInfo = new FileInfo(definition.Path);
            // The assembly is named after the file: OOSysFoo.dll gives OOSysFoo, so the file name
            // must match the assembly's simple name.
            string assemblyName = Path.GetFileNameWithoutExtension(fileInfo.Name);

            // An entry type that is missing or not a TBaseClass throws here, and the caller then
            // unloads the new domain.
            TBaseClass assembly = (TBaseClass) appDomain.CreateInstanceAndUnwrap(assemblyName, definition.EntryType);

            // The stored key still has IsLoaded false while the copy here is marked true, so the
            // old entry is removed and re-added under the new key.
            if (_assemblies.ContainsKey(definition))
            {
                _assemblies.Remove(definition);
            }

            // definition is a copy, so the caller's value keeps IsLoaded false.
            definition.IsLoaded = true;
            _assemblies.Add(definition, assembly);

            return assembly;
        }

        private void UnLoadAppDomain(AssemblyDefinition definition)
        {
            try
            {
                if (_appDomains.ContainsKey(definition.Name))
                {
                    // Unload can throw, for example CannotUnloadAppDomainException when a thread
                    // in the domain will not stop.
                    AppDomain.Unload(_appDomains[definition.Name]);
                }
            }
            finally
            {
                // The entry is removed even when Unload throws, so the name can be reused.
                _appDomains.Remove(definition.Name);
            }
        }

        private static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                string additionalMessage = e.ExceptionObject.ToString();

                Console.WriteLine(additionalMessage);

                // Thread details and the stack trace are added only to the event-log text, not to
                // the console output.
                additionalMessage += string.Format("{0}Current-Thread-ID: {1}{0}Current-Thread-Name: {2}{0}Callstack: {3}{0}", Environment.NewLine, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name, Environment.StackTrace);

                if (!EventLog.SourceExists("velmetor"))
                {
                    EventLog.CreateEventSource("velmetor", "Application");
                }

                EventLog.WriteEntry("velmetor", additionalMessage, EventLogEntryType.Error);
            }
            finally
            {
                // A terminating exception is rethrown so the process still ends after logging.
                if (e.IsTerminating)
                {
                    throw (Exception) e.ExceptionObject;
                }
            }
        }
        /// <summary>
        ///     The Guid cannot be null
        /// </summary>
        [Serializable]
        public struct AssemblyDefinition
        {
            /// <summary>
            /// Name comes from the assembly title, EntryType from the description, Guid from
            /// GuidAttribute and Version from the assembly version; Path is the file the attributes
            /// were read from.
            /// </summary>
            public string Name;
            public string EntryType;
            public string Version;
            public string Guid;
            public string Path;
            public bool IsLoaded;

            public bool IsEmpty()
            {
                // Any blank field marks a definition as empty; IsLoaded is not checked.
                return string.IsNullOrWhiteSpace(Name) 
                       || string.IsNullOrWhiteSpace(EntryType) 
                       || string.IsNullOrWhiteSpace(Version) 
                       || string.IsNullOrWhiteSpace(Guid) 
                       || string.IsNullOrWhiteSpace(Path);
            }
        }

        /// <summary>
        /// Created inside the temporary domain, so the plugin assembly loads there and not in the
        /// caller's domain; the returned struct is serializable and crosses back by value.
        /// </summary>
        private class LoadAssemblyAttributesProxy : MarshalByRefObject
        {
            private static bool ContainsAClassWithTheInterface(Assembly assembly)
            {
                // Only subclasses count; TBaseClass itself, or a type merely implementing it when
                // TBaseClass is an interface, does not qualify.
                return assembly.GetTypes().Any(t => t.IsSubclassOf(typeof(TBaseClass)));
            }

            internal AssemblyDefinition LoadAssemblyAttributes(string filePath)
            {
                // Starts with all fields null, so a throw below never returns a partly filled
                // definition.
                AssemblyDefinition result = default;

                // LoadFrom runs inside the temporary domain, so the plugin file stays locked only
                // until that domain is unloaded.
                Assembly assembly = Assembly.LoadFrom(filePath);

                // GetTypes throws ReflectionTypeLoadException when some type cannot be loaded;
                // that reaches the general catch in GetAssemblyDefinitionFromFile, which writes a
                // warning to the event log and returns an empty definition.
                if (!ContainsAClassWithTheInterface(assembly))
                {
                    throw new InvalidOperationException();
                }

                result.Path = filePath;

                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), true);

                if (attributes.Length == 0)
                {
                    throw new InvalidOperationException("GetCustomAttributes(typeof(AssemblyDescriptionAttribute) failed!");
                }

                // The description attribute carries the full name of the entry type that
                // InstantiateAssembly creates later.
                result.EntryType = ((AssemblyDescriptionAttribute) attributes[0]).Description;

                attributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);

                if (attributes.Length == 0)
                {
                    throw new InvalidOperationException("GetCustomAttributes(typeof(AssemblyTitleAttribute) failed!");
                }

                result.Name = ((AssemblyTitleAttribute) attributes[0]).Title;

                attributes = assembly.GetCustomAttributes(typeof(GuidAttribute), true);

                if (attributes.Length == 0)
                {
                    throw new InvalidOperationException("GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute) failed!");
                }

                // The attribute text is parsed and re-printed so every stored id has the lowercase
                // "D" format that Guid.ToString() produces; lookups compare against
                // guid.ToString(), so ids in other spellings still match. A malformed value throws
                // FormatException here.
                result.Guid = new Guid(((GuidAttribute) attributes[0]).Value).ToString();
                // The four-part assembly version, for example 1.2.0.0.
                result.Version = assembly.GetName().Version.ToString();

                return result;
            }
        }
    }
}
