/*
 * Exposes settings storage and install lookup as integer result codes. Writes go through Update,
 * which has Access load the whole settings file, apply one change and save it again. Reads go
 * through Read, which loads the file and turns a missing result into NotFound. Access checks the
 * arguments and builds the file path from PreferenceSU, whose static company and series pick the
 * folder. Install data comes from the local-machine registry through ReadRegistry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SettingUtilImpl.Model;

namespace SettingUtilImpl
{
    public class SUSettingsManager
    {
        public const int Success = 0;
        public const int InvalidArgument = 1;
        public const int NotFound = 2;
        public const int AccessFailed = 3;

        /// <summary>
        /// One shared instance. It keeps no fields, so all state lives in the files, the registry
        /// and PreferenceSU.
        /// </summary>
        private static readonly SUSettingsManager Instance = new SUSettingsManager();

        public static SUSettingsManager GetInstance()
        {
            return Instance;
        }

        public int GetSettingsDirectory(out string settingsDir, int iUser, string appName, string appVersion)
        {
            settingsDir = PreferenceSU.GetSettingsDirectory(iUser, appName, appVersion);
            return settingsDir == null ? InvalidArgument : Success;
        }

        public int WriteSettings(string key, string value, int iUser, string appName, string appVersion)
        {
            // Only the key is checked. A null value is saved as an empty element and reads back as
            // an empty string.
            return Update(IsSet(key), iUser, appName, appVersion, d => d.Settings[key] = value);
        }

        public int WriteSettingsAtOnce(Dictionary<string, string> map, int iUser, string appName, string appVersion)
        {
            // A null map or any empty key rejects the whole batch before the file is read.
            // Otherwise the pairs are merged in, so keys not in the map keep their values.
            return Update(map != null && map.Keys.All(IsSet), iUser, appName, appVersion, d =>
            {
                foreach (var pair in map)
                {
                    d.Settings[pair.Key] = pair.Value;
                }
            });
        }

        public int ReadSettings(string key, out string value, int iUser, string appName, string appVersion)
        {
            return Read(out value, IsSet(key), iUser, appName, appVersion, d => d.Settings.TryGetValue(key, out var v) ? v : null);
        }

        public int WriteCadSettings(string cadId, string cadVersion, string key, string value, int iUser, string appName, string appVersion)
        {
            // Records match on cadId, cadVersion and key, and cadVersion may be empty. Writing (a,
            // v, k, 1), (b, v, k, 2), then (a, v, k, 3) leaves two records, with the first now
            // holding 3.
            return Update(IsSet(cadId) && IsSet(key), iUser, appName, appVersion, d => Replace(d.CadSettings,
                Tuple.Create(cadId, cadVersion, key, value), t => t.Item1 == cadId && t.Item2 == cadVersion && t.Item3 == key));
        }

        public int WriteAllCadSettingsAtOnce(List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion)
        {
            // Replaces the whole list. Only the id and key of each record are checked.
            return Update(records != null && records.All(t => IsSet(t.Item1) && IsSet(t.Item3)), iUser, appName, appVersion, d =>
            {
                d.CadSettings.Clear();
                d.CadSettings.AddRange(records);
            });
        }

        public int ReadAllCadSettings(out List<Tuple<string, string, string, string>> records, int iUser, string appName, string appVersion)
        {
            // The list is never null, so this gives Success with an empty list when nothing is
            // stored or the file is absent.
            return Read(out records, true, iUser, appName, appVersion, d => d.CadSettings);
        }

        public int ReadCadId(out List<string> cadIdList, int iUser, string appName, string appVersion)
        {
            // Each id appears once, in the order its first record has in the file.
            return Read(out cadIdList, true, iUser, appName, appVersion, d => d.CadSettings.Select(t => t.Item1).Distinct().ToList());
        }

        public int WriteTranslationSettings(string cadId, string key, string value, int iUser, string appName, string appVersion)
        {
            return Update(IsSet(cadId) && IsSet(key), iUser, appName, appVersion, d => Replace(d.TranslationSettings,
                Tuple.Create(cadId, key, value), t => t.Item1 == cadId && t.Item2 == key));
        }

        public int ReadTranslationSettings(string cadId, string key, out string value, int iUser, string appName, string appVersion)
        {
            // With no record for the pair, ?. gives null, which Read turns into NotFound.
            return Read(out value, IsSet(cadId) && IsSet(key), iUser, appName, appVersion,
                d => d.TranslationSettings.FirstOrDefault(t => t.Item1 == cadId && t.Item2 == key)?.Item3);
        }

        public int WriteScenarioDirectory(List<PreferenceSUData.ScenarioInfo> records, int iUser, string appName, string appVersion)
        {
            return Update(records != null, iUser, appName, appVersion, d =>
            {
                d.ScenarioDirectories.Clear();
                d.ScenarioDirectories.AddRange(records);
            });
        }

        public int ReadScenarioDirectory(out List<PreferenceSUData.ScenarioInfo> records, int iUser, string appName, string appVersion)
        {
            return Read(out records, true, iUser, appName, appVersion, d => d.ScenarioDirectories);
        }

        public int ClearSettings(int iUser, string appName, string appVersion)
        {
            // A missing file still gives Success. Only the file is deleted; the folder stays.
            return Access(true, iUser, appName, appVersion, file =>
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            });
        }

        public int GetInstallDirectory(out string installDir, string appName, string appVersion)
        {
            // Opens SOFTWARE\Company\Series\appName\appVersion. A missing key, or a Location that
            // is not a string, gives NotFound.
            return ReadRegistry(out installDir, key => key.GetValue("Location") as string, appName, appVersion);
        }

        public int GetInstallVersions(out List<string> versionList, string appName)
        {
            return ReadRegistry(out versionList, key => key.GetSubKeyNames().ToList(), appName);
        }

        private static bool IsSet(string value)
        {
            return !String.IsNullOrEmpty(value);
        }

        private static void Replace<T>(List<T> list, T item, Predicate<T> same)
        {
            // Only the first match is replaced. When there is no match, the item is appended at
            // the end.
            var index = list.FindIndex(same);
            if (index < 0)
            {
                list.Add(item);
            }
            else
            {
                list[index] = item;
            }
        }

        // Checks the arguments, then hands the path of the settings file to access; no exception escapes.
        private int Access(bool valid, int iUser, string appName, string appVersion, Action<string> access)
        {
            // The path is built before valid is checked, but either failure returns
            // InvalidArgument without touching the disk.
            var directory = PreferenceSU.GetSettingsDirectory(iUser, appName, appVersion);
            if (!valid || directory == null)
            {
                return InvalidArgument;
            }
            // Any exception from the step, such as unreadable XML or a failed write, becomes
            // AccessFailed.
            try
            {
                access(Path.Combine(directory, PreferenceSU.FileName));
                return Success;
            }
            catch
            {
                return AccessFailed;
            }
        }

        private int Update(bool valid, int iUser, string appName, string appVersion, Action<PreferenceSUData> change)
        {
            return Access(valid, iUser, appName, appVersion, file =>
            {
                // The file is read fresh on every call, so the change applies to what is on disk
                // now and the rest is written back unchanged.
                var data = PreferenceSUData.Load(file);
                change(data);
                data.Save(file);
            });
        }

        private int Read<T>(out T value, bool valid, int iUser, string appName, string appVersion, Func<PreferenceSUData, T> read) where T : class
        {
            T found = null;
            var result = Access(valid, iUser, appName, appVersion, file => found = read(PreferenceSUData.Load(file)));
            // found is set inside the step, so value keeps it only when the step ran without
            // error.
            value = result == Success ? found : null;
            // Success with nothing found becomes NotFound. For example, reading a key when the
            // file is absent: Load gives empty data, the lookup gives null, and the result is
            // NotFound with value null.
            return result == Success && found == null ? NotFound : result;
        }

        private int ReadRegistry<T>(out T value, Func<RegistryKey, T> read, params string[] names) where T : class
        {
            value = null;
            if (!names.All(IsSet))
            {
                return InvalidArgument;
            }
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(PreferenceSU.GetRegistryPath(names)))
                {
                    value = key == null ? null : read(key);
                }
            }
            catch
            {
                value = null;
                return AccessFailed;
            }
            // A missing key leaves value null here, so it reports NotFound rather than
            // AccessFailed.
            return value == null ? NotFound : Success;
        }
    }
}
