/*
 * Holds the contents of one settings file in memory: a key-value map, four-field CAD records,
 * three-field translation records and scenario path-label pairs. Load fills a fresh instance from
 * the file, or leaves it empty when the file is absent. Save writes every collection back as a
 * whole, so callers load, change and save in that order. Read and Write map each record to an
 * element holding Value children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SettingUtilImpl.Model
{
    // What is stored for one scope, application and version, kept in one XML file.
    public class PreferenceSUData
    {
        public class ScenarioInfo
        {
            public string Path { get; }
            public string Label { get; }

            public ScenarioInfo(string path, string label)
            {
                Path = path;
                Label = label;
            }
        }

        public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();
        public List<Tuple<string, string, string, string>> CadSettings { get; } = new List<Tuple<string, string, string, string>>();
        public List<Tuple<string, string, string>> TranslationSettings { get; } = new List<Tuple<string, string, string>>();
        public List<ScenarioInfo> ScenarioDirectories { get; } = new List<ScenarioInfo>();

        public static PreferenceSUData Load(string filePath)
        {
            var data = new PreferenceSUData();
            if (!File.Exists(filePath))
            {
                return data;
            }
            var root = XDocument.Load(filePath).Root;
            foreach (var v in Read(root, "Setting"))
            {
                // The indexer lets a later Setting with the same key overwrite an earlier one
                // instead of throwing.
                data.Settings[v[0]] = v[1];
            }
            // Fields are taken by position. A record with fewer Value children than fields throws,
            // and extra children are ignored.
            data.CadSettings.AddRange(Read(root, "CadSetting").Select(v => Tuple.Create(v[0], v[1], v[2], v[3])));
            data.TranslationSettings.AddRange(Read(root, "TranslationSetting").Select(v => Tuple.Create(v[0], v[1], v[2])));
            data.ScenarioDirectories.AddRange(Read(root, "ScenarioDirectory").Select(v => new ScenarioInfo(v[0], v[1])));
            return data;
        }

        public void Save(string filePath)
        {
            // XElement.Save does not create folders, so the settings directory is made first. The
            // call does nothing when the directory already exists.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
            new XElement("PreferenceSU",
                Settings.Select(p => Write("Setting", p.Key, p.Value)),
                CadSettings.Select(t => Write("CadSetting", t.Item1, t.Item2, t.Item3, t.Item4)),
                TranslationSettings.Select(t => Write("TranslationSetting", t.Item1, t.Item2, t.Item3)),
                ScenarioDirectories.Select(s => Write("ScenarioDirectory", s.Path, s.Label))).Save(filePath);
        }

        // A record is an element holding its fields, in order, as Value elements.
        private static IEnumerable<string[]> Read(XElement root, string name)
        {
            return root.Elements(name).Select(e => e.Elements("Value").Select(v => (string)v).ToArray());
        }

        private static XElement Write(string name, params string[] values)
        {
            // A null value becomes an empty Value element, which Read gives back as an empty
            // string.
            return new XElement(name, values.Select(v => new XElement("Value", v)));
        }
    }
}
