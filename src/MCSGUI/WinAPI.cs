/*
 * Provides INI reading and writing in managed code, plus a physical memory usage figure. Each INI
 * call takes one shared lock, reads the whole file with the system default encoding, and uses
 * FindKey to locate the section and key. A write then rewrites the whole file, and a missing file
 * reads as empty. ReadMemory asks the Windows API on NT systems and the Mono memory counters
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace MCSGUI
{
    /// <summary>
    /// INI读写与内存信息(托管实现，Mono下同样可用)
    /// </summary>
    public static class WinAPI
    {
        /// <summary>
        /// Serializes INI access within this process so no thread here reads a file while another
        /// is rewriting it; it does not coordinate with other processes.
        /// </summary>
        private static readonly object iniLock = new object();

        /// <summary>
        /// 查找节和键所在行，找不到时返回-1；sectionEnd为节的最后一行(节不存在时为-1)
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            bool inSection = false;
            sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string s = lines[i].Trim();
                if (s.StartsWith("[") && s.EndsWith("]"))
                {
                    // Section names match case-insensitively after trimming; reaching any other
                    // header ends the current section.
                    inSection = string.Equals(s.Substring(1, s.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        sectionEnd = i;
                    }
                    continue;
                }
                if (inSection)
                {
                    // sectionEnd follows the last non-empty line of the matching section, so new
                    // keys go before any blank lines that separate sections.
                    if (s != "")
                    {
                        sectionEnd = i;
                    }
                    int a = s.IndexOf('=');
                    // Keys match case-insensitively; the first matching line is returned.
                    if (a > 0 && string.Equals(s.Substring(0, a).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        private static List<string> ReadLines(string path)
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.Default)) : new List<string>();
        }

        public static string GetPrivateProfileString(string path, string section, string key, string def)
        {
            lock (iniLock)
            {
                try
                {
                    List<string> lines = ReadLines(path);
                    int end;
                    int i = FindKey(lines, section, key, out end);
                    if (i >= 0)
                    {
                        string s = lines[i];
                        // The value is everything after the first '=', trimmed, so "a = x=y "
                        // gives "x=y".
                        return s.Substring(s.IndexOf('=') + 1).Trim();
                    }
                }
                catch
                {
                }
                // Read errors and missing keys both return def.
                return def;
            }
        }

        public static bool WritePrivateProfileString(string path, string section, string key, string value)
        {
            lock (iniLock)
            {
                try
                {
                    List<string> lines = ReadLines(path);
                    int end;
                    int i = FindKey(lines, section, key, out end);
                    if (i >= 0)
                    {
                        lines[i] = key + "=" + value;
                    }
                    else if (end >= 0)
                    {
                        // E.g. for the lines "[DNS]", "Use=true", "", "[config]", adding type puts
                        // "type=..." at index 2, right after Use=true.
                        lines.Insert(end + 1, key + "=" + value);
                    }
                    else
                    {
                        // A missing section is appended, with its key, at the end of the file.
                        lines.Add("[" + section + "]");
                        lines.Add(key + "=" + value);
                    }
                    File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private class MEMORYSTATUSEX
        {
            /// <summary>
            /// GlobalMemoryStatusEx requires dwLength to hold the structure size before the call;
            /// declaring a class lets it be passed by reference and filled in.
            /// </summary>
            public uint dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll")]
        private static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);

        /// <summary>
        /// 读取物理内存使用率，如 42%
        /// </summary>
        public static string ReadMemory()
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    MEMORYSTATUSEX mem = new MEMORYSTATUSEX();
                    GlobalMemoryStatusEx(mem);
                    // dwMemoryLoad is already a 0–100 percentage.
                    return mem.dwMemoryLoad + "%";
                }
                using (PerformanceCounter totalCounter = new PerformanceCounter("Mono Memory", "Total Physical Memory"),
                    availableCounter = new PerformanceCounter("Mono Memory", "Available Physical Memory"))
                {
                    float total = totalCounter.NextValue();
                    float available = availableCounter.NextValue();
                    // E.g. total 8000 and available 4640 give 3360 * 100 / 8000 = 42%.
                    return (int)Math.Round((total - available) * 100 / total) + "%";
                }
            }
            catch
            {
                // Any failure, such as missing counters, yields the fallback text.
                return "未知";
            }
        }
    }
}
