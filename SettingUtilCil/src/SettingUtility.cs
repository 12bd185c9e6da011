/*
 * Two facade classes expose versioned settings interfaces by forwarding each call to the shared
 * settings-manager singleton and returning its integer status code unchanged. Neither class keeps
 * state of its own: the manager is fetched on every access, and the optional product info given to
 * a constructor goes to a static call on the preference model, so it is not tied to the instance.
 * The V2 class adds listing of installed versions and reading and writing of scenario directories.
 * For those it converts between the public ScenarioInfo type and the internal one, copying only
 * the label and path.
 */
using System.Linq;

namespace Elysium.SettingUtility
{
    public class SettingUtility : V1.ISettingUtility
    {
	    /// <summary>
	    /// Calls GetInstance on every access instead of caching the manager in a field, so each
	    /// call uses whatever instance the manager's own GetInstance returns.
	    /// </summary>
	    private SettingUtilImpl.SUSettingsManager SettingsManager
	    {
            get { return SettingUtilImpl.SUSettingsManager.GetInstance(); }
	    }

        /// <summary>
        /// Makes no call to SetCompanyAndSeries, so company and series stay at whatever the
        /// preference model already holds.
        /// </summary>
        public SettingUtility()
        {
        }

        /// <summary>
        /// With a null productInfo, the null-conditional reads pass null for both company and
        /// series, and the static setter is still called.
        /// </summary>
        public SettingUtility(V1.ProductInfo productInfo)
        {
            SettingUtilImpl.Model.PreferenceSU.SetCompanyAndSeries(productInfo?.Company, productInfo?.Series);
        }

        /// <summary>
        /// Like every method below, this returns the manager's status code, and the out argument
        /// holds whatever value the manager assigned.
        /// </summary>
        public int GetInstallDirectory(out string installDir, string appName, string appVersion)
        {
            return SettingsManager.GetInstallDirectory(out installDir, appName, appVersion);
        }

        public int GetSettingsDirectory(out string settingsDir, int iUser, string appName, string appVersion)
        {
            return SettingsManager.GetSettingsDirectory(out settingsDir, iUser, appName, appVersion);
        }

        public int ReadSettings(string key, out string value, int iUser, string appName, string appVersion)
        {
            return SettingsManager.ReadSettings(key, out value, iUser, appName, appVersion);
        }

        public int WriteSettings(string key, string value, int iUser, string appName, string appVersion)
        {
            return SettingsManager.WriteSettings(key, value, iUser, appName, appVersion);
        }

        public int WriteCadSettings(string cadId, string cadVersion, string key, string value, int iUser,
            string appName, string appVersion)
        {
            return SettingsManager.WriteCadSettings(cadId, cadVersion, key, value, iUser, appName, appVersion);
        }

        /// <summary>
        /// Hands the whole key/value map to the manager in one call rather than calling
        /// WriteSettings once per entry.
        /// </summary>
        public int WriteSettingsAtOnce(System.Collections.Generic.Dictionary<string, string> map, int iUser,
            string appName, string appVersion)
        {
            return SettingsManager.WriteSettingsAtOnce(map, iUser, appName, appVersion);
        }

        /// <summary>
        /// Each tuple carries four strings, and the manager's WriteAllCadSettingsAtOnce decides how
        /// their positions are read.
        /// </summary>
        public int WriteAllCadSettingsAtOnce(System.Collections.Generic.List<System.Tuple<string, string, string, string>> records,
            int iUser, string appName, string appVersion)
        {
            return SettingsManager.WriteAllCadSettingsAtOnce(records, iUser, appName, appVersion);
        }

        /// <summary>
        /// Returns records in the same four-string tuple shape that WriteAllCadSettingsAtOnce
        /// accepts.
        /// </summary>
        public int ReadAllCadSettings(out System.Collections.Generic.List<System.Tuple<string, string, string, string>> records,
            int iUser, string appName, string appVersion)
        {
            return SettingsManager.ReadAllCadSettings(out records, iUser, appName, appVersion);
        }

        public int WriteTranslationSettings(string cadId, string key, string value, int iUser, string appName,
            string appVersion)
        {
            return SettingsManager.WriteTranslationSettings(cadId, key, value, iUser, appName, appVersion);
        }

        public int ReadTranslationSettings(string cadId, string key, out string value, int iUser, string appName, string appVersion)
        {
            return SettingsManager.ReadTranslationSettings(cadId, key, out value, iUser, appName, appVersion);
        }

        public int ReadCadId(out System.Collections.Generic.List<string> cadIdList, int iUser, string appName,
            string appVersion)
        {
            return SettingsManager.ReadCadId(out cadIdList, iUser, appName, appVersion);
        }

	    public int ClearSettings(int iUser, string appName, string appVersion)
	    {
            return SettingsManager.ClearSettings(iUser, appName, appVersion);
	    }
    }

    /// <summary>
    /// Offers the same forwarding members as SettingUtility, plus version listing and
    /// scenario-directory conversion, behind the V2 interface.
    /// </summary>
    public class SettingUtilityV2 : V2.ISettingUtility
    {
	    private SettingUtilImpl.SUSettingsManager SettingsManager
	    {
            get { return SettingUtilImpl.SUSettingsManager.GetInstance(); }
	    }

        public SettingUtilityV2()
        {
        }

