// Stand-in for SharpConfig: loads, edits and saves the config.cfg text format ([Section], key = value), written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SharpConfig
{
    public class Configuration
    {
        readonly List<Section> sections = new List<Section>();

        /// <summary>The section of that name; asking for one that is missing adds it, empty.</summary>
        public Section this[string name]
        {
            get
            {
                var s = sections.FirstOrDefault(x => x.Name == name);
                if (s == null) { s = new Section(name); sections.Add(s); }
                return s;
            }
        }

        public static Configuration LoadFromFile(string filename) { return LoadFromString(File.ReadAllText(filename)); }

        public static Configuration LoadFromString(string text)
        {
            var cfg = new Configuration();
            Section current = cfg[""];
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith(";")) continue;
                if (line.StartsWith("["))
                {
                    int end = line.IndexOf(']');
                    // Parse errors here throw FormatException; SharpConfig's own parser throws its
                    // ParserException.
                    if (end < 0) throw new FormatException("Section not closed: " + line);
                    current = cfg[line.Substring(1, end - 1).Trim()];
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq < 0) throw new FormatException("Setting without '=': " + line);
                string value = line.Substring(eq + 1).Trim();
                if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\"")) value = value.Substring(1, value.Length - 2);
                current[line.Substring(0, eq).Trim()].StringValue = value;
            }
            return cfg;
        }

        public void SaveToFile(string filename)
        {
            var sb = new StringBuilder();
            foreach (var s in sections.Where(x => x.Settings.Count > 0 || x.Name != ""))
            {
                if (s.Name != "") sb.Append('[').Append(s.Name).Append("]\n");
                foreach (var setting in s.Settings)
                {
                    string v = setting.StringValue;
                    if (v.Contains("#") || v.Contains(";") || v != v.Trim()) v = "\"" + v + "\"";
                    sb.Append(setting.Name).Append(" = ").Append(v).Append('\n');
                }
                sb.Append('\n');
            }
            File.WriteAllText(filename, sb.ToString());
        }
    }

    public class Section
    {
        internal readonly List<Setting> Settings = new List<Setting>();
        public Section(string name) { Name = name; }
        public string Name { get; }

        /// <summary>The setting of that name; asking for one that is missing adds it, empty.</summary>
        public Setting this[string name]
        {
            get
            {
                var s = Settings.FirstOrDefault(x => x.Name == name);
                if (s == null) { s = new Setting(name); Settings.Add(s); }
                return s;
            }
        }
    }

    public class Setting
    {
        public Setting(string name) { Name = name; }
        public string Name { get; }
        public string StringValue { get; set; } = "";
        public bool IsEmpty { get { return string.IsNullOrEmpty(StringValue); } }

        public bool BoolValue
        {
            get
            {
                switch (StringValue.Trim().ToLowerInvariant())
                {
                    case "true": case "yes": case "on": case "1": return true;
                    case "false": case "no": case "off": case "0": case "": return false;
                }
                throw new FormatException("Setting '" + Name + "' is not a bool: " + StringValue);
            }
            set { StringValue = value ? "True" : "False"; }
        }
        public int IntValue
        {
            get { return StringValue.Trim() == "" ? 0 : int.Parse(StringValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture); }
            set { StringValue = value.ToString(CultureInfo.InvariantCulture); }
        }
        public float FloatValue
        {
            get { return StringValue.Trim() == "" ? 0f : float.Parse(StringValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture); }
            set { StringValue = value.ToString(CultureInfo.InvariantCulture); }
        }
    }
}
