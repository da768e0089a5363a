using System;
using System.Collections.Generic;
using System.IO;

namespace CalviRa
{
    /// <summary>
    /// The texts of one language: German for cultures that start with "de", English for the rest.
    /// </summary>
    public class LanguageInfo
    {
        private readonly Dictionary<string, string> m_entries = new Dictionary<string, string>();

        public string LanguageCultureString { get; private set; }

        public LanguageInfo(string cultureString)
        {
            LanguageCultureString = cultureString;
            string language = cultureString.StartsWith("de", StringComparison.OrdinalIgnoreCase) ? "de" : "en";
            using (Stream stream = typeof(LanguageInfo).Assembly.GetManifestResourceStream("CalviRa.Texts." + language + ".txt"))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                    {
                        m_entries[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                    }
                }
            }
        }

        /// <summary>
        /// The text for the key in this language, the key itself when it has none.
        /// </summary>
        public string GetEntry(string key)
        {
            string text;
            return m_entries.TryGetValue(key, out text) ? text : key;
        }
    }
}
