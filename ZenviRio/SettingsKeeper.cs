/*
 * Loads key=value lines into a dictionary once at construction and rewrites the whole file on
 * every SetValue. Each instance therefore sees only the file as it was when created, plus its own
 * changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenviRio
{
    /// <summary>
    /// The product's own settings, kept as key=value lines in one file.
    /// </summary>
    public class SettingsKeeper
    {
        private readonly string m_path;
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public SettingsKeeper(string path)
        {
            m_path = path;
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int equals = line.IndexOf('=');
                    // Splits at the first '=', so values may themselves contain '='. Lines without
                    // an '=', or starting with one, are skipped, and a later duplicate key wins.
                    // Unlike LanguageInfo, nothing is trimmed.
                    if (equals > 0)
                    {
                        m_values[line.Substring(0, equals)] = line.Substring(equals + 1);
                    }
                }
            }
        }

        public string GetValue(string key)
        {
            string value;
            return m_values.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Sets the value and saves the file at once.
        /// </summary>
        public void SetValue(string key, string value)
        {
            m_values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_path)));
            File.WriteAllLines(m_path, m_values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
