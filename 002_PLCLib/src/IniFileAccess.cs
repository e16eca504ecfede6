using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PLCLib
{
    /// <summary>
    /// Reads and writes an INI file of plain [Section] and Key=Value lines in UTF-8. The file is
    /// loaded by the constructor, and nothing reaches disk until WriteFile.
    /// </summary>
    public class IniFileAccess
    {
        private readonly string _Path;
        /// <summary>
        /// Lists rather than dictionaries keep sections and keys in file order, so WriteFile writes
        /// them back in that order. Names are matched without regard to case.
        /// </summary>
        private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> _Sections = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public IniFileAccess(string path)
        {
            _Path = path;
            ReadFile();
        }

        public void ReadFile()
        {
            // A missing file leaves the content empty, and a later WriteFile creates the file.
            _Sections.Clear();
            if (!File.Exists(_Path)) return;
            List<KeyValuePair<string, string>> keys = null;
            foreach (string raw in File.ReadAllLines(_Path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // A repeated section name, in any case, adds its keys to the earlier section.
                    keys = GetSection(line.Substring(1, line.Length - 2).Trim(), true);
                }
                else if (keys != null && line.Contains("=") && !line.StartsWith(";"))
                {
                    // Lines before the first section, lines without "=" and ";" comments are
                    // dropped, so WriteFile does not keep them. The split is at the first "=", so
                    // a value may contain "=".
                    int p = line.IndexOf('=');
                    keys.Add(new KeyValuePair<string, string>(line.Substring(0, p).Trim(), line.Substring(p + 1).Trim()));
                }
            }
        }

        public void WriteFile()
        {
            var sb = new StringBuilder();
            foreach (var sec in _Sections)
            {
                sb.Append("[" + sec.Key + "]\r\n");
                foreach (var kv in sec.Value)
                {
                    sb.Append(kv.Key + "=" + kv.Value + "\r\n");
                }
                sb.Append("\r\n");
            }
            // UTF8Encoding(false) writes no byte order mark.
            File.WriteAllText(_Path, sb.ToString(), new UTF8Encoding(false));
        }

        public string GetValueString(string sec, string key, string def)
        {
            var keys = GetSection(sec, false);
            if (keys == null) return def;
            foreach (var kv in keys)
            {
                if (string.Compare(kv.Key, key, true) == 0) return kv.Value;
            }
            return def;
        }

        public int GetValueInt(string sec, string key, int def)
        {
            // A missing key gives null, which fails TryParse, so def is returned, as it is for
            // text that is not a number.
            return int.TryParse(GetValueString(sec, key, null), out int v) ? v : def;
        }

        public uint GetValueInt(string sec, string key, uint def)
        {
            return uint.TryParse(GetValueString(sec, key, null), out uint v) ? v : def;
        }

        public void SetValue(string sec, string key, int value)
        {
            SetValue(sec, key, value.ToString());
        }

        public void SetValue(string sec, string key, string value)
        {
            var keys = GetSection(sec, true);
            for (var i = 0; i < keys.Count; i++)
            {
                if (string.Compare(keys[i].Key, key, true) == 0)
                {
                    // The key keeps the case it had in the file.
                    keys[i] = new KeyValuePair<string, string>(keys[i].Key, value);
                    return;
                }
            }
            keys.Add(new KeyValuePair<string, string>(key, value));
        }

        private List<KeyValuePair<string, string>> GetSection(string sec, bool create)
        {
            foreach (var s in _Sections)
            {
                if (string.Compare(s.Key, sec, true) == 0) return s.Value;
            }
            if (!create) return null;
            var keys = new List<KeyValuePair<string, string>>();
            _Sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(sec, keys));
            return keys;
        }
    }
}
