/*
 * Parses INI-style text from a TextReader into nested dictionaries keyed by section and then key,
 * read back with getProperty. Every line is trimmed and has a leading BOM stripped before it is
 * tested as a comment, a section header or a key=value pair. Any other line is dropped.
 */
using System.Collections.Generic;
using System.IO;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// INI 配置（config.txt）：[section] 下 key=value，';' 或 '#' 开头为注释
    /// </summary>
    public class Conf
    {
        private readonly Dictionary<string, Dictionary<string, string>> mSections = new Dictionary<string, Dictionary<string, string>>();

        public Conf(TextReader reader)
        {
            // Keys that appear before the first header land in the section named by the empty
            // string.
            Dictionary<string, string> section = GetSection("");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim().TrimStart('\uFEFF');
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                // "[ net ]" opens section "net"; a header seen twice reopens the same dictionary,
                // so its keys merge and a later duplicate key overwrites the earlier one.
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    section = GetSection(line.Substring(1, line.Length - 2).Trim());
                    continue;
                }
                int eq = line.IndexOf('=');
                // eq > 0 skips lines with no '=' and lines with an empty key such as "=x"; only
                // the first '=' splits, so "url=a=b" gives key "url" and value "a=b".
                if (eq > 0)
                {
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }

        /// <summary>
        /// Creates and registers a section on first use, so the constructor can always write into
        /// the returned dictionary.
        /// </summary>
        private Dictionary<string, string> GetSection(string name)
        {
            Dictionary<string, string> section;
            if (!mSections.TryGetValue(name, out section))
            {
                section = new Dictionary<string, string>();
                mSections[name] = section;
            }
            return section;
        }

        /// <summary> 没有时返回 null </summary>
        public string getProperty(string section, string key)
        {
            Dictionary<string, string> values;
            string value;
            // Section and key must match exactly; a missing section or key yields null rather than
            // an exception.
            if (mSections.TryGetValue(section, out values) && values.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
