/*
 * Checks the utility end to end against real folders and the local-machine registry, under a test
 * company and series so the defaults stay untouched. Each test loads its own utility. xUnit builds
 * a new class instance per test and calls Dispose after it, which deletes the test company's
 * folders in both scopes and its registry tree. Result codes are compared with 0 or the
 * SUSettingsManager constants. Tests that need install data create the registry keys themselves
 * before reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SettingUtilImpl;
using Xunit;

namespace Elysium.SettingUtility.Tests {
    public class SettingUtilityTests : IDisposable {
        const string Company = "ElysiumTests";
        const string Series = "Tests";
        const string App = "App";
        const string Version = "1.0";
        static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string InstallKey = $@"SOFTWARE\{Company}\{Series}\{App}";

        /// <summary>
        /// A static constructor runs before the first test of the class, so every PathResolver call
        /// sees the variable. The default-path test also builds its expected folder from it.
        /// </summary>
        static SettingUtilityTests() {
            // Windows always sets it; PathResolver needs it.
            Environment.SetEnvironmentVariable("CommonProgramW6432", Path.Combine(Path.GetTempPath(), "CommonFiles"));
        }

        static V2.ISettingUtility Load() {
            return V2.Load(Folder, new V2.ProductInfo { Company = Company, Series = Series });
        }

        public void Dispose() {
            foreach (var folder in new[] { Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolder.ApplicationData }) {
                var directory = Path.Combine(Environment.GetFolderPath(folder), Company);
                if (Directory.Exists(directory)) Directory.Delete(directory, true);
            }
            // false keeps a missing key from throwing, since most tests never write to the
            // registry.
            Registry.LocalMachine.DeleteSubKeyTree($@"SOFTWARE\{Company}", false);
        }

        [Fact]
        public void V1LoadWritesAndReadsSettings() {
            var utility = V1.Load(Folder, new V1.ProductInfo { Company = Company, Series = Series });
            Assert.Equal(0, utility.WriteSettings("Unit", "mm", 0, App, Version));
            // The second write overwrites the first, so the read gives the later value.
            Assert.Equal(0, utility.WriteSettings("Unit", "inch", 0, App, Version));
            Assert.Equal(0, utility.ReadSettings("Unit", out var value, 0, App, Version));
            Assert.Equal("inch", value);
        }

        [Fact]
        public void WriteSettingsAtOnceKeepsOtherKeys() {
            var utility = Load();
            utility.WriteSettings("A", "1", 1, App, Version);
            // A is written twice, 1 then 3, while B is only in the batch. Reading back 3 and 2
            // shows that the batch merges rather than replaces.
            Assert.Equal(0, utility.WriteSettingsAtOnce(new Dictionary<string, string> { { "B", "2" }, { "A", "3" } }, 1, App, Version));
            utility.ReadSettings("A", out var a, 1, App, Version);
            utility.ReadSettings("B", out var b, 1, App, Version);
            Assert.Equal(new[] { "3", "2" }, new[] { a, b });
        }

        [Fact]
        public void CadSettingsAreReplacedByKeyAndWrittenAllAtOnce() {
            var utility = Load();
            // Before any write the file is absent, yet the read gives 0 with an empty list.
            Assert.Equal(0, utility.ReadAllCadSettings(out var records, 1, App, Version));
            Assert.Empty(records);
            utility.WriteCadSettings("CATIA", "V5", "Tol", "0.1", 1, App, Version);
            utility.WriteCadSettings("NX", "12", "Tol", "0.2", 1, App, Version);
            // This has the same id, version and key as the first write, so it replaces 0.1 in
            // place. The list stays two long with that record first.
            utility.WriteCadSettings("CATIA", "V5", "Tol", "0.3", 1, App, Version);
            utility.ReadAllCadSettings(out records, 1, App, Version);
            Assert.Equal(new[] { Tuple.Create("CATIA", "V5", "Tol", "0.3"), Tuple.Create("NX", "12", "Tol", "0.2") }, records);

            var all = new List<Tuple<string, string, string, string>> { Tuple.Create("Creo", "8", "Unit", "mm") };
            // The batch replaces every earlier record, leaving only the one passed.
            Assert.Equal(0, utility.WriteAllCadSettingsAtOnce(all, 1, App, Version));
            utility.ReadAllCadSettings(out records, 1, App, Version);
            Assert.Equal(all, records);
        }

        [Fact]
        public void ReadCadIdGivesEachIdOnceInOrder() {
            var utility = Load();
            utility.WriteCadSettings("NX", "12", "A", "1", 0, App, Version);
            utility.WriteCadSettings("CATIA", "V5", "A", "1", 0, App, Version);
            // Same id as the first record with another version, so the id list should not grow.
            utility.WriteCadSettings("NX", "11", "A", "1", 0, App, Version);
            Assert.Equal(0, utility.ReadCadId(out var cadIds, 0, App, Version));
            // Ids are expected in the order their first record was written.
            Assert.Equal(new[] { "NX", "CATIA" }, cadIds);
        }

        [Fact]
        public void TranslationSettingsAreKeptApartFromCadSettings() {
            var utility = Load();
            Assert.Equal(0, utility.WriteTranslationSettings("NX", "Mode", "fast", 1, App, Version));
            Assert.Equal(0, utility.ReadTranslationSettings("NX", "Mode", out var value, 1, App, Version));
            Assert.Equal("fast", value);
            utility.ReadAllCadSettings(out var records, 1, App, Version);
            // Translation records live in their own list, so the CAD list stays empty.
            Assert.Empty(records);
            Assert.Equal(SUSettingsManager.NotFound, utility.ReadTranslationSettings("CATIA", "Mode", out value, 1, App, Version));
            Assert.Null(value);
        }

        [Fact]
        public void ScenarioDirectoriesAreReplacedInOrder() {
            var utility = Load();
            Assert.Equal(0, utility.ReadScenarioDirectory(out var scenarios, 1, App, Version));
            Assert.Empty(scenarios);
            utility.WriteScenarioDirectory(new List<V2.ScenarioInfo> { new V2.ScenarioInfo { Path = "/a", Label = "A" } }, 1, App, Version);
            // The second write clears the first, so /a is gone and /c, /b keep the order given.
            utility.WriteScenarioDirectory(new List<V2.ScenarioInfo> { new V2.ScenarioInfo { Path = "/c", Label = "C" }, new V2.ScenarioInfo { Path = "/b", Label = "B" } }, 1, App, Version);
            utility.ReadScenarioDirectory(out scenarios, 1, App, Version);
            Assert.Equal(new[] { "/c C", "/b B" }, scenarios.Select(s => s.Path + " " + s.Label));
        }

        [Fact]
        public void SettingsDirectoryDependsOnScopeAndCompany() {
            var utility = Load();
            Assert.Equal(0, utility.GetSettingsDirectory(out var allUsers, 0, App, Version));
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Company, Series, App, Version), allUsers);
            utility.GetSettingsDirectory(out var currentUser, 1, App, Version);
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Company, Series, App, Version), currentUser);
            // Loading with no product info is expected to fall back to the default company and
            // series names.
            V2.Load(Folder).GetSettingsDirectory(out var byDefault, 1, App, Version);
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elysium", "3DxSUITE", App, Version), byDefault);
        }

        [Fact]
        public void ClearSettingsRemovesEverythingStored() {
            var utility = Load();
            utility.WriteSettings("Unit", "mm", 1, App, Version);
            utility.WriteCadSettings("NX", "12", "A", "1", 1, App, Version);
            // Clearing deletes the file, so the next reads see empty data: NotFound for the key
            // and an empty CAD list.
            Assert.Equal(0, utility.ClearSettings(1, App, Version));
            Assert.Equal(SUSettingsManager.NotFound, utility.ReadSettings("Unit", out _, 1, App, Version));
            utility.ReadAllCadSettings(out var records, 1, App, Version);
            Assert.Empty(records);
            // Clearing again with no file present still gives 0.
            Assert.Equal(0, utility.ClearSettings(1, App, Version));
        }

        [Fact]
        public void InstallDirectoryComesFromTheRegistry() {
            // The install key is SOFTWARE\Company\Series\App\Version, the same path the lookup
            // opens.
            using (var key = Registry.LocalMachine.CreateSubKey(InstallKey + @"\" + Version)) {
                key.SetValue("Location", "/opt/app");
            }
            var utility = Load();
            Assert.Equal(0, utility.GetInstallDirectory(out var installDir, App, Version));
            Assert.Equal("/opt/app", installDir);
            // No key exists for 2.0, so the result is NotFound with a null directory rather than
            // AccessFailed.
            Assert.Equal(SUSettingsManager.NotFound, utility.GetInstallDirectory(out installDir, App, "2.0"));
            Assert.Null(installDir);
        }

        [Fact]
        public void InstallVersionsAreTheRegistrySubkeys() {
            Registry.LocalMachine.CreateSubKey(InstallKey + @"\1.0").Dispose();
            Registry.LocalMachine.CreateSubKey(InstallKey + @"\2.0").Dispose();
            var utility = Load();
            Assert.Equal(0, utility.GetInstallVersions(out var versions, App));
            // Subkey order is not relied on, so the versions are sorted before comparing.
            Assert.Equal(new[] { "1.0", "2.0" }, versions.OrderBy(v => v));
            Assert.Equal(SUSettingsManager.NotFound, utility.GetInstallVersions(out versions, "Other"));
            Assert.Null(versions);
        }

        [Fact]
        public void LoadWithoutTheDllGivesNull() {
            // A fresh GUID folder name is never created, so no library can be found in it.
            var empty = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Assert.Null(V1.Load(empty));
            Assert.Null(V2.Load(empty));
        }

        [Fact]
        public void PathResolverTakesVariableThenRegistryThenDefault() {
            const string variable = "ELY_E3DS_SETTING_UTILITY_DIR";
            const string registryPath = @"SOFTWARE\Elysium\3DxSUITE\SettingUtility";
            try {
                Environment.SetEnvironmentVariable(variable, Folder);
                using (var key = Registry.LocalMachine.CreateSubKey(registryPath)) {
                    key.SetValue("Location", "/opt/elysium");
                }
                // With the variable set, it wins over the registry value written just above.
                Assert.Equal(Folder, PathResolver.Directory);
                Assert.NotNull(V2.Load());
                Environment.SetEnvironmentVariable(variable, null);
                // With the variable cleared, the registry Location is used with a fixed subfolder
                // appended.
                Assert.Equal(Path.Combine("/opt/elysium", "Setting Utility"), PathResolver.Directory);
                Registry.LocalMachine.DeleteSubKeyTree(registryPath);
                // With the key deleted too, the path falls back to a folder under the variable set
                // in the static constructor.
                Assert.Equal(Path.Combine(Environment.GetEnvironmentVariable("CommonProgramW6432"), @"Elysium\3DxSUITE\Setting Utility"), PathResolver.Directory);
            } finally {
                Environment.SetEnvironmentVariable(variable, null);
                Registry.LocalMachine.DeleteSubKeyTree(registryPath, false);
                // The keys above it too, unless something else is stored there.
                try {
                    // DeleteSubKey throws InvalidOperationException for a key that still has
                    // subkeys. The empty catch swallows it, so shared keys survive.
                    Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\Elysium\3DxSUITE", false);
                    Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\Elysium", false);
                } catch (InvalidOperationException) {
                }
            }
        }

        [Fact]
        public void BadArgumentsNotFoundAndBrokenFilesGiveTheirCodes() {
            var utility = Load();
            // Scope 2, an empty app name and an empty key are each rejected before the file is
            // touched.
            Assert.Equal(SUSettingsManager.InvalidArgument, utility.WriteSettings("Unit", "mm", 2, App, Version));
            Assert.Equal(SUSettingsManager.InvalidArgument, utility.WriteSettings("Unit", "mm", 1, "", Version));
            Assert.Equal(SUSettingsManager.InvalidArgument, utility.WriteSettings("", "mm", 1, App, Version));
            Assert.Equal(SUSettingsManager.InvalidArgument, utility.WriteCadSettings("", "12", "A", "1", 1, App, Version));
            Assert.Equal(SUSettingsManager.InvalidArgument, utility.GetSettingsDirectory(out var settingsDir, -1, App, Version));
            Assert.Null(settingsDir);
            // No file exists yet, so the key lookup gives null and the read reports NotFound
            // rather than InvalidArgument.
            Assert.Equal(SUSettingsManager.NotFound, utility.ReadSettings("Unit", out var value, 1, App, Version));
            Assert.Null(value);
            utility.ReadAllCadSettings(out var records, 1, App, Version);
            Assert.Empty(records);

            utility.GetSettingsDirectory(out settingsDir, 1, App, Version);
            Directory.CreateDirectory(settingsDir);
            // Content that is not XML makes the load throw inside Access, which reports
            // AccessFailed and leaves the value null.
            File.WriteAllText(Path.Combine(settingsDir, "PreferenceSU.xml"), "not xml");
            Assert.Equal(SUSettingsManager.AccessFailed, utility.ReadSettings("Unit", out value, 1, App, Version));
            Assert.Null(value);
        }
    }
}
