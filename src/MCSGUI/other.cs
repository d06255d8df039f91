using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MCSGUI
{
    /// <summary>
    /// 杂项功能
    /// </summary>
    public static class other
    {
        /// <summary>
        /// 搜索java所在位置，先JAVA_HOME再PATH，找不到返回""
        /// </summary>
        public static string SeachJava()
        {
            // Within each directory "java.exe" is tried before "java", so the Windows executable
            // wins when both exist.
            string[] names = { "java.exe", "java" };
            string home = Environment.GetEnvironmentVariable("JAVA_HOME");
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            string[] dirs = path.Split(Path.PathSeparator);
            // JAVA_HOME\bin is put ahead of every PATH entry, so a java there wins over any found
            // on PATH.
            if (!string.IsNullOrEmpty(home))
            {
                string[] all = new string[dirs.Length + 1];
                all[0] = Path.Combine(home, "bin");
                dirs.CopyTo(all, 1);
                dirs = all;
            }
            foreach (string dir in dirs)
            {
                foreach (string name in names)
                {
                    try
                    {
                        // PATH entries may be quoted, so the quotes are trimmed first.
                        // Path.Combine throws on illegal path characters; the empty catch then
                        // just skips that entry.
                        string java = Path.Combine(dir.Trim('"'), name);
                        // An empty entry (from "a;;b" or an empty PATH) would give a bare
                        // "java.exe" relative to the working directory, so it is skipped.
                        if (dir != "" && File.Exists(java))
                        {
                            return java;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// 检测端口是否可用，可用返回true，被占用返回false
        /// </summary>
        public static bool PortAvailable(int port)
        {
            try
            {
                // Binding on all addresses and releasing at once. Any failure, a port in use or
                // one outside 0..65535, reports the port as taken.
                TcpListener listener = new TcpListener(IPAddress.Any, port);
                listener.Start();
                listener.Stop();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读取网页内容，失败返回""
        /// </summary>
        public static string ReadHTML(string url, string encoding)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // Timeout is in milliseconds: 10 seconds.
                request.Timeout = 10000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)))
                {
                    return sr.ReadToEnd();
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 读取插件信息 {名称,版本,安装时间,文件名}
        /// </summary>
        public static void GetPluginsInfo(string jarPath, out string[] info)
        {
            // A missing plugin.yml or a file that is not a zip gives "", so name and version come
            // back as "" and the array always has four entries.
            string yml = ReadZipText(jarPath, "plugin.yml");
            info = new string[] { YmlValue(yml, "name"), YmlValue(yml, "version"), GetInstallTime(jarPath), GetPathFileName(jarPath) };
        }

        /// <summary>
        /// 读取MOD信息 {名称,版本,安装时间,文件名}
        /// </summary>
        public static void GetModsInfo(string path, out string[] info)
        {
            string json = ReadZipText(path, "mcmod.info");
            info = new string[] { JsonValue(json, "name"), JsonValue(json, "version"), GetInstallTime(path), GetPathFileName(path) };
        }

        private static string ReadZipText(string zipPath, string entryName)
        {
            try
            {
                using (ZipFile zip = new ZipFile(zipPath))
                {
                    ZipEntry entry = zip.GetEntry(entryName);
                    if (entry == null)
                    {
                        return "";
                    }
                    using (StreamReader sr = new StreamReader(zip.GetInputStream(entry), Encoding.UTF8))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            catch
            {
                return "";
            }
        }

        private static string YmlValue(string yml, string key)
        {
            // Multiline makes ^ and $ match at each line, so only a key at column 0 matches. \s*
            // also eats a trailing \r. Outer quotes are stripped: "version: '3.1'" gives 3.1.
            Match m = Regex.Match(yml, "^" + key + @"\s*:\s*(.*?)\s*$", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value.Trim('\'', '"') : "";
        }

        private static string JsonValue(string json, string key)
        {
            // Takes the first "key":"value" pair at any depth. Escaped characters stay inside the
            // capture and Regex.Unescape turns them back, so \" becomes ". A non-string value
            // gives "".
            Match m = Regex.Match(json, "\"" + key + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"");
            return m.Success ? Regex.Unescape(m.Groups[1].Value) : "";
        }

        private static string GetInstallTime(string path)
        {
            try
            {
                return File.GetCreationTime(path).ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取路径中的文件名
        /// </summary>
        public static string GetPathFileName(string path)
        {
            // With no separator LastIndexOfAny returns -1, so the whole string comes back.
            // "C:\x\a.jar" and "/x/a.jar" both give "a.jar".
            return path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }

        /// <summary>
        /// 解压zip文件到指定目录
        /// </summary>
        public static bool UnZip(string zipFile, string folder)
        {
            try
            {
                new FastZip().ExtractZip(zipFile, folder, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 复制整个目录
        /// </summary>
        public static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                // Existing files are overwritten. Files in the target that are not in the source
                // are left in place.
                File.Copy(file, Path.Combine(to, GetPathFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyDirectory(dir, Path.Combine(to, GetPathFileName(dir)));
            }
        }

        /// <summary>
        /// 打开网址或文件，失败时把地址复制到剪辑版
        /// </summary>
        public static bool OpenURL(string url)
        {
            try
            {
                // Opens a URL or file with its default handler. On failure the address goes to the
                // clipboard; true keeps it there after the program exits. A clipboard failure is
                // swallowed and false is still returned.
                Process.Start(url);
                return true;
            }
            catch
            {
                try
                {
                    Clipboard.SetDataObject(url, true);
                }
                catch
                {
                }
                return false;
            }
        }
    }
}
