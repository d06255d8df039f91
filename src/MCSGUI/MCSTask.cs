/*
 * Runs scheduled tasks stored as INI files under the Task folder. StartTask starts a background
 * thread that wakes once a minute, reloads every task file through InitTask, and passes the
 * running minute count to RunTask. RunTask fires each task whose period divides that count. A
 * fixed-event task either backs up the world folders itself or raises ptask with 0, 1 or 2 for the
 * owner to act on. A command task writes its text to the server's console input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace MCSGUI
{
    /// <summary>
    /// 计划任务
    /// </summary>
    public class MCSTask
    {
        public delegate void TaskEventHandler(int s);
        /// <summary>
        /// 固定事件：0关闭服务器 1开启服务器 2重启服务器
        /// </summary>
        public event TaskEventHandler ptask;

        private MCServer server;
        private string startupPath;
        /// <summary>
        /// Each entry is {period in minutes, type, content} read from one file; InitTask replaces
        /// the list instead of changing it, so a RunTask loop already in progress keeps its own
        /// snapshot.
        /// </summary>
        private List<string[]> tasks = new List<string[]>();

        public MCSTask(MCServer server, string startupPath)
        {
            this.server = server;
            this.startupPath = startupPath;
        }

        /// <summary>
        /// 读取Task目录下的全部任务 {time,type,content}
        /// </summary>
        public void InitTask()
        {
            List<string[]> list = new List<string[]>();
            if (Directory.Exists(startupPath + "\\Task\\"))
            {
                foreach (string path in Directory.GetFiles(startupPath + "\\Task\\", "*.ini"))
                {
                    // Missing keys fall back to period 0 and type -1, both of which RunTask skips.
                    list.Add(new string[] {
                        WinAPI.GetPrivateProfileString(path, "MCSGUI TASK", "time", "0"),
                        WinAPI.GetPrivateProfileString(path, "MCSGUI TASK", "type", "-1"),
                        WinAPI.GetPrivateProfileString(path, "MCSGUI TASK", "content", "") });
                }
            }
            tasks = list;
        }

        public void StartTask()
        {
            new Thread(new ThreadStart(th_task)) { IsBackground = true }.Start();
        }

        private void th_task()
        {
            // minutes counts from 1, so a task with period 5 fires after 5, 10, 15 minutes of
            // uptime; reloading before each run lets added or deleted task files take effect
            // within a minute.
            for (int minutes = 1; ; minutes++)
            {
                Thread.Sleep(60000);
                InitTask();
                RunTask(minutes);
            }
        }

        /// <summary>
        /// 执行周期能整除已运行分钟数的任务
        /// </summary>
        public void RunTask(int minutes)
        {
            foreach (string[] task in tasks)
            {
                int time;
                // Non-numeric or non-positive periods are skipped, which also avoids a modulo by
                // zero.
                if (!int.TryParse(task[0], out time) || time <= 0 || minutes % time != 0)
                {
                    continue;
                }
                if (task[1] == "0")
                {
                    if (task[2] == "3")
                    {
                        BackupWorld();
                    }
                    else if (task[2] == "0" || task[2] == "1" || task[2] == "2")
                    {
                        ptask?.Invoke(int.Parse(task[2]));
                    }
                }
                else if (task[1] == "1" && server.IsProcessRun())
                {
                    // Command tasks are sent only while a server process exists; otherwise that
                    // run is skipped.
                    server.SendMessage(task[2]);
                }
            }
        }

        /// <summary>
        /// 备份地图到软件目录下以时间命名的文件夹
        /// </summary>
        private void BackupWorld()
        {
            // The folder name carries the current time to the second, so backups taken in
            // different seconds land in separate folders.
            string path = startupPath + "\\地图备份\\" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "\\";
            // Any copy error ends the backup quietly; folders copied before it remain.
            try
            {
                foreach (string world in new string[] { "world", "world_nether", "world_the_end" })
                {
                    if (Directory.Exists(startupPath + "\\server\\" + world))
                    {
                        other.CopyDirectory(startupPath + "\\server\\" + world, path + world);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
