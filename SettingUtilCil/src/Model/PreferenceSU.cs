/*
 * Builds where settings and install data live from a company and series pair kept in static
 * properties. The pair starts at the defaults and can be replaced through SetCompanyAndSeries.
 * Both path builders read the current pair on each call, so a change reaches every later call in
 * the process.
 */
using System;
using System.IO;
using System.Linq;

namespace SettingUtilImpl.Model
{
    public static class PreferenceSU
    {
        public static readonly string DefaultCompany = "Elysium";
        public static readonly string DefaultSeries = "3DxSUITE";
        public static readonly string FileName = "PreferenceSU.xml";

        public static string Company { get; private set; } = DefaultCompany;
        public static string Series { get; private set; } = DefaultSeries;

        public static void SetCompanyAndSeries(string company, string series)
        {
            // A null or empty argument restores the default instead of being stored, so Company
            // and Series never hold an empty path segment.
            Company = String.IsNullOrEmpty(company) ? DefaultCompany : company;
            Series = String.IsNullOrEmpty(series) ? DefaultSeries : series;
        }

        // iUser: 0 = all users, 1 = the current user; null where the scope, application or version is not valid.
        public static string GetSettingsDirectory(int iUser, string appName, string appVersion)
        {
            if ((iUser != 0 && iUser != 1) || String.IsNullOrEmpty(appName) || String.IsNullOrEmpty(appVersion))
            {
                return null;
            }
            var folder = iUser == 0 ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData;
            // For scope 1, app "App" and version "1.0" this gives
            // ApplicationData\Company\Series\App\1.0. The folder is not created here.
            return Path.Combine(Environment.GetFolderPath(folder), Company, Series, appName, appVersion);
        }

        // The key under HKEY_LOCAL_MACHINE that the installer writes for the given names.
        public static string GetRegistryPath(params string[] names)
        {
            return String.Join(@"\", new[] { "SOFTWARE", Company, Series }.Concat(names));
        }
    }
}
