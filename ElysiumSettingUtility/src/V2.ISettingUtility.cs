/*
 * Declares the second setting utility contract returned by V2.Load. It repeats every V1 member
 * with the same signatures and adds installed-version listing plus reading and writing scenario
 * lists. It does not derive from V1.ISettingUtility, so an object typed as one is not typed as the
 * other.
 */
using System;
using System.Collections.Generic;

namespace Elysium.SettingUtility {
    public static partial class V2 {
        public interface ISettingUtility {
            int WriteSettings(string key, string value, int iUser, string appName, string appVersion);
            int WriteSettingsAtOnce(Dictionary<string, string> map, int iUser, string appName, string appVersion);
            int WriteCadSettings(string cadId, string cadVersion, string key, string value, int iUser, string appName, string appVersion);
            int WriteAllCadSettingsAtOnce(List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion);
            int WriteTranslationSettings(string cadId, string key, string value, int iUser, string appName, string appVersion);

            int ReadSettings(string key, out string value, int iUser, string appName, string appVersion);
            int ReadAllCadSettings(out List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion);
            int ReadCadId(out List<string> cadIds, int iUser, string appName, string appVersion);
            int ReadTranslationSettings(string cadId, string key, out string value, int iUser, string appName, string appVersion);

            int GetInstallDirectory(out string installDir, string appName, string appVersion);
            int GetSettingsDirectory(out string settingsDir, int iUser, string appName, string appVersion);
            int ClearSettings(int iUser, string appName, string appVersion);

            /// <summary>
            /// The only member taking neither iUser nor appVersion.
            /// </summary>
            int GetInstallVersions(out List<string> versions, string appName);
            int ReadScenarioDirectory(out List<ScenarioInfo> scenarios, int iUser, string appName, string appVersion);
            /// <summary>
            /// Takes the same ScenarioInfo list shape that ReadScenarioDirectory returns, each item
            /// a Label and Path pair.
            /// </summary>
            int WriteScenarioDirectory(List<ScenarioInfo> scenarios, int iUser, string appName, string appVersion);
        }
    }
}
