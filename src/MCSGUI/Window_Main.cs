/*
 * Main window of a desktop manager for a Java game server kept in the server folder under the
 * application's startup path. Load checks required files, creates the MCServer and MCSTask
 * objects, subscribes to their events and starts a status-bar thread that runs for the life of the
 * process. Server output and stop/restart events reach the UI through Control.Invoke, and they
 * switch the run, stop and restart buttons between the running and stopped layouts. Settings live
 * in config.ini, where the ServerType code 0 to 3 decides launch flags, which tabs open and what
 * imports write, and in server.properties, which is edited through a property grid. The plugin and
 * mod lists are rebuilt on short-lived worker threads that post one row at a time, and deleting an
 * entry moves its file into a remove subfolder instead of erasing it.
 */
using MCSGUI.Event;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;


namespace MCSGUI
{
    public partial class Window_Main : Form
    {
        /// <summary>
        /// Created in Window_Main_Load and used by almost every handler and by the status thread;
        /// it is null until Load runs, so any member reached before then would throw
        /// NullReferenceException.
        /// </summary>
        private MCServer Server;
        /// <summary>
        /// Built from Server and the startup path; its ptask event hands a numeric code to
        /// Task_ptask, which maps it onto the start, stop and restart handlers.
        /// </summary>
        private MCSTask Task;
        /// <summary>
        /// Command history for the input box, filled from index 0 upward; the first null or empty
        /// slot marks the end of the stored entries, which is how textBox_sendServer_KeyUp counts
        /// them.
        /// </summary>
        private string[] line = new string[LINEMAX];
        /// <summary>
        /// Cursor into line, recomputed on every Enter press to one past the newest entry and moved
        /// by the Up and Down keys.
        /// </summary>
        private int wz;
        /// <summary>
        /// Control.Invoke needs a delegate type; this one carries a target control in sender and
        /// the value to apply in var.
        /// </summary>
        private delegate void opEventHandler(object sender, object var);
        /// <summary>
        /// Matches the MCServer event signature and is also reused to post plugin and mod rows,
        /// with the row array passed in the sender slot.
        /// </summary>
        private delegate void serverEventHandler(object sender, MCSEvent e);

        /// <summary>
        /// History size. ArrShangYi and the Down-key bound use the literals 9 and s[9], which equal
        /// LINEMAX - 1 only while this stays 10, so changing it means changing those literals too.
        /// </summary>
        private const int LINEMAX = 10;

