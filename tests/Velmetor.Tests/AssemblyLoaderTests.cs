using System;
using System.IO;
using System.Linq;
using Velmetor.AssemblyLoader;
using Velmetor.Module;
using Xunit;

namespace Velmetor.Tests
{
    [Collection(nameof(Stub))]
    public class AssemblyLoaderTests
    {
        private static string FolderWith(params string[] files)
        {
            string folder = Path.Combine(Path.GetTempPath(), "velmetor-modules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in files)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, Path.GetFileName(file)));
            return folder;
        }

        [Fact]
        public void FindsLoadsAndUnloadsTheExampleModule()
        {
            var loader = new AssemblyLoader<ModuleBase>();

            Assert.True(loader.LoadAllAssemblyDefinitions(FolderWith("Modules/OOSysDriveSpace.dll"), null));
            var definition = Assert.Single(loader.GetAllAssemblyDefinitions());
            Assert.Equal("DriveSpace", definition.Name);
            Assert.Equal("Velmetor.Modules.DriveSpace.DriveSpaceModule", definition.EntryType);

            ModuleBase module = loader.GetAssemblyByGuid(new Guid(Stub.ModuleId));
            Assert.True(System.Runtime.Remoting.RemotingServices.IsTransparentProxy(module));
            Assert.Same(module, loader.GetAssemblyByGuid(new Guid(Stub.ModuleId)));
            Assert.Single(loader.GetAllLoadedAssemblies());

            loader.UnloadAllAssemblyByGuid(new Guid(Stub.ModuleId));
            Assert.Empty(loader.GetAllAssemblyDefinitions());
            Assert.Throws<AppDomainUnloadedException>(() => module.Name);
        }

        [Fact]
        public void LoadingAPluginWhoseDomainIsLiveLeavesTheLoadedOneWorking()
        {
            var loader = new AssemblyLoader<ModuleBase>();
            string path = Path.Combine(FolderWith("Modules/OOSysDriveSpace.dll"), "OOSysDriveSpace.dll");
            loader.LoadAssembly(path);
            ModuleBase module = Assert.Single(loader.GetAllLoadedAssemblies()).Value;

            Assert.Throws<ArgumentException>(() => loader.LoadAssembly(path));

            Assert.Null(module.Name);
            loader.UnloadAllAssemblies();
        }

        [Fact]
        public void AFolderWithoutPluginsAnswersFalse()
        {
            Assert.False(new AssemblyLoader<ModuleBase>().LoadAllAssemblyDefinitions(FolderWith("Velmetor.Tests.dll"), null));
            Assert.False(new AssemblyLoader<ModuleBase>().LoadAllAssemblyDefinitions(Path.Combine(Path.GetTempPath(), "no-such-folder"), null));
        }

        [Fact]
        public void APluginWithoutAModuleIsSkippedAndTheOthersLoad()
        {
            var loader = new AssemblyLoader<ModuleBase>();
            string folder = FolderWith("Modules/OOSysDriveSpace.dll", "OOSysEngineBase.dll");
            string trusted = "";

            Assert.True(loader.LoadAllAssemblyDefinitions(folder, file => trusted += Path.GetFileName(file) + ";"));

            Assert.Equal("DriveSpace", Assert.Single(loader.GetAllAssemblyDefinitions()).Name);
            Assert.Contains("OOSysEngineBase.dll;", trusted);
            loader.UnloadAllAssemblies();
        }
    }
}
