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
                return key?.GetValue(valueName) as string;
            }
        };

        public static string Directory {
            get {
                var value1 = GetEnvironmentVariable(EnvironmentVariableName);
                if (!String.IsNullOrEmpty(value1)) return value1;

                var value2 = GetRegistryValue(RegistryPath, RegistryValueName);
                if (!String.IsNullOrEmpty(value2)) return Path.Combine(value2, "Setting Utility");

                return DefaultPath;
            }
        }
    }
}
