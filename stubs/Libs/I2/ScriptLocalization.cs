// Replacement for I2 Localization (an asset-store library): term texts from <ResourcesFolder>/Localization/Terms.txt.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private static readonly object _sync = new object();
        private static Dictionary<string, string> _terms;
        private static string _file;

        /// <summary>The term's text; the term itself when the file does not hold it.</summary>
        public static string Get(string term)
        {
            lock (_sync)
            {
                var file = Path.Combine(EngineHost.ResourcesFolder, "Localization", "Terms.txt");
                // Loaded on first use, and again only if the resources folder changed.
                if (_terms == null || _file != file)
                {
                    _file = file;
                    _terms = Load(file);
                }
                string text;
                return term != null && _terms.TryGetValue(term, out text) ? text : term;
            }
        }

        /// <summary>One TERM=Text per line; lines starting with # are comments.</summary>
        private static Dictionary<string, string> Load(string file)
        {
            var terms = new Dictionary<string, string>();
            if (!File.Exists(file))
            {
                return terms;
            }
            foreach (var line in File.ReadAllLines(file))
            {
                var separator = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || separator <= 0)
                {
                    continue;
                }
                terms[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
            }
            return terms;
        }
    }
}
