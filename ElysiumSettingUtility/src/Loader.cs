/*
 * Builds full paths to the utility assembly and executable from PathResolver.Directory, recomputed
 * on each access.
 */
using System.IO;

namespace Elysium.SettingUtility {
    public static class Loader {
        /// <summary>
        /// LoadImpl reads this field on every Load.
        /// </summary>
        public static string DllFileName = "SettingUtilCil.dll";
        public static string DllPath { get => Path.Combine(PathResolver.Directory, DllFileName); }
    }

    public static class Launcher {
        private static string ExeFileName = "SettingUtil.exe";

        public static string ExePath { get => Path.Combine(PathResolver.Directory, ExeFileName); }
    }
}
