/*
 * Shows one round trip through the utility in the current-user scope (1). It writes and reads a
 * setting, writes a CAD record and lists all stored ones, then prints the settings directory and
 * the install directory with its result code. The write results are not checked.
 */
using System;

namespace Elysium.SettingUtility.Example {
    static class Program {
        const string AppName = "Example";
        const string AppVersion = "1.0";

        static void Main() {
            var utility = V2.Load();
            // A null utility ends the run after printing PathResolver.Directory.
            if (utility == null) {
                Console.WriteLine("SettingUtilCil.dll is not in " + PathResolver.Directory);
                return;
            }

            utility.WriteSettings("Unit", "mm", 1, AppName, AppVersion);
            utility.ReadSettings("Unit", out var unit, 1, AppName, AppVersion);
            Console.WriteLine("Unit = " + unit);

            utility.WriteCadSettings("CATIA", "V5", "Tolerance", "0.01", 1, AppName, AppVersion);
            utility.ReadAllCadSettings(out var records, 1, AppName, AppVersion);
            foreach (var record in records) {
                Console.WriteLine($"{record.Item1} {record.Item2}: {record.Item3} = {record.Item4}");
            }

            utility.GetSettingsDirectory(out var settingsDir, 1, AppName, AppVersion);
            Console.WriteLine("Settings directory: " + settingsDir);
            var result = utility.GetInstallDirectory(out var installDir, AppName, AppVersion);
            Console.WriteLine($"GetInstallDirectory: {result} {installDir}");
        }
    }
}