        public Window_Main()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 向字符串转换为布尔类型
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool StringToBool(string s)
        {
            // Case-insensitive, so "TRUE" and "True" both give true; every other text, including
            // an empty string, gives false, and a null argument throws on ToLower.
            if (s.ToLower() == "true")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 读取服务器设置
        /// </summary>
        private void ReadMCServerConfig()
        {
            // One MCconfig instance is used twice: first to write defaults when the file is
            // missing, then again to read every key back.
            MCconfig mc = new MCconfig();

            // Defaults are written only when server.properties does not exist; an existing file is
            // read as it stands and none of its values are replaced here.
            if (!System.IO.File.Exists(Application.StartupPath + "\\server\\server.properties"))
            {
                if (!System.IO.Directory.Exists(Application.StartupPath + "\\server\\"))
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\server\\");
                }

                //创建配置文件
                mc.Init(Application.StartupPath + "\\server\\server.properties");
                // Default seed; level-seed and enable-command-block are not among these keys but
                // are still read below through the same getters.
                mc.SetString("allow-nether", "true");
                mc.SetString("level-name", "world");
                mc.SetString("enable-query", "false");
                mc.SetString("allow-flight", "false");
                mc.SetString("server-port", "25565");
                mc.SetString("level-type", "DEFAULT");
                mc.SetString("enable-rcon", "false");
                mc.SetString("force-gamemode", "false");
                mc.SetString("max-build-height", "256");
                mc.SetString("spawn-npcs", "true");
                mc.SetString("white-list", "false");
                mc.SetString("spawn-animals", "true");
                mc.SetString("hardcore", "false");
                mc.SetString("online-mode", "false");
                mc.SetString("pvp", "true");
                mc.SetString("difficulty", "1");
                mc.SetString("gamemode", "0");
                mc.SetString("max-players", "20");
                mc.SetString("spawn-monsters", "true");
                mc.SetString("generate-structures", "true");
                mc.SetString("view-distance", "10");
                mc.SetString("motd", "A Minecraft Server");


                // The default-writing session is closed with true before the same path is opened
                // again for reading on the next Init.
                mc.UnInit(true);
            }

            // The filled MCServerSet is handed to the property grid, and SaveMCServerConfig reads
            // it back from the grid, so edits made in the grid live only in this object until
            // saved.
            MCServerSet SET = new MCServerSet();

            mc.Init(Application.StartupPath + "\\server\\server.properties");
            SET.allownethe = StringToBool(mc.GetString("allow-nether"));
            SET.allowflight = StringToBool(mc.GetString("allow-flight"));
            // Each numeric key falls back when parsing fails: port 25565, build height 256,
            // difficulty 2, max players 20. For example "abc" throws FormatException and "70000"
            // overflows ushort and throws OverflowException; both are caught and give 25565.
            try
            {
                SET.serverport = ushort.Parse(mc.GetString("server-port"));
            }
            catch
            {
                SET.serverport = 25565;
            }
            // Only the exact text "SUPERFLAT" maps to true; "DEFAULT", lower-case "superflat" or
            // any other value map to false, and saving then writes "DEFAULT", replacing the
            // original text.
            if (mc.GetString("level-type") == "SUPERFLAT")
            {
                SET.leveltype = true;
            }
            else
            {
                SET.leveltype = false;
            }
            SET.levelseed = mc.GetString("level-seed");
            try
            {
                // uint rejects a negative such as "-1", which lands in the catch and becomes 256.
                SET.maxbuildheight = uint.Parse(mc.GetString("max-build-height"));
            }
            catch
            {
                SET.maxbuildheight = 256;
            }
            SET.spawnnpcs = StringToBool(mc.GetString("spawn-npcs"));
            SET.spawnanimals = StringToBool(mc.GetString("spawn-animals"));
            SET.spawnmonsters = StringToBool(mc.GetString("spawn-monsters"));
            SET.generatestructures = StringToBool(mc.GetString("generate-structures"));
            SET.whitelist = StringToBool(mc.GetString("white-list"));
            SET.onlinemode = StringToBool(mc.GetString("online-mode"));
            SET.pvp = StringToBool(mc.GetString("pvp"));
            SET.hardcore = StringToBool(mc.GetString("hardcore"));
            try
            {
                // The fallback here is 2, while the default written for a new file is "1".
                SET.difficulty = ushort.Parse(mc.GetString("difficulty"));
            }
            catch
            {
                SET.difficulty = 2;
            }
            // Only "1" maps to true; "0", "2" or "3" all map to false, and saving writes "0" for
            // false, so a stored "2" or "3" becomes "0" after a save.
            if (mc.GetString("gamemode") == "1")
            {
                SET.gamemode = true;
            }
            else
            {
                SET.gamemode = false;
            }
            try
            {
                SET.maxplayers = ushort.Parse(mc.GetString("max-players"));
            }
            catch
            {
                SET.maxplayers = 20;
            }
            SET.motd = mc.GetString("motd");
            SET.enablecommandblock = StringToBool(mc.GetString("enable-command-block"));


            // Closed with false because this session only read values.
            mc.UnInit(false);

            // Assigning SelectedObject makes the grid display and edit the new object, replacing
            // whatever it showed before.
            propertyGrid1.SelectedObject = SET;
        }
        /// <summary>
        /// 保存服务器设置
        /// </summary>
        /// <returns></returns>
        private bool SaveMCServerConfig()
        {
            // The explicit cast yields null when the grid is empty, which returns false, and
            // throws InvalidCastException if the grid holds another type.
            MCServerSet SET = (MCServerSet)this.propertyGrid1.SelectedObject;
            if (SET != null)
            {
                // Recreates the folder so that the path passed to Init exists even after the
                // server folder has been deleted by an install or an import.
                if (!System.IO.Directory.Exists(Application.StartupPath + "\\server\\"))
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\server\\");
                }

                MCconfig mc = new MCconfig();
                mc.Init(Application.StartupPath + "\\server\\server.properties");

                // bool.ToString gives "True" or "False"; ToLower turns that into "true" or
                // "false", the form StringToBool compares against.
                mc.SetString("allow-nether", SET.allownethe.ToString().ToLower());
                mc.SetString("allow-flight", SET.allowflight.ToString().ToLower());
                mc.SetString("server-port", SET.serverport.ToString());
                // These two ternaries are the inverse of the read mappings: true becomes
                // "SUPERFLAT" here and true becomes "1" for gamemode below.
                mc.SetString("level-type", SET.leveltype?"SUPERFLAT":"DEFAULT");
                mc.SetString("level-seed", SET.levelseed);
                mc.SetString("max-build-height", SET.maxbuildheight.ToString());
                mc.SetString("spawn-npcs", SET.spawnnpcs.ToString().ToLower());
                mc.SetString("spawn-animals", SET.spawnanimals.ToString().ToLower());
                mc.SetString("spawn-monsters", SET.spawnmonsters.ToString().ToLower());
                mc.SetString("generate-structures", SET.generatestructures.ToString().ToLower());
                mc.SetString("white-list", SET.whitelist.ToString().ToLower());
                mc.SetString("online-mode", SET.onlinemode.ToString().ToLower());
                mc.SetString("pvp", SET.pvp.ToString().ToLower());
                mc.SetString("hardcore", SET.hardcore.ToString().ToLower());
                mc.SetString("difficulty", SET.difficulty.ToString());
                mc.SetString("gamemode",  SET.gamemode ? "1" : "0");
                mc.SetString("max-players", SET.maxplayers.ToString());
                mc.SetString("motd", SET.motd);
                mc.SetString("enable-command-block", SET.enablecommandblock.ToString().ToLower());
                
                // The bool from UnInit(true) becomes the result, which button_saveServerSet_Click
                // turns into a success or failure message.
                return mc.UnInit(true);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 读取软件配置
        /// </summary>
        private void ReadSoftConfig()
        {
            // Filling these text boxes changes their Text, which fires the MoreLine and javaCanShu
            // TextChanged handlers, and those write the same values straight back to config.ini.
            string path = Application.StartupPath + "\\config.ini";

            textBox_javaPath.Text = WinAPI.GetPrivateProfileString(path, "config", "javaPath", "");
            textBox_javaCanShu.Text = WinAPI.GetPrivateProfileString(path, "config", "javaParameter", "");
            textBox_MoreLine.Text = WinAPI.GetPrivateProfileString(path, "config", "MoreLine", "");
            
            // A MaxMemory of "0", the default, makes button_serverRun_Click add no -Xmx flag.
            textBox_MaxMemory.Text = WinAPI.GetPrivateProfileString(path, "config", "MaxMemory", "0");



            // ServerType codes 0 and 1 are the two plugin-capable kinds and 2 and 3 the two
            // official kinds; an unknown value leaves every radio button as it was. Setting
            // Checked from code does not raise Click, so loading does not rewrite the key.
            string type = WinAPI.GetPrivateProfileString(path, "config", "ServerType", "0");

            if (type == "0")//Craftbukkit 兼容Spigot
            {
                radioButton_Craftbukkit.Checked = true;
            }
            else if (type == "1")//Cauldron 兼容MCPC
            {
                radioButton_Cauldron.Checked = true;
            }
            else if (type == "2")//Mojang官方
            {
                radioButton_guanFang.Checked = true;
            }
            else if (type == "3")//Mojang官方(Forge)
            {
                radioButton_guanFangForge.Checked = true;
            }
        }

        /// <summary>
        /// 读取服务器端插件
        /// </summary>
        private void ReadPluginsInfo()
        {
            // Runs on a worker thread started from the tab and menu handlers, so every list change
            // goes through listView_plugins.Invoke. When the folder is missing it returns before
            // clearing, leaving the old rows in place.
            if(!Directory.Exists(Application.StartupPath+"\\server\\plugins\\"))
            {
                return;
            }
            // A null sender tells safe_opPluginsList to clear the list. Invoke is synchronous, so
            // the clear finishes before the first row is posted and rows appear in file order.
            listView_plugins.Invoke(new serverEventHandler(safe_opPluginsList), new object[] { null, null });

            string[] paths = Directory.GetFiles(Application.StartupPath+"\\server\\plugins\\","*.jar");
            foreach (string path in paths)
            {
                string[] info;
                // The row array goes into columns 0 to 3; toolStripMenuItem_delPlugins_Click
                // treats column 3 as the file name inside the plugins folder, so GetPluginsInfo
                // has to put the file name at index 3.
                other.GetPluginsInfo(path, out info);
                listView_plugins.Invoke(new serverEventHandler(safe_opPluginsList), new object[] { info, null });
            }
        }

        /// <summary>
        /// Same pattern as ReadPluginsInfo for the mods folder, run on a worker thread and posting
        /// rows through listView_mods.Invoke.
        /// </summary>
        private void ReadModsInfo()
        {
            if (!Directory.Exists(Application.StartupPath + "\\server\\mods\\"))
            {
                return;
            }
            listView_mods.Invoke(new serverEventHandler(safe_opModsList), new object[] { null, null });

            string[] paths = Directory.GetFiles(Application.StartupPath + "\\server\\mods\\", "*.jar");
            foreach (string path in paths)
            {
                string[] info;
                other.GetModsInfo(path, out info);
                listView_mods.Invoke(new serverEventHandler(safe_opModsList), new object[] { info, null });
            }

            // A second pass adds .zip mods, so every .jar row comes before every .zip row.
            string[] paths1 = Directory.GetFiles(Application.StartupPath + "\\server\\mods\\", "*.zip");
            foreach (string path in paths1)
            {
                string[] info;
                other.GetModsInfo(path, out info);
                listView_mods.Invoke(new serverEventHandler(safe_opModsList), new object[] { info, null });
            }
        }

        private void ReadTaskInfo()
        {
            // Runs on the UI thread from the tab handler and from the add and delete task
            // handlers, so it touches listView_Task directly without Invoke.
            listView_Task.Items.Clear();
            if (Directory.Exists(Application.StartupPath + "\\Task\\"))
            {
                string[] paths = Directory.GetFiles(Application.StartupPath + "\\Task\\", "*.ini");
                foreach (string path in paths)
                {
                    // Columns are name, description and time with a minutes suffix. info[1] stays
                    // null for an unknown type or fixed-event content, and such files are left
                    // out; for example type "0" with content "2" gives the restart text, while
                    // content "5" skips the file.
                    string[] info = new string[3];
                    // Replace removes every ".ini" in the name; toolStripMenuItem7_Click rebuilds
                    // the path by appending ".ini" to this column, so the shown name must map back
                    // to the file for deletion to find it.
                    info[0] = other.GetPathFileName(path).Replace(".ini", "");
                    info[2] = WinAPI.GetPrivateProfileString(path, "MCSGUI TASK", "time", "NULL") + "分钟";
                    string type = WinAPI.GetPrivateProfileString(path, "MCSGUI TASK", "type", "-1");

                    if (type == "0")//固定事件
                    {
                        string content = WinAPI.GetPrivateProfileString(path, "MCSGUI TASK", "content", "-1");
                        if (content == "0")
                        {
                            info[1] = "关闭服务器";
                        }
                        if (content == "1")
                        {
                            info[1] = "开启服务器";
                        }
                        if (content == "2")
                        {
                            info[1] = "重启服务器";
                        }
                        if (content == "3")
                        {
                            info[1] = "备份地图";
                        }
                    }
                    if (type == "1")//自定义事件
                    {
                        // For a custom event the stored content is shown inside brackets, and an
                        // empty content still yields a row.
                        info[1] = "执行指定命令[" + WinAPI.GetPrivateProfileString(path, "MCSGUI TASK", "content", "") + "]";
                    }
                    if (info[1] != null)
                    {
                        ListViewItem item = new ListViewItem(info);
                        listView_Task.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke; sender carries the row array rather than an event
        /// source, and null means clear. A row with fewer than four entries throws
        /// IndexOutOfRangeException, which Invoke passes back to the worker thread.
        /// </summary>
        private void safe_opPluginsList(object sender,object e)
        {
            if(sender == null)
            {
                listView_plugins.Items.Clear();
                return;
            }
            string[] s = (string[])sender;

            ListViewItem item = new ListViewItem(new string[] { s[0], s[1], s[2],s[3] });
            listView_plugins.Items.Add(item);

        }

        /// <summary>
        /// Mod-list twin of safe_opPluginsList, with the same null-means-clear convention and the
        /// same four required columns.
        /// </summary>
        private void safe_opModsList(object sender, object e)
        {
            if (sender == null)
            {
                listView_mods.Items.Clear();
                return;
            }
            string[] s = (string[])sender;

            ListViewItem item = new ListViewItem(new string[] { s[0], s[1], s[2], s[3] });
            listView_mods.Items.Add(item);

        }


        /// <summary>
        /// sender is the button and var a boxed bool; unboxing anything else throws
        /// InvalidCastException.
        /// </summary>
        private void safe_opButton(object sender, object var)
        {
            Button but = (Button)sender;
            bool op = (bool)var;
            but.Enabled = op;
        }

        /// <summary>
        /// Prefixes the status text and runs on the UI thread via statusStrip1.Invoke from
        /// th_showInfo.
        /// </summary>
        private void safe_opToolStripStatusLabel(object sender, object var)
        {
            ToolStripStatusLabel toolStripStatusLabel = (ToolStripStatusLabel)sender;
            toolStripStatusLabel.Text = "状态: " + (string)var;
        }

        /// <summary>
        /// Started once from Load and loops forever; a new Thread is a foreground thread by
        /// default, so the process ends through Environment.Exit rather than by this loop
        /// finishing. The external IP is fetched once, before the loop, and reused on every
        /// refresh.
        /// </summary>
        private void th_showInfo()
        {
            string html = other.ReadHTML("http://ip.chinaz.com/getip.aspx", "UTF-8");
            if (html!="")
            {
                int a = html.IndexOf("'");
                a++;
                int b = html.IndexOf("'", a);
                html = (a > 0 && b >= a) ? html.Substring(a, b - a) : "IP地址读取失败";
            }
            else
            {
                html = "IP地址读取失败";
            }

            while (true)
            {
                // While no server process is running the bar shows one of two fixed notices chosen
                // by today's calendar date; while one runs it shows IP, memory and the server
                // version.
                if (!Server.IsProcessRun())
                {
                    DateTime dt = DateTime.Today;
                    if(dt.Month == 4 &&dt.Day == 1)
                    {
                        statusStrip1.Invoke(new opEventHandler(safe_opToolStripStatusLabel), new object[] { toolStripStatusLabel1, "[公告] 经慎重考虑，软件决定恢复更新，具体时间待定" });
                    }
                    else
                    {
                        statusStrip1.Invoke(new opEventHandler(safe_opToolStripStatusLabel), new object[] { toolStripStatusLabel1, "[公告] 软件已永久停止维护，不再更新！" });
                    }
                }
                else
                {
                    statusStrip1.Invoke(new opEventHandler(safe_opToolStripStatusLabel), new object[] { toolStripStatusLabel1, "IP:" + html + " 内存:" + WinAPI.ReadMemory() + " 服务器版本:" + Server.GetServerVer()});
                }
                // One refresh per second; each Invoke blocks this thread until the UI thread has
                // updated the label.
                Thread.Sleep(1000);
            }
        }

        private void Window_Main_Load(object sender, EventArgs e)
        {
            // A ServerType stored as "true" or "false" is rewritten to "0" or "1" before any other
            // code reads the key; other values are left alone.
            string ss = WinAPI.GetPrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "");
            if(ss == "true")
            {
                WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "0");
            }
            if(ss == "false")
            {
                WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "1");
            }


            // Missing support files or running from inside the temp folder end the process at once
            // with exit code -1; Environment.Exit does not return, so nothing below runs.
            if (!System.IO.File.Exists(Application.StartupPath + "\\ICSharpCode.SharpZipLib.dll"))
            {
                System.Windows.Forms.MessageBox.Show("严重错误：缺少ICSharpCode.SharpZipLib.dll文件！");
                Environment.Exit(-1);
            }
            if (!System.IO.File.Exists(Application.StartupPath + "\\mcsgui_manager.plus"))
            {
                System.Windows.Forms.MessageBox.Show("严重错误：缺少mcsgui_manager.plus文件！");
                Environment.Exit(-1);
            }
            if (Application.StartupPath.StartsWith(Path.GetTempPath()))
            {
                System.Windows.Forms.MessageBox.Show("请先解压再使用本软件！");
                Environment.Exit(-1);
            }
            // The server object is built and its events are wired before the task scheduler and
            // the status thread exist, because both of those call into Server right away.
            Server = new MCServer(Application.StartupPath + "\\server\\");
            Server.serverMessage += Server_serverMessage;
            Server.serverRestart += Server_serverRestart;
            Server.serverStop += Server_serverStop;

            // InitTask is called before StartTask, and ptask is subscribed before either, so no
            // task code fires before a handler is attached.
            Task = new MCSTask(Server, Application.StartupPath);
            Task.ptask += Task_ptask;
            Task.InitTask();
            Task.StartTask();

            // Started last because th_showInfo dereferences Server on its first pass.
            new Thread(new ThreadStart(th_showInfo)).Start();
        }

        /// <summary>
        /// Code 0 stops, 1 starts and 2 restarts; other codes are ignored. The button handlers are
        /// called with null arguments because none of them reads sender or e.
        /// </summary>
        private void Task_ptask(int s)
        {
            if (s == 0)
            {
                button_serverStop_Click(null, null);
            }
            if (s == 1)
            {
                button_serverRun_Click(null, null);
            }
            if (s == 2)
            {
                button_serverRest_Click(null, null);
            }
        }

        /// <summary>
        /// Returns the buttons to the stopped layout: run enabled, stop and restart disabled. An
        /// exit code of 0 logs a normal-close line, any other code a forced-close or crash line,
        /// and a null e only resets the buttons.
        /// </summary>
        private void Server_serverStop(object sender, MCSEvent e)
        {
            button_serverRun.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverRun, true });
            button_serverStop.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverStop, false });
            button_serverRest.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverRest, false });
            if (e != null)
            {
                if (e.exitCode == 0)
                {
                    Server_serverMessage(null, new MCSEvent("[提示]服务器已正常关闭", MCSEvent.EventType.EVENTMSG));
                }
                else
                {
                    Server_serverMessage(null, new MCSEvent("[提示]服务器已被强制关闭或崩溃", MCSEvent.EventType.EVENTMSG));
                }
            }
        }

        /// <summary>
        /// Same layout as after a successful start: run disabled, stop and restart enabled.
        /// </summary>
        private void Server_serverRestart(object sender, MCSEvent e)
        {
            button_serverRun.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverRun, false });
            button_serverStop.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverStop, true });
            button_serverRest.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverRest, true });
        }

        /// <summary>
        /// Called from server threads and directly from other handlers; when InvokeRequired is true
        /// it re-enters itself through this.Invoke, so the else branch runs only on the UI thread.
        /// </summary>
        private void Server_serverMessage(object sender, MCSEvent e)
        {
            if (textBox_serverInfo.InvokeRequired)
            {
                this.Invoke(new serverEventHandler(Server_serverMessage),new object[]{sender,e});
            }
            else
            {
                // The log is emptied completely once it reaches 30000 characters. For example at
                // 29990 characters a 20-character line takes it to 30012 with the line break, and
                // the next message clears the box before being appended.
                if (textBox_serverInfo.Text.Length >= 30000)
                {
                    textBox_serverInfo.Text = "";
                }

                textBox_serverInfo.Text += (e.cmd + "\r\n");
                // Moving the caret to the last character and scrolling to it keeps the newest line
                // in view; Length - 1 is at least 1 because "\r\n" was just appended.
                textBox_serverInfo.SelectionStart = textBox_serverInfo.Text.Length - 1;
                textBox_serverInfo.ScrollToCaret();
            }
        }
        /// <summary>
        /// 开启服务器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_serverRun_Click(object sender, EventArgs e)
        {
            // Launch steps run in this order: optional dynamic DNS update, Start.jar check, Java
            // path resolution, eula acceptance, port check, command-line assembly, start, button
            // update. A failed check returns after a message and leaves the buttons unchanged.
            string path = Application.StartupPath + "\\config.ini";

            // DNS is updated only when Use is exactly "true"; type "0" or "1" picks the provider
            // call, and any other type skips the update.
            if (WinAPI.GetPrivateProfileString(path,"DNS","Use","false") == "true")
            {
                string type = WinAPI.GetPrivateProfileString(path, "DNS", "type", "-1");
                string username = WinAPI.GetPrivateProfileString(path, "DNS", "username", "");
                string password = WinAPI.GetPrivateProfileString(path, "DNS", "password", "");
                string hostname = WinAPI.GetPrivateProfileString(path, "DNS", "hostname", "");

                if(type == "0")
                {
                    DNS.SetPubYunDNS(username, password, hostname);
                }
                else if(type == "1")//花生壳DNS
                {
                    DNS.SetOrayDNS(username, password, hostname);
                }
            }



            // Every install and import path ends by placing the server jar at server\Start.jar,
            // which is the file this check and the command line depend on.
            if (!System.IO.File.Exists(Application.StartupPath + "\\server\\Start.jar"))
            {
                System.Windows.Forms.MessageBox.Show("服务端尚未安装！请先在软件设置选项卡中安装一个服务端！");
                return;
            }


            // An empty javaPath triggers SeachJava, and a found path is stored so later launches
            // skip the search. An empty search result falls through to File.Exists("") which is
            // false, so the invalid-path message appears.
            string javaPath = WinAPI.GetPrivateProfileString(path, "config", "javaPath", "");
            if(javaPath=="")
            {
                javaPath = other.SeachJava();
                if(javaPath != "")
                {
                    WinAPI.WritePrivateProfileString(path, "config", "javaPath", javaPath);
                }
            }


            if (!File.Exists(javaPath))
            {
                System.Windows.Forms.MessageBox.Show("Java路径无效！请在设置中手动设置Java路径。");
                return;
            }


            // eula.txt is set to eula=true on every launch, before the server starts.
            MCconfig mcset = new MCconfig();
            mcset.Init(Application.StartupPath + "\\server\\eula.txt");
            mcset.SetString("eula", "true");
            mcset.UnInit(true);

            // The port is read the same way as in ReadMCServerConfig, falling back to 25565 when
            // the text does not parse as an int.
            mcset.Init(Application.StartupPath + "\\server\\server.properties");
            int port;
            try
            {
                port = int.Parse(mcset.GetString("server-port"));
            }
            catch
            {
                port = 25565;
            }
            mcset.UnInit(false);

            // The launch stops if PortAvailable reports the port as taken.
            if (!other.PortAvailable(port))
            {
                System.Windows.Forms.MessageBox.Show("服务器端口被占用！请关闭占用端口的进程或者重启电脑。");
                return;
            }



            // Example command line: javaParameter "-Xms512M", MaxMemory 2048, MoreLine "--port 1"
            // and ServerType 2 give -Xms512M -Xmx2048M -jar
            // -Djline.terminal=jline.UnsupportedTerminal "..\server\Start.jar" --port 1 nogui. An
            // empty javaParameter leaves a leading space.
            string para = WinAPI.GetPrivateProfileString(path, "config", "javaParameter", "");


            int maxmemory;
            try
            {
                // A MaxMemory value that does not parse as an int counts as 0, so no -Xmx flag is
                // added.
                maxmemory = int.Parse(WinAPI.GetPrivateProfileString(path, "config", "MaxMemory", "0"));
            }
            catch
            {
                maxmemory = 0;
            }
            string moreline= WinAPI.GetPrivateProfileString(path, "config", "MoreLine", "");

            if (maxmemory != 0)
            {
                para = para + " -Xmx" + maxmemory + "M" + " -jar -Djline.terminal=jline.UnsupportedTerminal";
            }
            else
            {
                para = para + " -jar -Djline.terminal=jline.UnsupportedTerminal";
            }

            //启动服务器jar
            para = para +" \"..\\server\\Start.jar\"";
            
            //附加启动参数
            if (moreline != "")
            {
                para = para + " " + moreline;
            }

            string serverType = WinAPI.GetPrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "0");
            // nogui is appended only for ServerType "2" and "3", after any extra arguments from
            // MoreLine.
            if(serverType =="2" || serverType == "3")
            {
                para = para + " nogui";
            }




            // If Run returns false a message is shown and the buttons keep the stopped layout.
            if (!Server.Run(javaPath, para))
            {
                System.Windows.Forms.MessageBox.Show("进程创建失败！");
                return;
            }
            // Each enable state goes through Invoke, so this works both from a click and from
            // Task_ptask.
            button_serverRun.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverRun, false });
            button_serverStop.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverStop, true });
            button_serverRest.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverRest, true });

        }
        /// <summary>
        /// 关闭服务器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_serverStop_Click(object sender, EventArgs e)
        {
            // The buttons are not changed here; they return to the stopped layout when MCServer
            // raises serverStop.
            Server.Stop();
        }
        /// <summary>
        /// 重启服务器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_serverRest_Click(object sender, EventArgs e)
        {
            // Restart is refused until IsRun reports true, while other handlers test IsProcessRun
            // instead. All three buttons are then disabled until Server_serverRestart or
            // Server_serverStop sets them again.
            if (!Server.IsRun())
            {
                System.Windows.Forms.MessageBox.Show("请先等待服务端运行后再重启");
                return;
            }
            Server.Restart();
            button_serverRun.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverRun, false });
            button_serverStop.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverStop, false });
            button_serverRest.Invoke(new opEventHandler(safe_opButton), new object[] { button_serverRest, false });
        }
        /// <summary>
        /// 强制关闭服务器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_serverClose_Click(object sender, EventArgs e)
        {
            // Close is reached only when the user answers Yes; No does nothing.
            if(System.Windows.Forms.MessageBox.Show("您确定要强制关闭服务器么？这样做将会导致服务器地图回档。","", 
                System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                Server.Close();
            }
        }
        /// <summary>
        /// 检测是否输入框是否被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_sendServer_Enter(object sender, EventArgs e)
        {
            // The placeholder is cleared only when both its text and its gray color match, so
            // typed text that equals the placeholder in black is kept.
            if (this.textBox_sendServer.Text == "(输入内容并回车可以将指令发送给服务端)" && this.textBox_sendServer.ForeColor==System.Drawing.Color.Gray)
            {
                this.textBox_sendServer.Text = "";
                this.textBox_sendServer.ForeColor = System.Drawing.Color.Black;
            }
        }
        /// <summary>
        /// 检测输入框是否失去光标焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_sendServer_Leave(object sender, EventArgs e)
        {
            // The placeholder is restored only for an empty box still in black, the mirror of the
            // Enter check above.
            if (this.textBox_sendServer.Text == "" && this.textBox_sendServer.ForeColor == System.Drawing.Color.Black)
            {
                this.textBox_sendServer.Text = "(输入内容并回车可以将指令发送给服务端)";
                this.textBox_sendServer.ForeColor = System.Drawing.Color.Gray;
            }
        }
        /// <summary>
        /// 检测输入框按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_sendServer_KeyUp(object sender, KeyEventArgs e)
        {
            // On Enter the loop counts stored entries and wz ends one past the newest. With three
            // entries the loop breaks at index 3, wz becomes 4, and line[2] is compared with the
            // new text: if different the text goes to line[3], and if equal wz drops to 3 and
            // nothing is stored. With nine entries wz reaches 10 = LINEMAX, the text goes to
            // line[9], ArrShangYi drops the oldest, and wz becomes 9. Only a repeat of the newest
            // entry is skipped.
            if (e.KeyCode == Keys.Return)
            {

                wz = -1;
                foreach (string s in line)
                {
                    wz++;
                    if (s == "" || s == null)
                    {
                        break;
                    }
                }
                wz++;

                // The command is sent before the history is updated, so the history step does not
                // affect what the server receives.
                Server.SendMessage(textBox_sendServer.Text);

                if (wz == 1)
                {
                    line[0] = textBox_sendServer.Text;
                }
                else
                {
                    if (line[wz - 2] != textBox_sendServer.Text)
                    {
                        if (wz != LINEMAX)
                        {
                            line[wz - 1] = textBox_sendServer.Text;
                        }
                        else
                        {
                            line[wz - 1] = textBox_sendServer.Text;
                            ArrShangYi(line);
                            wz--;
                        }
                    }
                    else
                    {
                        wz--;
                    }
                }

                textBox_sendServer.Text = "";
            }
            // Up moves toward older entries and stops at index 0; with an empty history it shows
            // line[0], which is null, and the box becomes empty.
            if (e.KeyCode == Keys.Up)
            {
                if (wz != 0)
                {
                    wz--;
                }
                textBox_sendServer.Text = line[wz];
            }
            // Down moves toward newer entries up to index 9; stepping onto an empty slot sets Text
            // to null, which a TextBox shows as an empty string.
            if (e.KeyCode == Keys.Down)
            {
                if (wz < 9)
                {
                    wz++;
                }
                textBox_sendServer.Text = line[wz];
            }
        }

        /// <summary>
        /// Shifts the history left by one and empties the last slot, e.g. [a, b, ..., j] becomes
        /// [b, ..., j, null]; the copy in d holds the values being read while s is overwritten.
        /// </summary>
        private void ArrShangYi(string[] s)
        {
            string[] d = new string[LINEMAX];
            s.CopyTo(d, 0);
            for (int i = 0; i < 9; i++)
            {
                s[i] = d[i + 1];
            }
            s[9] = null;
        }



        

        /// <summary>
        /// Closing is cancelled while a server process runs. Otherwise the tray icon is cleared and
        /// Environment.Exit(0) ends the process, including the endless status thread.
        /// </summary>
        private void Window_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Server.IsProcessRun())
            {
                System.Windows.Forms.MessageBox.Show("请先关闭服务器再退出软件！");
                e.Cancel = true;
                return;
            }
            
            notifyIcon1.Icon = null;
            Environment.Exit(0);
        }

        /// <summary>
        /// Each tab loads its data when it is being selected: server settings, software settings,
        /// plugins, mods or tasks.
        /// </summary>
        private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (e.TabPage == tabPage_serverSet)
            {
                ReadMCServerConfig();
            }
            if (e.TabPage == tabPage_SoftwareSet)
            {
                ReadSoftConfig();
            }

            // The plugin tab is refused for ServerType "2" and "3"; the reload thread is started
            // whether or not the selection was cancelled.
            if (e.TabPage == tabPage_serverPlugin)
            {
                string type = WinAPI.GetPrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "0");
                if (type == "2"||type=="3")
                {
                    System.Windows.Forms.MessageBox.Show("您当前安装的服务端是官方服务端，它并不支持使用插件。\n" +
                        "如果要使用插件，请安装支持插件的Craftbukkit或者Cauldron服务端。\n\n" +
                        "如果您确定您安装的就是Craftbukkit或者Cauldron服务端而软件显示错误，请在软件设置中自行切换服务端类型。");
                    e.Cancel = true;
                }

                new Thread(new ThreadStart(ReadPluginsInfo)).Start();
            }
            // The mod tab is refused for ServerType "0" and "2", so only "1", "3" or an unknown
            // value open it; the reload thread is started in every case.
            if (e.TabPage == tabPage_serverMod)
            {
                string type = WinAPI.GetPrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "0");
                if (type == "0")
                {
                    System.Windows.Forms.MessageBox.Show("您当前安装的服务端是Craftbukkit，这种服务端并不支持MOD功能。\n" +
                        "如果要使用MOD，请安装支持MOD的Cauldron服务端。\n\n" +
                        "如果您确定您安装的就是Cauldron服务端而软件显示错误，请在软件设置中自行切换服务端类型。");
                    e.Cancel = true;
                }
                if (type == "2")
                {
                    System.Windows.Forms.MessageBox.Show("您当前安装的服务端是官方服务端，需要手动安装Forge才能支持MOD。\n"+
                        "如果要使用MOD，请手动为服务端安装Forge。\n\n"+
                        "如果您已完成Forge的安装，请在软件设置中自行切换服务端类型。");
                    e.Cancel = true;
                }
                new Thread(new ThreadStart(ReadModsInfo)).Start();
            }

            if (e.TabPage == tabPage_serverTask)
            {
                ReadTaskInfo();
            }
        }



        /// <summary>
        /// 刷新服务器设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_readServerSet_Click(object sender, EventArgs e)
        {
            // The grid is emptied first, so if ReadMCServerConfig throws, the grid stays empty and
            // a later save returns false.
            propertyGrid1.SelectedObject = null;
            ReadMCServerConfig();
        }
        /// <summary>
        /// 保存服务器设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_saveServerSet_Click(object sender, EventArgs e)
        {
            // Success or failure depends only on the bool returned by SaveMCServerConfig.
            if (SaveMCServerConfig())
            {
                System.Windows.Forms.MessageBox.Show("保存设置成功");
                return;
            }
            System.Windows.Forms.MessageBox.Show("保存设置失败，请检查服务器设置文件是否被占用。");
        }

        /// <summary>
        /// A found path is shown and stored right away; an empty search result leaves both the box
        /// and config.ini unchanged.
        /// </summary>
        private void button_autoSeach_Click(object sender, EventArgs e)
        {
            string java = other.SeachJava();
            if(java == "")
            {
                System.Windows.Forms.MessageBox.Show("程序未能自动搜索到java.exe所在位置，请手动选择。");
                return;
            }
            textBox_javaPath.Text = java;
            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "javaPath", java);
        }

        private void button_select_Click(object sender, EventArgs e)
        {
            // The filter admits only files named java.exe, and the chosen path is stored at once.
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "java主程序|java.exe";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                textBox_javaPath.Text = openFileDialog1.FileName;
                WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "javaPath", openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Writes on every keystroke and also when ReadSoftConfig fills the box.
        /// </summary>
        private void textBox_MoreLine_TextChanged(object sender, EventArgs e)
        {
            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "MoreLine", textBox_MoreLine.Text);
        }

        /// <summary>
        /// uint.Parse rejects negative numbers, letters and empty text, which show the error
        /// message and store nothing; "0" is accepted and means no -Xmx. Surrounding spaces and
        /// leading zeros are accepted, so " 0512 " is stored as "512".
        /// </summary>
        private void button_saveMemory_Click(object sender, EventArgs e)
        {
            uint maxMemory = 0;
            try
            {
                maxMemory = uint.Parse(textBox_MaxMemory.Text);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("请输入正确的数字！(不支持负数内存)");
                return;
            }
            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "MaxMemory", maxMemory.ToString());
            System.Windows.Forms.MessageBox.Show("设置已保存");
        }
        /// <summary>
        /// 将服务端类型切换为Craftbukkit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton_Craftbukkit_Click(object sender, EventArgs e)
        {
            // Click is raised by the user, not by setting Checked in code, so only a user choice
            // writes the code.
            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "0");
        }
        /// <summary>
        /// 将服务端类型切换为Cauldron
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton_Cauldron_Click(object sender, EventArgs e)
        {
            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "1");
        }
        /// <summary>
        /// 安装服务端
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_installServer_Click(object sender, EventArgs e)
        {
            // The order matters: the whole server folder is deleted before the file dialog
            // appears, so cancelling the dialog still leaves an empty folder holding freshly
            // written default properties. Only IOException is caught during the delete.
            if(Server.IsProcessRun())
            {
                System.Windows.Forms.MessageBox.Show("请先关闭服务器再安装服务端！");
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("安装服务端将会清空所有服务端数据（如地图/角色信息等数据），您确定要继续么？", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                openFileDialog1.FileName = "";
                openFileDialog1.Filter = "支持的服务端文件|*.cra;*.mcp;*.jar;*.zhb;*.gff;*.fgff";
                if (Directory.Exists(Application.StartupPath + "\\server\\"))
                {
                    try
                    {
                        Directory.Delete(Application.StartupPath + "\\server\\", true);
                    }
                    catch (IOException)
                    {
                        System.Windows.Forms.MessageBox.Show("数据清空失败，无法安装服务端！可能是目录被占用！");
                        return;
                    }
                }
                Directory.CreateDirectory(Application.StartupPath + "\\server\\");
                // ReadMCServerConfig recreates a default server.properties in the new folder and
                // refreshes the grid.
                ReadMCServerConfig();

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // Extension decides the ServerType and the install method: .cra and .jar give
                    // 0 and .gff gives 2, copied as Start.jar; .mcp and .zhb give 1 and .fgff
                    // gives 3, unzipped into the server folder. ".fgff" does not end with ".gff",
                    // so the two never overlap.
                    if (openFileDialog1.FileName.ToLower().EndsWith(".cra") || openFileDialog1.FileName.ToLower().EndsWith(".jar")||openFileDialog1.FileName.ToLower().EndsWith(".gff"))
                    {
                        WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "0");
                        if (openFileDialog1.FileName.ToLower().EndsWith(".gff"))
                        {
                            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "2");
                            radioButton_guanFang.Checked = true;
                        }
                        else
                        {
                            radioButton_Craftbukkit.Checked = true;
                        }
                        try
                        {
                            // File.Copy without overwrite succeeds here because the folder was
                            // just recreated and has no Start.jar.
                            System.IO.File.Copy(openFileDialog1.FileName, Application.StartupPath + "\\server\\Start.jar");
                            System.Windows.Forms.MessageBox.Show("服务端安装成功！");
                        }
                        catch
                        {
                            System.Windows.Forms.MessageBox.Show("服务端安装失败！");
                        }
                    }
                    else
                    {
                        if (openFileDialog1.FileName.ToLower().EndsWith(".mcp") || openFileDialog1.FileName.ToLower().EndsWith(".zhb")||openFileDialog1.FileName.ToLower().EndsWith(".fgff"))
                        {
                            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "1");
                            if (openFileDialog1.FileName.ToLower().EndsWith(".fgff"))
                            {
                                WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "3");
                                radioButton_guanFangForge.Checked = true;
                            }
                            else
                            {
                                radioButton_Cauldron.Checked = true;
                            }
                            // The archive is unpacked straight into the server folder, so the
                            // launch check passes only if it contains Start.jar at its root.
                            if (other.UnZip(openFileDialog1.FileName, Application.StartupPath + "\\server\\"))
                            {
                                System.Windows.Forms.MessageBox.Show("服务端安装成功！");
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("服务端安装失败！");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 跳转物资下载页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_downloadServer_Click(object sender, EventArgs e)
        {
            // "download.html" is relative, so it is looked up in the current directory rather than
            // under the startup path.
            if (File.Exists("download.html"))
            {
                other.OpenURL("download.html");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("download.html文件不存在！请手动打开压缩包内的download.html文件。");
            }
        }
        /// <summary>
        /// 添加插件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItem_addPlugins_Click(object sender, EventArgs e)
        {
            // File.Copy does not overwrite, so a plugin with the same file name already present
            // ends in the failure message; the list is reloaded either way.
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Minecraft插件文件|*.jar";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (!Directory.Exists(Application.StartupPath + "\\server\\plugins\\"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\server\\plugins\\");
                }
                try
                {
                    File.Copy(openFileDialog1.FileName, Application.StartupPath + "\\server\\plugins\\" + other.GetPathFileName(openFileDialog1.FileName));
                    System.Windows.Forms.MessageBox.Show("插件安装成功！");
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("插件安装失败！");
                }

                new Thread(new ThreadStart(ReadPluginsInfo)).Start();
            }
        }
        /// <summary>
        /// 删除插件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItem_delPlugins_Click(object sender, EventArgs e)
        {
            // Refused while a server process runs. The selected file is moved into plugins\remove,
            // replacing an earlier copy of the same name; with nothing selected, SelectedItems[0]
            // throws and the failure message is shown.
            if (Server.IsProcessRun())
            {
                System.Windows.Forms.MessageBox.Show("请先关闭服务器再删除插件！");
                return;
            }

            try
            {
                if (!Directory.Exists(Application.StartupPath + "\\server\\plugins\\remove\\"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\server\\plugins\\remove\\");
                }
                if (File.Exists(Application.StartupPath + "\\server\\plugins\\remove\\" + listView_plugins.SelectedItems[0].SubItems[3].Text))
                {
                    File.Delete(Application.StartupPath + "\\server\\plugins\\remove\\" + listView_plugins.SelectedItems[0].SubItems[3].Text);
                }
                File.Move(Application.StartupPath + "\\server\\plugins\\" + listView_plugins.SelectedItems[0].SubItems[3].Text, Application.StartupPath + "\\server\\plugins\\remove\\" + listView_plugins.SelectedItems[0].SubItems[3].Text);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("插件删除失败！");
            }
            new Thread(new ThreadStart(ReadPluginsInfo)).Start();
        }
        /// <summary>
        /// 批量管理插件目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The folder is created first so that Process.Start can open it in the shell.
            if (!Directory.Exists(Application.StartupPath + "\\server\\plugins\\"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\server\\plugins\\");
            }
            Process.Start(Application.StartupPath + "\\server\\plugins\\");

        }

        /// <summary>
        /// Reloads the list on a worker thread, as ReadPluginsInfo expects.
        /// </summary>
        private void 刷新插件列表ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new Thread(new ThreadStart(ReadPluginsInfo)).Start();
        }


        /// <summary>
        /// Mod counterpart of adding a plugin: .jar or .zip, copied without overwrite into the mods
        /// folder.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "MOD文件|*.jar;*.zip";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (!Directory.Exists(Application.StartupPath + "\\server\\mods\\"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\server\\mods\\");
                }
                try
                {
                    File.Copy(openFileDialog1.FileName, Application.StartupPath + "\\server\\mods\\" + other.GetPathFileName(openFileDialog1.FileName));
                    System.Windows.Forms.MessageBox.Show("MOD安装成功！");
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("MOD安装失败！");
                }

                new Thread(new ThreadStart(ReadModsInfo)).Start();
            }
        }

        /// <summary>
        /// Mod counterpart of deleting a plugin, using column 3 as the file name and mods\remove as
        /// the target.
        /// </summary>
        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {
            if (Server.IsProcessRun())
            {
                System.Windows.Forms.MessageBox.Show("请先关闭服务器再删除MOD！");
                return;
            }

            try
            {
                if (!Directory.Exists(Application.StartupPath + "\\server\\mods\\remove\\"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\server\\mods\\remove\\");
                }

                if (File.Exists(Application.StartupPath + "\\server\\mods\\remove\\" + listView_mods.SelectedItems[0].SubItems[3].Text))
                {
                    File.Delete(Application.StartupPath + "\\server\\mods\\remove\\" + listView_mods.SelectedItems[0].SubItems[3].Text);
                }
                File.Move(Application.StartupPath + "\\server\\mods\\" + listView_mods.SelectedItems[0].SubItems[3].Text, Application.StartupPath + "\\server\\mods\\remove\\" + listView_mods.SelectedItems[0].SubItems[3].Text);
                
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("MOD删除失败！");
            }
            new Thread(new ThreadStart(ReadModsInfo)).Start();
        }

        /// <summary>
        /// Opens the mods folder, creating it first if needed.
        /// </summary>
        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(Application.StartupPath + "\\server\\mods\\"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\server\\mods\\");
            }
            Process.Start(Application.StartupPath + "\\server\\mods\\");
        }

        /// <summary>
        /// Reloads the mod list on a worker thread.
        /// </summary>
        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            new Thread(new ThreadStart(ReadModsInfo)).Start();
        }

        /// <summary>
        /// ShowDialog blocks until the add-task window closes, so the list is reloaded after the
        /// new task file has been written.
        /// </summary>
        private void toolStripMenuItem6_Click(object sender, EventArgs e)
        {
            new Window_addTask().ShowDialog();
            ReadTaskInfo();
        }

        /// <summary>
        /// The file path is rebuilt from column 0 plus ".ini"; any failure, including no selection,
        /// is ignored and the list is reloaded.
        /// </summary>
        private void toolStripMenuItem7_Click(object sender, EventArgs e)
        {
            try
            {
                File.Delete(Application.StartupPath + "\\Task\\" + listView_Task.SelectedItems[0].SubItems[0].Text + ".ini");
            }
            catch{}
            ReadTaskInfo();
        }
        /// <summary>
        /// 删除地图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 删除服务器地图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Refused while a server process runs. The three default world folders are deleted in
            // order, so a failure on a later one leaves the earlier ones already gone; folders
            // named after a different level-name are not touched.
            if (Server.IsProcessRun())
            {
                System.Windows.Forms.MessageBox.Show("请先关闭服务器再尝试删除地图！");
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("您确定要删除您的服务器地图么？","提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    if (Directory.Exists(Application.StartupPath + "\\server\\world\\"))
                    {
                        Directory.Delete(Application.StartupPath + "\\server\\world\\", true);
                    }
                    if (Directory.Exists(Application.StartupPath + "\\server\\world_nether\\"))
                    {
                        Directory.Delete(Application.StartupPath + "\\server\\world_nether\\", true);
                    }
                    if (Directory.Exists(Application.StartupPath + "\\server\\world_the_end\\"))
                    {
                        Directory.Delete(Application.StartupPath + "\\server\\world_the_end\\", true);
                    }
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("地图删除失败！");
                    return;
                }
                System.Windows.Forms.MessageBox.Show("地图已删除");
            }
        }
        /// <summary>
        /// 导出地图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 导出服务器地图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Export needs the main world folder. A fixed subfolder is created under the chosen
            // path and the export is refused if it already exists, so an earlier export is never
            // overwritten; the nether and end folders are copied only when present.
            if (!Directory.Exists(Application.StartupPath + "\\server\\world\\")) 
            {
                System.Windows.Forms.MessageBox.Show("未找到服务器地图！");
                return;
            }
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            if(fbd.ShowDialog() == DialogResult.OK)
            {
                string path = fbd.SelectedPath + "\\导出地图\\";
                if (Directory.Exists(path))
                {
                    System.Windows.Forms.MessageBox.Show("目录下已有备份地图，请重新选择其他目录。");
                    return;
                }
                Directory.CreateDirectory(path);

                other.CopyDirectory(Application.StartupPath + "\\server\\world", path + "world");
                if (Directory.Exists(Application.StartupPath + "\\server\\world_nether"))
                {
                    other.CopyDirectory(Application.StartupPath + "\\server\\world_nether", path + "world_nether");
                }
                if (Directory.Exists(Application.StartupPath + "\\server\\world_the_end"))
                {
                    other.CopyDirectory(Application.StartupPath + "\\server\\world_the_end", path + "world_the_end");
                }
                System.Windows.Forms.MessageBox.Show("地图导出完毕");
            }
        }
        /// <summary>
        /// 更换地图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 更换服务器地图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Refused while a server process runs. The chosen folder must contain a region
            // subfolder; the old world folder is deleted before copying, and the nether and end
            // folders stay as they were.
            if (Server.IsProcessRun())
            {
                System.Windows.Forms.MessageBox.Show("请先关闭服务器再更换地图！");
                return;
            }
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string path = fbd.SelectedPath;
                if (!Directory.Exists(path + "\\region\\"))
                {
                    System.Windows.Forms.MessageBox.Show("您选择的地图目录不正确！请重新选择。");
                    return;
                }

                if (Directory.Exists(Application.StartupPath + "\\server\\world\\")) 
                {
                    try
                    {
                        Directory.Delete(Application.StartupPath + "\\server\\world\\",true);
                    }
                    catch 
                    {
                        System.Windows.Forms.MessageBox.Show("原地图删除失败，地图未更换！");
                        return;
                    }
                }

                other.CopyDirectory(path, Application.StartupPath + "\\server\\world");


                System.Windows.Forms.MessageBox.Show("地图更换完毕");
            }
        }
        /// <summary>
        /// 打开动态DNS窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 动态DNSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new Window_DNS().ShowDialog();
        }
        /// <summary>
        /// 显示IP
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 查看服务器IPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string html = other.ReadHTML("http://1212.ip138.com/ic.asp", "UTF-8");
            int a = html.IndexOf("[");
            a++;
            int b = html.IndexOf("]", a);
            html = (a > 0 && b >= a) ? html.Substring(a, b - a) : "";
            if (html == "")
            {
                System.Windows.Forms.MessageBox.Show("访问服务器发生错误，未能获取到IP地址，软件将打开一个网址来显示您的IP");
                if (!other.OpenURL("http://www.baidu.com/s?wd=ip"))
                {
                    System.Windows.Forms.MessageBox.Show("打开网址失败，软件已将网址复制到剪辑版，请手动在浏览器粘贴打开。");
                }
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("您的IP地址是:\n[" + html + "]\n\n是否自动复制到剪辑版？","提示",System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // The address is copied to the clipboard only when the user answers Yes.
                System.Windows.Forms.Clipboard.SetDataObject(html);
            }
        }
        /// <summary>
        /// 查看相关教程打开网页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 查看相关教程ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same relative lookup of download.html as button_downloadServer_Click.
            if (File.Exists("download.html"))
            {
                other.OpenURL("download.html");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("download.html文件不存在！请手动打开压缩包内的download.html文件。");
            }
        }
        /// <summary>
        /// 检查软件更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 检查更新ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("诶，你没看到底部公告么？软件已经停止维护了还检查什么更新？");
        }

        private void 检测承载人数测试ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new Window_PlayerTest().ShowDialog();
        }
        /// <summary>
        /// 打开检测无法进入服务器答案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 检测无法进入服务器ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new Window_serverCheck().ShowDialog();
        }
        /// <summary>
        /// 打开源码答案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 软件源码ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("压缩包里那个src文件夹就是啊喂！");
        }
        /// <summary>
        /// 打开玩家管理窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void 玩家管理ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Types "2" and "3" are refused. The helper plugin is installed from
            // mcsgui_manager.plus when it is missing, or replaced when its trimmed name is not
            // "mcsgui_manager" or its version is not "2.0". The player window then opens only
            // after IsRun reports true.
            string serverType = WinAPI.GetPrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "0");
            if(serverType == "2" || serverType == "3")
            {
                System.Windows.Forms.MessageBox.Show("官方服务端暂时无法使用这个功能，请手动使用指令管理在线玩家。");
                return;
            }


            if (!File.Exists(Application.StartupPath + "\\server\\plugins\\mcsgui_manager.jar"))
            {
                if (System.Windows.Forms.MessageBox.Show("您可能尚未安装MCSGUI辅助插件，使用本功能需要先安装MCSGUI辅助插件方可使用，是否安装？", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (!Directory.Exists(Application.StartupPath + "\\server\\plugins\\"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "\\server\\plugins\\");
                    }

                    // After a fresh install with the server running, the handler returns, because
                    // the plugin takes effect only after a server restart.
                    File.Copy(Application.StartupPath + "\\mcsgui_manager.plus", Application.StartupPath + "\\server\\plugins\\mcsgui_manager.jar");
                    if (Server.IsProcessRun())
                    {
                        System.Windows.Forms.MessageBox.Show("插件安装完毕，插件将在插件重启后生效。请先重启服务器！");
                        return;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("插件安装完毕！");
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                //检测版本是否升级
                string[] pluginInfo;
                other.GetPluginsInfo(Application.StartupPath + "\\server\\plugins\\mcsgui_manager.jar",
                    out pluginInfo);
                if (pluginInfo[0].Trim() != "mcsgui_manager" || pluginInfo[1].Trim() != "2.0")
                {
                    //需要升级了
                    if (Server.IsProcessRun())
                    {
                        System.Windows.Forms.MessageBox.Show("插件版本太低，需要升级！请先关闭服务器再打开本功能来升级插件。");
                        return;
                    }
                    else
                    {
                        // Replacement happens only while no server process runs; the old jar is
                        // deleted before the bundled copy is copied in.
                        try
                        {
                            File.Delete(Application.StartupPath + "\\server\\plugins\\mcsgui_manager.jar");
                            File.Copy(Application.StartupPath + "\\mcsgui_manager.plus", Application.StartupPath + "\\server\\plugins\\mcsgui_manager.jar");
                            System.Windows.Forms.MessageBox.Show("插件自动升级成功！");
                        }
                        catch
                        {
                            System.Windows.Forms.MessageBox.Show("插件升级失败，请检查插件文件mcsgui_manager.jar是否被占用!");
                            return;
                        }
                    }
                }


            }

            if (!Server.IsRun())
            {
                System.Windows.Forms.MessageBox.Show("请先开启服务器且等待服务器成功运行再使用本功能！");
                return;
            }
            // The static field is set before the window is created, so the new dialog has the
            // server object.
            Window_PlayerManager.server = this.Server;
            new Window_PlayerManager().ShowDialog();
        }

        /// <summary>
        /// Reverses Window_Main_SizeChanged: shows the form, returns it to the taskbar and restores
        /// its size.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            this.ShowInTaskbar = true;
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Minimizing hides the form and removes it from the taskbar, leaving the tray icon as the
        /// way back.
        /// </summary>
        private void Window_Main_SizeChanged(object sender, EventArgs e)
        {
            if(WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                ShowInTaskbar = false;
                notifyIcon1.ShowBalloonTip(1000, "提示", "软件已最小化，双击我还原", ToolTipIcon.Info);
            }
        }

        private void 阅读使用说明ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("使用说明：\n\n"+
                "=======\n"+
                "1、本功能安装的懒人包必须是服务端懒人包，不要安装客户端懒人包！\n"+
                "2、请先手动解压懒人包，然后选择到懒人包中开服bat文件所在的那个文件夹\n"+
                "3、软件如果识别服务端信息不准确（如Cauldron服务端被识别为MCPC+），请手动前往软件设置选项卡中修改。\n" +
                "=======");
        }

        /// <summary>
        /// Refused while a server process runs. After confirmation the server folder is deleted and
        /// replaced by a copy of the chosen folder; the copy is refused when the chosen path is
        /// exactly the server folder.
        /// </summary>
        private void 导入ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(Server.IsProcessRun())
            {
                System.Windows.Forms.MessageBox.Show("请先关闭服务端！");
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("导入服务端将会清空当前服务器数据（地图等），您确定要安装么？", "警告", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                if(fbd.ShowDialog() == DialogResult.OK)
                {
                    if(fbd.SelectedPath == Application.StartupPath + "\\server")
                    {
                        System.Windows.Forms.MessageBox.Show("请不要导入自身！");
                        return;
                    }

                    if (Directory.Exists(Application.StartupPath + "\\server"))
                    {
                        try
                        {
                            Directory.Delete(Application.StartupPath + "\\server",true);
                        }
                        catch 
                        {
                            System.Windows.Forms.MessageBox.Show("服务器数据请空失败！请重试");
                            return;
                        }
                    }

                    other.CopyDirectory(fbd.SelectedPath, Application.StartupPath + "\\server");

                    // Only top-level .jar files in the copied folder are considered.
                    string[] allpaths = Directory.GetFiles(Application.StartupPath + "\\server", "*.jar");
                    if (allpaths.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("未找到jar文件，服务端导入失败！请检查目录是否选择错误！");
                        return;
                    }



                    try
                    {
                        // Each jar not starting with "minecraft_server" is moved to Start.jar.
                        // After the first such move the next one throws because Start.jar exists,
                        // and the catch ends the loop, so the first such jar in the list wins.
                        foreach(string path in allpaths)
                        {
                            string filename = other.GetPathFileName(path);

                            if (!filename.StartsWith("minecraft_server"))
                            {
                                File.Move(path, Application.StartupPath + "\\server\\Start.jar");
                            }
                        }
                    }
                    catch { }

                    // No Start.jar means every jar started with "minecraft_server": the first one
                    // becomes Start.jar, with type 3 if a mods folder exists, else 2. For example
                    // a lone "minecraft_server.x.jar" with no mods folder gives type 2.
                    if (!File.Exists(Application.StartupPath + "\\server\\Start.jar"))
                    {
                        if (allpaths.Length != 0)
                        {
                            File.Move(allpaths[0], Application.StartupPath + "\\server\\Start.jar");

                            if (Directory.Exists(Application.StartupPath + "\\server\\mods"))
                            {
                                WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "3");
                            }
                            else
                            {
                               WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "2");
                            }

                            System.Windows.Forms.MessageBox.Show("导入完毕！");
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("导入失败，这个懒人包无法自动安装。");
                        }
                    }
                    else
                    {
                        // A renamed non-prefixed jar gives type 1 with a mods folder or 0 without;
                        // for example "launcher.jar" alongside a mods folder gives type 1.
                        if (Directory.Exists(Application.StartupPath + "\\server\\mods"))
                        {
                            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "1");
                        }
                        else
                        {
                            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "0");
                        }
                        System.Windows.Forms.MessageBox.Show("导入完毕！");
                    }
                }
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // faq.html is looked up relative to the current directory, like download.html.
            if (File.Exists("faq.html"))
            {
                other.OpenURL("faq.html");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("faq.html文件不存在！请手动打开压缩包内的faq.html文件。");
            }
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A failed OpenURL only shows a message here.
            if(!other.OpenURL("http://www.mcbbs.net/forum.php"))
            {
                System.Windows.Forms.MessageBox.Show("网页打开失败，网页地址已自动复制到剪辑版。");
            }
        }

        /// <summary>
        /// Writes on every keystroke and also when ReadSoftConfig fills the box, so config.ini
        /// follows the text box.
        /// </summary>
        private void textBox_javaCanShu_TextChanged(object sender, EventArgs e)
        {
            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "javaParameter", textBox_javaCanShu.Text);
        }

        /// <summary>
        /// Click-only write, like the other radio handlers, so loading settings does not trigger
        /// it.
        /// </summary>
        private void radioButton_guanFang_Click(object sender, EventArgs e)
        {
            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "2");
        }

        private void radioButton_guanFangForge_Click(object sender, EventArgs e)
        {
            WinAPI.WritePrivateProfileString(Application.StartupPath + "\\config.ini", "config", "ServerType", "3");
        }

        /// <summary>
        /// Same restore steps as the tray double-click.
        /// </summary>
        private void 显示窗口ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Show();
            this.ShowInTaskbar = true;
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// The tray menu items check IsProcessRun first and then reuse the button handlers, which
        /// update the buttons through Invoke.
        /// </summary>
        private void 开启服务器ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(!Server.IsProcessRun())
            {
                button_serverRun_Click(null, null);
            }
        }

        private void 关闭服务器ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Server.IsProcessRun())
            {
                button_serverStop_Click(null, null);
            }
        }

        private void 重启服务器ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Server.IsProcessRun())
            {
                button_serverRest_Click(null, null);
            }
        }

        /// <summary>
        /// With no server process running the program exits at once; otherwise it asks the server
        /// to stop and leaves the exit to Th_AutoClose.
        /// </summary>
        private void 关闭服务器并退出程序ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Server.IsProcessRun())
            {
                notifyIcon1.Icon = null;
                Environment.Exit(0);
                return;
            }
            notifyIcon1.ShowBalloonTip(1000, "提示", "服务器关闭中...请稍等片刻", ToolTipIcon.Info);
            button_serverStop_Click(null,null);
            new Thread(new ThreadStart(Th_AutoClose)).Start();
        }

        /// <summary>
        /// Polls 21 times, for i = 0 to 20, one second apart, so it waits about 21 seconds. As soon
        /// as the process is gone it shows a balloon, waits one more second and exits; if the wait
        /// runs out it shows a timeout balloon and the program keeps running.
        /// </summary>
        private void Th_AutoClose()
        {
            
            for(int i= 0;i<=20;i++)
            {
                Thread.Sleep(1000);
                if(!Server.IsProcessRun())
                {
                    notifyIcon1.ShowBalloonTip(1000, "提示", "服务器已关闭，程序即将退出", ToolTipIcon.Info);
                    Thread.Sleep(1000);
                    notifyIcon1.Icon = null;
                    Environment.Exit(0);
                }
            }
            notifyIcon1.ShowBalloonTip(1000, "提示", "服务器关闭超时，未能正确退出，请手动关闭服务器再退出程序。", ToolTipIcon.Error);
        }

        /// <summary>
        /// Opens the folder where deleted plugins are moved, creating it first if needed.
        /// </summary>
        private void 插件回收站ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(Application.StartupPath + "\\server\\plugins\\remove\\"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\server\\plugins\\remove\\");
            }
            Process.Start(Application.StartupPath + "\\server\\plugins\\remove\\");
        }

        /// <summary>
        /// Opens the folder where deleted mods are moved, creating it first if needed.
        /// </summary>
        private void mOD回收站ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(Application.StartupPath + "\\server\\mods\\remove\\"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\server\\mods\\remove\\");
            }
            Process.Start(Application.StartupPath + "\\server\\mods\\remove\\");
        }
    }
}
