/*
 * Edits a key=value text file in memory: Init loads all lines, GetString and SetString work on the
 * first non-comment line whose trimmed key matches, and UnInit writes the lines back. Line order,
 * comments and unknown lines are kept as they are.
 */
using System.Collections.Generic;
using System.IO;

namespace MCSGUI
{
    /// <summary>
    /// 读写 key=value 格式的配置文件(如server.properties)
    /// </summary>
    public class MCconfig
    {
        private string path;
        private List<string> lines = new List<string>();
        /// <summary>
        /// True when the file exists but could not be read, so UnInit will not overwrite it with an
        /// empty list.
        /// </summary>
        private bool loadFailed;

        /// <summary>
        /// 载入配置文件，文件不存在时为空
        /// </summary>
        public void Init(string path)
        {
            this.path = path;
            lines.Clear();
            loadFailed = false;
            try
            {
                lines.AddRange(File.ReadAllLines(path));
            }
            catch
            {
                // A missing file is not an error: it starts empty and saving creates it.
                loadFailed = File.Exists(path);
            }
        }

        private int Find(string key)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string s = lines[i].TrimStart();
                int a = s.IndexOf('=');
                // a > 0 requires at least one character before '='; key matching is case-sensitive
                // and the first match wins.
                if (!s.StartsWith("#") && a > 0 && s.Substring(0, a).Trim() == key)
                {
                    return i;
                }
            }
            return -1;
        }

        public string GetString(string key)
        {
            int i = Find(key);
            if (i < 0)
            {
                // A missing key and an empty value both return "".
                return "";
            }
            string s = lines[i];
            // E.g. "  motd = Hi " returns "Hi".
            return s.Substring(s.IndexOf('=') + 1).Trim();
        }

        public void SetString(string key, string value)
        {
            int i = Find(key);
            if (i < 0)
            {
                lines.Add(key + "=" + value);
            }
            else
            {
                // Rewrites the whole line as key=value, dropping any spacing around '='; new keys
                // go at the end of the file.
                lines[i] = key + "=" + value;
            }
        }

        /// <summary>
        /// 关闭配置文件，save为true时写回文件，写入失败(或文件存在却未能载入)返回false
        /// </summary>
        public bool UnInit(bool save)
        {
            if (!save)
            {
                return true;
            }
            if (loadFailed)
            {
                return false;
            }
            try
            {
                File.WriteAllLines(path, lines);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
