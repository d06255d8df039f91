/*
 * Wraps the server's child process. Run starts the executable with redirected input and output,
 * and every output or error line passes through OnLine. OnLine records the version string and
 * whether startup finished before raising serverMessage. A reader thread waits for the process to
 * end and then either restarts it and raises serverRestart, when Restart set the flag, or raises
 * serverStop with the exit code. Commands reach the server as lines written to its standard input.
 * Events are raised on background threads, so handlers that touch controls must marshal to the UI
 * thread.
 */
using MCSGUI.Event;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace MCSGUI
{
    /// <summary>
    /// 服务端进程管理
    /// </summary>
    public class MCServer
    {
        public event MCSEventHandler serverMessage;
        public event MCSEventHandler serverRestart;
        public event MCSEventHandler serverStop;

        private string serverFolder;
        private Process process;
        private string javaPath;
        private string para;
        /// <summary>
        /// Set once a line containing "Done (" has been seen; cleared by each successful Run.
        /// </summary>
        private bool isDone;
        /// <summary>
        /// Read by the reader thread after the process exits; only Restart sets it to true.
        /// </summary>
        private bool isRestart;
        private string serverVer = "";

        private const string VERSTR = "Starting minecraft server version ";

        public MCServer(string serverFolder)
        {
            this.serverFolder = serverFolder;
        }

        /// <summary>
        /// 启动服务端进程
        /// </summary>
        public bool Run(string javaPath, string para)
        {
            string folder = serverFolder;
            // On systems using '/' as separator, backslashes in the arguments and folder are
            // converted; the converted arguments are the ones saved for a restart.
            if (Path.DirectorySeparatorChar == '/')
            {
                para = para.Replace('\\', '/');
                folder = folder.Replace('\\', '/');
            }
            Process p = new Process();
            p.StartInfo.FileName = javaPath;
            p.StartInfo.Arguments = para;
            p.StartInfo.WorkingDirectory = folder;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) OnLine(e.Data); };
            try
            {
                p.Start();
            }
            catch
            {
                p.Dispose();
                return false;
            }
            // State is updated only after a successful start, so a failed start leaves the
            // previous process and arguments in place.
            this.javaPath = javaPath;
            this.para = para;
            isDone = false;
            serverVer = "";
            process = p;
            p.BeginErrorReadLine();
            // Standard output is read on its own thread, which also handles this process's exit
            // once the output ends.
            new Thread(() => th_read(p)) { IsBackground = true }.Start();
            return true;
        }

        private void th_read(Process p)
        {
            string s;
            while ((s = p.StandardOutput.ReadLine()) != null)
            {
                OnLine(s);
            }
            // Waiting after the end of output makes ExitCode available below.
            p.WaitForExit();
            if (isRestart)
            {
                isRestart = false;
                // If the restart cannot start, control falls through and a normal stop event is
                // raised instead.
                if (Run(javaPath, para))
                {
                    p.Dispose();
                    serverRestart?.Invoke(this, new MCSEvent("[提示]服务器正在重启", MCSEvent.EventType.EVENTMSG));
                    return;
                }
            }
            MCSEvent e = new MCSEvent("[提示]服务器已关闭", MCSEvent.EventType.EVENTMSG);
            e.exitCode = p.ExitCode;
            p.Dispose();
            serverStop?.Invoke(this, e);
        }

        private void OnLine(string s)
        {
            int a = s.IndexOf(VERSTR);
            if (a >= 0)
            {
                // E.g. a line with VERSTR followed by " 1.8 " stores "1.8".
                serverVer = s.Substring(a + VERSTR.Length).Trim();
            }
            if (s.Contains("Done ("))
            {
                isDone = true;
            }
            serverMessage?.Invoke(this, new MCSEvent(s, MCSEvent.EventType.SERVERMSG));
        }

        /// <summary>
        /// 服务端进程是否存在
        /// </summary>
        public bool IsProcessRun()
        {
            try
            {
                // Any exception from HasExited counts as not running.
                return process != null && !process.HasExited;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 服务端是否已启动完毕
        /// </summary>
        public bool IsRun()
        {
            return isDone && IsProcessRun();
        }

        public string GetServerVer()
        {
            return serverVer;
        }

        /// <summary>
        /// 向服务端发送指令
        /// </summary>
        public void SendMessage(string msg)
        {
            try
            {
                if (IsProcessRun())
                {
                    // Each command is one line; flushing sends it at once instead of leaving it
                    // buffered.
                    process.StandardInput.WriteLine(msg);
                    process.StandardInput.Flush();
                }
            }
            catch
            {
            }
        }

        public void Stop()
        {
            // Asks the server to shut itself down; the stop event follows when the process exits.
            SendMessage("stop");
        }

        /// <summary>
        /// 强制关闭服务端
        /// </summary>
        public void Close()
        {
            try
            {
                if (IsProcessRun())
                {
                    process.Kill();
                }
            }
            catch
            {
            }
        }

        public void Restart()
        {
            // The flag is set only for a live process, so restarting a stopped server does
            // nothing.
            isRestart = IsProcessRun();
            Stop();
        }
    }
}
