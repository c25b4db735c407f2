/*
 * Holds sensitive words read one per line and tests text by plain substring search. Init replaces
 * any earlier list, skips blank lines, strips a BOM and closes the reader it is given.
 */
using System.Collections.Generic;
using System.IO;

namespace Assets.Scripts.Resource
{
    /// <summary>
    /// 敏感词：Other/Sw.txt，每行一个词
    /// </summary>
    public class SensitiveWordMgr : Singleton<SensitiveWordMgr>
    {
        private readonly List<string> mWords = new List<string>();

        public void Init(StreamReader reader)
        {
            mWords.Clear();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim().TrimStart('\uFEFF');
                if (line.Length > 0)
                {
                    mWords.Add(line);
                }
            }
            reader.Close();
        }

        public bool ContainsSensitiveWord(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach (string word in mWords)
            {
                // Contains is ordinal and case-sensitive, and the first word found ends the scan;
                // null or empty text, or an empty word list, gives false.
                if (text.Contains(word))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