        /// <summary>
        /// Takes the V2 ProductInfo type but feeds the same static setter as the V1 constructor, so
        /// either class changes the same shared company and series.
        /// </summary>
        public SettingUtilityV2(V2.ProductInfo productInfo)
        {
            SettingUtilImpl.Model.PreferenceSU.SetCompanyAndSeries(productInfo?.Company, productInfo?.Series);
        }

        public int GetInstallDirectory(out string installDir, string appName, string appVersion)
        {
            return SettingsManager.GetInstallDirectory(out installDir, appName, appVersion);
        }

        public int GetSettingsDirectory(out string settingsDir, int iUser, string appName, string appVersion)
        {
            return SettingsManager.GetSettingsDirectory(out settingsDir, iUser, appName, appVersion);
        }

        public int ReadSettings(string key, out string value, int iUser, string appName, string appVersion)
        {
            return SettingsManager.ReadSettings(key, out value, iUser, appName, appVersion);
        }

        public int WriteSettings(string key, string value, int iUser, string appName, string appVersion)
        {
            return SettingsManager.WriteSettings(key, value, iUser, appName, appVersion);
        }

        public int WriteCadSettings(string cadId, string cadVersion, string key, string value, int iUser,
            string appName, string appVersion)
        {
            return SettingsManager.WriteCadSettings(cadId, cadVersion, key, value, iUser, appName, appVersion);
        }

        public int WriteSettingsAtOnce(System.Collections.Generic.Dictionary<string, string> map, int iUser,
            string appName, string appVersion)
        {
            return SettingsManager.WriteSettingsAtOnce(map, iUser, appName, appVersion);
        }

        public int WriteAllCadSettingsAtOnce(System.Collections.Generic.List<System.Tuple<string, string, string, string>> records,
            int iUser, string appName, string appVersion)
        {
            return SettingsManager.WriteAllCadSettingsAtOnce(records, iUser, appName, appVersion);
        }

        public int ReadAllCadSettings(out System.Collections.Generic.List<System.Tuple<string, string, string, string>> records,
            int iUser, string appName, string appVersion)
        {
            return SettingsManager.ReadAllCadSettings(out records, iUser, appName, appVersion);
        }

        public int WriteTranslationSettings(string cadId, string key, string value, int iUser, string appName,
            string appVersion)
        {
            return SettingsManager.WriteTranslationSettings(cadId, key, value, iUser, appName, appVersion);
        }

        public int ReadTranslationSettings(string cadId, string key, out string value, int iUser, string appName,
            string appVersion)
        {
            return SettingsManager.ReadTranslationSettings(cadId, key, out value, iUser, appName, appVersion);
        }

        public int ReadCadId(out System.Collections.Generic.List<string> cadIdList, int iUser, string appName,
            string appVersion)
        {
            return SettingsManager.ReadCadId(out cadIdList, iUser, appName, appVersion);
        }

        public int ClearSettings(int iUser, string appName, string appVersion)
        {
            return SettingsManager.ClearSettings(iUser, appName, appVersion);
        }

        /// <summary>
        /// Takes no user index, unlike most members, because the lookup is keyed only by
        /// application name.
        /// </summary>
        public int GetInstallVersions(out System.Collections.Generic.List<string> versionList, string appName)
        {
            return SettingsManager.GetInstallVersions(out versionList, appName);
        }

        public int ReadScenarioDirectory(out System.Collections.Generic.List<V2.ScenarioInfo> scenarioDirs, int iUser, string appName, string appVersion)
        {
            // Assigned first because C# requires the out parameter to be set before the early
            // return, so on failure callers receive null rather than an empty list.
            scenarioDirs = null;
            
            var result = SettingsManager.ReadScenarioDirectory(out System.Collections.Generic.List<SettingUtilImpl.Model.PreferenceSUData.ScenarioInfo> records, iUser, appName, appVersion);
            // Any status other than Success is passed through as is, and scenarioDirs stays null.
            if (result != SettingUtilImpl.SUSettingsManager.Success) return result;

            scenarioDirs = new System.Collections.Generic.List<V2.ScenarioInfo>();
            // Copies only Label and Path into new public objects, so later changes to the returned
            // list do not touch the internal records.
            scenarioDirs.AddRange(records.Select(v => new V2.ScenarioInfo() {Label = v.Label, Path = v.Path}));
            return SettingUtilImpl.SUSettingsManager.Success;
        }

        public int WriteScenarioDirectory(System.Collections.Generic.List<V2.ScenarioInfo> scenarioDirs, int iUser, string appName,
            string appVersion)
        {
            // The internal list is built in full before the manager is called, so the manager
            // never sees a partly converted list.
            var records = new System.Collections.Generic.List<SettingUtilImpl.Model.PreferenceSUData.ScenarioInfo>();

            // The internal constructor takes path first and label second, the reverse of the
            // property order used in ReadScenarioDirectory. A null scenarioDirs makes Select throw
            // ArgumentNullException before the manager is reached.
            records.AddRange(scenarioDirs.Select(v =>
                new SettingUtilImpl.Model.PreferenceSUData.ScenarioInfo(v.Path, v.Label)));
            
            // The manager's status is returned unchanged; no read-back or conversion happens after
            // the write.
            return SettingsManager.WriteScenarioDirectory(records, iUser, appName, appVersion);
        }
    }
}
