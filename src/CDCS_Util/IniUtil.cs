using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CDCS_Util
{
    /// <summary>
    /// ini文件读写，value为null时删除key
    /// </summary>
    public static class IniUtil
    {
        public static void WriteValue(string section, string key, string value, string iniFile)
        {
            List<string> lines = File.Exists(iniFile) ? new List<string>(File.ReadAllLines(iniFile, Encoding.UTF8)) : new List<string>();
            int sectionLine = FindSection(lines, section);
            if (sectionLine < 0)
            {
                if (value == null) return;
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int end = sectionLine + 1;
                while (end < lines.Count && !lines[end].TrimStart().StartsWith("[")) end++;
                int keyLine = FindKey(lines, sectionLine + 1, end, key);
                if (value == null)
                {
                    if (keyLine < 0) return;
                    lines.RemoveAt(keyLine);
                }
                else if (keyLine < 0)
                {
                    lines.Insert(end, key + "=" + value);
                }
                else
                {
                    lines[keyLine] = key + "=" + value;
                }
            }
            string folder = Path.GetDirectoryName(iniFile);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            File.WriteAllLines(iniFile, lines, Encoding.UTF8);
        }

        /// <summary>
        /// key不存在时返回""
        /// </summary>
        public static string ReadValue(string section, string key, string iniFile)
        {
            if (!File.Exists(iniFile)) return "";
            List<string> lines = new List<string>(File.ReadAllLines(iniFile, Encoding.UTF8));
            int sectionLine = FindSection(lines, section);
            if (sectionLine < 0) return "";
            int end = sectionLine + 1;
            while (end < lines.Count && !lines[end].TrimStart().StartsWith("[")) end++;
            int keyLine = FindKey(lines, sectionLine + 1, end, key);
            if (keyLine < 0) return "";
            string line = lines[keyLine];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        private static int FindKey(List<string> lines, int start, int end, string key)
        {
            for (int i = start; i < end; i++)
            {
                int pos = lines[i].IndexOf('=');
                if (pos > 0 && lines[i].Substring(0, pos).Trim().Equals(key, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }
    }
}
