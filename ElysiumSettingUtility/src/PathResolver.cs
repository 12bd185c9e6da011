/*
 * Resolves the setting utility install directory, checking an environment variable first, then a
 * machine-wide registry value, then a fixed folder under the common program files path; the value
 * is recomputed on every read.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace Elysium.SettingUtility {
    public static class PathResolver {
        static readonly string EnvironmentVariableName = "ELY_E3DS_SETTING_UTILITY_DIR";
        static readonly string RegistryPath = @"SOFTWARE\Elysium\3DxSUITE\SettingUtility";
        static readonly string RegistryValueName = "Location";
        static readonly string DefaultPath = Path.Combine(Environment.GetEnvironmentVariable("CommonProgramW6432"), @"Elysium\3DxSUITE\Setting Utility");

        static Func<string, string> GetEnvironmentVariable = Environment.GetEnvironmentVariable;
        static Func<string, string, string> GetRegistryValue = (path, valueName) => {
            using (var key = Registry.LocalMachine.OpenSubKey(path)) {
                // A missing key or a non-string value yields null.
                return key?.GetValue(valueName) as string;
            }
        };

        public static string Directory {
            get {
                var environmentValue = GetEnvironmentVariable(EnvironmentVariableName);
                if (!String.IsNullOrEmpty(environmentValue)) return environmentValue;

                var registryValue = GetRegistryValue(RegistryPath, RegistryValueName);
                // For example, a Location of C:\Apps becomes C:\Apps\Setting Utility, whereas the
                // environment value is used unchanged.
                if (!String.IsNullOrEmpty(registryValue)) return Path.Combine(registryValue, "Setting Utility");

                return DefaultPath;
            }
        }
    }
}
