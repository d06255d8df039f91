using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace MCSGUI.Tests
{
    /// <summary>Scheduled tasks, IP, dynamic DNS, server checks, player manager and the start refusals.</summary>
    [Collection("gui")]
    public class OnlineTests
    {
        readonly Gui gui;
        public OnlineTests(Gui gui) { this.gui = gui; }

        static string InDir(params string[] parts) => Path.Combine(new[] { Gui.Dir }.Concat(parts).ToArray());

        /// <summary>
        /// Renders each item as its subitem texts joined by commas, e.g. "Alex,否,生存", so a whole
        /// list compares as a string array.
        /// </summary>
        static string[] Rows(ListView list) => list.Items.Cast<ListViewItem>()
            .Select(i => string.Join(",", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();

        static void Select(ListView list, Func<ListViewItem, bool> which)
        {
            // Sets every item, so items that do not match are deselected.
            foreach (ListViewItem i in list.Items) i.Selected = which(i);
        }

        /// <summary>
        /// Does the work on the open form from its message loop, not from the timer that answers the dialogs
        /// (under Mono that timer does not tick again while its handler runs, so a message box opened there would hang).
        /// </summary>
        static Func<Form, bool> Posted(Action<Form> work) => f =>
        {
            // True is returned before the work runs, so the entry is dequeued at once, and message
            // boxes the work opens take the next queued answers.
            f.BeginInvoke((Action)(() => work(f)));
            return true;
        };

        /// <summary>Fills Window_addTask (a command, or the fixed event at index fixedEvent) and presses 确定 once per period.</summary>
        static Func<Form, bool> AddTask(string command, int fixedEvent, params string[] periods) => Posted(f =>
        {
            Gui.Field<RadioButton>(f, command == null ? "radioButton_event" : "radioButton_command").Checked = true;
            if (command == null) Gui.Field<ComboBox>(f, "comboBox_event").SelectedIndex = fixedEvent;
            else Gui.Field<TextBox>(f, "textBox_command").Text = command;
            // One click per period. With "", "abc", "0" and "1", the first three are refused and
            // only "1" adds a task.
            foreach (string p in periods)
            {
                Gui.Field<TextBox>(f, "textBox_time").Text = p;
                Gui.Call(f, "button_ok_Click");
            }
        });

        /// <summary>Waits for a result in the dialog's textBox1 (at most 30 s), keeps it and closes the dialog.</summary>
        static Func<Form, bool> Result(Action<string> keep, params string[] ends)
        {
            // The clock starts when the script is built, before the handler is called, so the 30 s
            // limit covers the whole step.
            var sw = Stopwatch.StartNew();
            return f =>
            {
                string text = Gui.Field<TextBox>(f, "textBox1").Text;
                // Returning false leaves this entry queued, so the fixture calls it again on its
                // next 50 ms tick.
                if (!ends.Any(text.Contains) && sw.ElapsedMilliseconds < 30000) return false;
                keep(text);
                f.Close();
                return true;
            };
        }

        /// <summary>Closes a form the step should not have opened, keeping its name, so that the test fails instead of hanging.</summary>
        static Func<Form, bool> CloseAny(List<string> opened) => f =>
        {
            // The name is kept so the test can assert that nothing was opened.
            opened.Add(f.Name);
            f.Close();
            return true;
        };

        string ConsoleAfter(int mark)
        {
            string c = gui.Console;
            // Returns the text after the mark; if the console has since become shorter than the
            // mark, the whole text is returned.
            return c.Length >= mark ? c.Substring(mark) : c;
        }

        void ClearTasks()
        {
            // Task files are removed first so that InitTask reloads an empty task set.
            if (Directory.Exists(InDir("Task"))) foreach (string f in Directory.GetFiles(InDir("Task"))) File.Delete(f);
            gui.Get<MCSTask>("Task").InitTask();
        }

        static void DeleteBackups()
        {
            if (Directory.Exists(InDir("地图备份"))) Directory.Delete(InDir("地图备份"), true);
        }

        [Fact]
        public void TasksAreAddedRunAndDeleted()
        {
            ClearTasks();
            DeleteBackups();
            gui.InstallServer();
            var tabs = gui.Get<TabControl>("tabControl1");
            try
            {
                gui.StartServer();
                gui.Ui(() => tabs.SelectedTab = gui.Get<TabPage>("tabPage_serverTask"));
                var refused = gui.Click("toolStripMenuItem6_Click", AddTask("say 定时", 0, "", "abc", "0", "1"));
                // The refusals for "", "abc" and "0" show as three message boxes.
                Assert.Equal(3, refused.Count(m => m.Contains("请输入正确的重复周期")));
                gui.Click("toolStripMenuItem6_Click", AddTask(null, 3, "1"));
                var list = gui.Get<ListView>("listView_Task");
                // Sorted because only the set of rows is checked, not their order.
                Assert.Equal(new[] { "1,执行指定命令[say 定时],1分钟", "2,备份地图,1分钟" }, gui.Ui(() => Rows(list)).OrderBy(r => r));

                var task = gui.Get<MCSTask>("Task");
                task.InitTask();
                // Both tasks have a 1-minute period and run at minute 1: the say command and the
                // map backup.
                task.RunTask(1);
                Assert.True(Gui.WaitFor(() => gui.Console.Contains("[Server] 定时")), gui.Console);
                Assert.Contains(Directory.GetDirectories(InDir("地图备份")), d => Directory.Exists(Path.Combine(d, "world", "region")));

                // Selects only the command task, so the delete below removes just that row.
                gui.Ui(() => { Select(list, i => i.SubItems[1].Text.StartsWith("执行指定命令")); return 0; });
                gui.Click("toolStripMenuItem7_Click");
                Assert.Equal(new[] { "2,备份地图,1分钟" }, gui.Ui(() => Rows(list)));
                // No output cannot be waited for, so markers are sent before and after the run;
                // once the end marker shows, the text from the last "[Server] 标记" on must lack
                // "[Server] 定时".
                gui.Server.SendMessage("say 标记");
                Assert.True(Gui.WaitFor(() => gui.Console.Contains("[Server] 标记")));
                task.InitTask();
                task.RunTask(1);
                gui.Server.SendMessage("say 结束");
                Assert.True(Gui.WaitFor(() => gui.Console.Contains("[Server] 结束")));
                string after = gui.Console.Substring(gui.Console.LastIndexOf("[Server] 标记"));
                Assert.DoesNotContain("[Server] 定时", after);
            }
            finally
            {
                // Switches back to the first tab for the tests that follow.
                gui.Ui(() => tabs.SelectedIndex = 0);
                ClearTasks();
                DeleteBackups();
                gui.StopServer();
            }
        }

        [Fact]
        public void StopTaskRunsOnlyOnItsMinuteAndStopsServer()
        {
            ClearTasks();
            gui.InstallServer();
            try
            {
                gui.StartServer();
                // Fixed event 0 with a 5-minute period; the test expects it to stop the server.
                gui.Click("toolStripMenuItem6_Click", AddTask(null, 0, "5"));
                var task = gui.Get<MCSTask>("Task");
                task.InitTask();
                int mark = gui.Console.Length;
                // Minute 3 is not on the 5-minute period, so the server must keep running; the
                // echo of "say 仍在运行" after the mark proves it.
                task.RunTask(3);
                gui.Server.SendMessage("say 仍在运行");
                Assert.True(Gui.WaitFor(() => ConsoleAfter(mark).Contains("[Server] 仍在运行")), gui.Console);

                // The run at minute 5 goes on its own thread, and Join limits it to 10 s so a hang
                // fails the test instead of blocking it.
                var loop = new Thread(() => task.RunTask(5));
                loop.Start();
                Assert.True(loop.Join(10000));
                Assert.True(Gui.WaitFor(() => ConsoleAfter(mark).Contains("服务器已正常关闭")), gui.Console);
                Assert.False(gui.Server.IsProcessRun());
            }
            finally
            {
                ClearTasks();
                gui.StopServer();
            }
        }

        [Fact]
        public void ShowsPublicIpOrSaysItCannot()
        {
            Assert.Contains("[127.0.0.1]", gui.Click("查看服务器IPToolStripMenuItem_Click", DialogResult.No).Single());

            IWebProxy saved = WebRequest.DefaultWebProxy;
            // The port was freed and nothing listens on it, so every address lookup fails.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Gui.FreePort());
            try
            {
                // Three answers are queued for the boxes shown on the failure path, and the first
                // box must report the failure.
                var msgs = gui.Click("查看服务器IPToolStripMenuItem_Click", DialogResult.OK, DialogResult.OK, DialogResult.No);
                Assert.Contains("未能获取到IP地址", msgs.First());
                Assert.DoesNotContain(msgs, m => m.Contains("[127.0.0.1]"));
            }
            finally { WebRequest.DefaultWebProxy = saved; }
        }

        [Fact]
        public void DynamicDnsIsSavedAndUpdatedWhenServerStarts()
        {
            string hostSeen = null;
            int typeSeen = -1;
            // Records what the dialog shows on opening, then fills it and saves; with tryEmpty it
            // first saves an empty hostname to get the refusal.
            Func<Form, bool> Dns(int type, string user, string host, bool tryEmpty) => Posted(f =>
            {
                hostSeen = Gui.Field<TextBox>(f, "textBox_hostname").Text;
                typeSeen = Gui.Field<ComboBox>(f, "comboBox_type").SelectedIndex;
                Gui.Field<CheckBox>(f, "checkBox_use").Checked = true;
                Gui.Field<ComboBox>(f, "comboBox_type").SelectedIndex = type;
                Gui.Field<TextBox>(f, "textBox_username").Text = user;
                Gui.Field<TextBox>(f, "textBox_password").Text = "secret";
                if (tryEmpty)
                {
                    Gui.Field<TextBox>(f, "textBox_hostname").Text = "";
                    Gui.Call(f, "button_save_Click");
                }
                Gui.Field<TextBox>(f, "textBox_hostname").Text = host;
                Gui.Call(f, "button_save_Click");
            });
            bool Logged(string line) { lock (gui.WebLog) return gui.WebLog.Any(l => l.Contains(line) && l.EndsWith("over https")); }

            gui.InstallServer();
            try
            {
                // The first message is the refusal of the empty hostname, and the last confirms
                // the save.
                var msgs = gui.Click("动态DNSToolStripMenuItem_Click", Dns(0, "alice", "mc.pubyun.test", true));
                Assert.Contains("请完整填写", msgs.First());
                Assert.Contains("设置已保存", msgs.Last());
                gui.StartServer();
                Assert.True(Gui.WaitFor(() => Logged("update PubYun host=mc.pubyun.test user=alice")), string.Join("\n", gui.WebLog));
                Assert.True(Gui.WaitFor(() => gui.Ui(() => gui.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text).Contains("IP:127.0.0.1")));
                gui.StopServer();

                gui.Click("动态DNSToolStripMenuItem_Click", Dns(1, "bob", "mc.oray.test", false));
                // The second opening shows the first saved settings: the PubYun host and type 0.
                Assert.Equal("mc.pubyun.test", hostSeen);
                Assert.Equal(0, typeSeen);
                gui.StartServer();
                Assert.True(Gui.WaitFor(() => Logged("update Oray host=mc.oray.test user=bob")), string.Join("\n", gui.WebLog));
            }
            finally
            {
                // Turns DNS use off in config.ini so later server starts send no updates.
                WinAPI.WritePrivateProfileString(InDir("config.ini"), "DNS", "Use", "false");
                gui.StopServer();
            }
        }

        [Fact]
        public void ServerCheckPassesOnlyWhileServerRuns()
        {
            gui.InstallServer();
            string text = null;
            try
            {
                // Stops polling on either ending; with no server running the check must fail at
                // the local connection.
                gui.Click("检测无法进入服务器ToolStripMenuItem_Click", Result(t => text = t, "检测完毕", "检测已全部通过"));
                Assert.StartsWith("无法连接到本地服务器", text);
                gui.StartServer();
                gui.Click("检测无法进入服务器ToolStripMenuItem_Click", Result(t => text = t, "检测完毕", "检测已全部通过"));
                Assert.StartsWith("检测已全部通过", text);
            }
            finally { gui.StopServer(); }
        }

        [Fact]
        public void PlayerManagerInstallsPluginListsAndManagesPlayers()
        {
            int port = gui.InstallServer();
            var players = new List<TcpClient>();
            try
            {
                // With server null, the form shows a message and never starts TH_ShowPlayerInfo;
                // the fixture's timer answers that box during ShowDialog.
                Window_PlayerManager.server = null;
                var alone = gui.Ui(() => { var f = new Window_PlayerManager(); f.ShowDialog(); return f; });
                lock (gui.Messages) Assert.Contains(gui.Messages, m => m.Contains("请在创建窗体前给server字段赋值"));
                Assert.Null(Gui.Field<Thread>(alone, "TH_ShowPlayerInfo"));

                gui.StartServer();
                var opened = new List<string>();
                // Yes confirms the plugin install; CloseAny catches any form that opens, although
                // none should before a restart.
                var msgs = gui.Click("玩家管理ToolStripMenuItem_Click", DialogResult.Yes, CloseAny(opened));
                Assert.Contains("是否安装", msgs.First());
                Assert.Contains("请先重启服务器", msgs.Last());
                Assert.Empty(opened);
                // The restart loads the installed plugin.
                gui.StopServer();
                gui.StartServer();
                foreach (string name in new[] { "Alex", "Steve" })
                {
                    // Each client connects to the server port and writes its name, and the stub
                    // logs it as joined.
                    var c = new TcpClient("127.0.0.1", port);
                    players.Add(c);
                    var w = new StreamWriter(c.GetStream());
                    w.WriteLine(name);
                    w.Flush();
                    Assert.True(Gui.WaitFor(() => gui.Console.Contains(name + " joined the game")), gui.Console);
                }

                var seen = new List<string[]>();
                string label = null;
                var sw = Stopwatch.StartNew();
                Func<Form, bool> manage = f =>
                {
                    var list = Gui.Field<ListView>(f, "listView_player");
                    // Polls until both players are listed, or 30 s have passed.
                    if (list.Items.Count < 2 && sw.ElapsedMilliseconds < 30000) return false;
                    label = Gui.Field<Label>(f, "label1").Text;
                    seen.Add(Rows(list));
                    // Rows are kept after each step: Alex becomes OP, then creative, Steve is
                    // kicked and Alex is banned, ending with an empty list in seen[4].
                    foreach (var step in new[] { ("Alex", "设为OP"), ("Alex", "设为创造"), ("Steve", "踢出服务器"), ("Alex", "封禁此人") })
                    {
                        Select(list, i => i.Text == step.Item1);
                        Gui.Call(f, step.Item2 + "ToolStripMenuItem_Click");
                        seen.Add(Rows(list));
                    }
                    f.Close();
                    return true;
                };
                gui.Click("玩家管理ToolStripMenuItem_Click", manage);

                Assert.Equal("服务器版本:1.7.10-stub\n\n在线人数:2/20", label);
                Assert.Equal(new[] { "Alex,否,生存", "Steve,否,生存" }, seen[0]);
                Assert.Equal(new[] { "Alex,是,生存", "Steve,否,生存" }, seen[1]);
                Assert.Equal(new[] { "Alex,是,创造", "Steve,否,生存" }, seen[2]);
                Assert.Equal(new[] { "Alex,是,创造" }, seen[3]);
                Assert.Empty(seen[4]);
            }
            finally
            {
                // Closes the player sockets before the server stops.
                players.ForEach(p => p.Close());
                gui.StopServer();
            }
        }

        [Fact]
        public void OutdatedHelperPluginIsUpgradedOnlyWhileServerIsStopped()
        {
            gui.InstallServer();
            string jar = InDir("server", "plugins", "mcsgui_manager.jar");
            Directory.CreateDirectory(Path.GetDirectoryName(jar));
            // Writes a jar holding only a plugin.yml with version 1.0, an older plugin for the
            // handler to find.
            using (var z = new ZipOutputStream(File.Create(jar)))
            {
                z.PutNextEntry(new ZipEntry("plugin.yml"));
                byte[] yml = Encoding.UTF8.GetBytes("name: mcsgui_manager\nversion: 1.0\n");
                z.Write(yml, 0, yml.Length);
            }
            // old shows that the jar is untouched while the server runs; plus is the content
            // expected after the upgrade.
            byte[] old = File.ReadAllBytes(jar), plus = File.ReadAllBytes(InDir("mcsgui_manager.plus"));
            var opened = new List<string>();
            try
            {
                gui.StartServer();
                // While the server runs the handler only reports that an upgrade is needed: it
                // opens no form and leaves the jar unchanged.
                Assert.Contains("需要升级", gui.Click("玩家管理ToolStripMenuItem_Click", CloseAny(opened)).Single());
                Assert.Empty(opened);
                Assert.Equal(old, File.ReadAllBytes(jar));
                gui.StopServer();

                // With the server stopped the jar is replaced, then the handler says the server
                // must be started.
                var msgs = gui.Click("玩家管理ToolStripMenuItem_Click");
                Assert.Contains("插件自动升级成功", msgs.First());
                Assert.Contains("请先开启服务器", msgs.Last());
                Assert.Equal(plus, File.ReadAllBytes(jar));
            }
            finally { gui.StopServer(); }
        }

        [Fact]
        public void PlayerTestEstimatesFromMaxMemory()
        {
            string text = null;
            var memory = gui.Get<TextBox>("textBox_MaxMemory");
            // Each case saves a maximum memory in MB, then runs the test: 2048 gives about 30, 512
            // gives 0, and 0 asks for the setting.
            foreach (var (mb, expected) in new[] { ("2048", "预计可承载人数:约30人"), ("512", "预计可承载人数:0人"), ("0", "请先在 软件设置 选项卡中设置") })
            {
                gui.Ui(() => memory.Text = mb);
                Assert.Contains("设置已保存", gui.Click("button_saveMemory_Click").Single());
                gui.Click("检测承载人数测试ToolStripMenuItem_Click", Result(t => text = t, "检测完毕", "未设置"));
                Assert.Contains(expected, text);
            }
        }

        [Fact]
        public void StartAndRestartAreRefusedWhenTheyCannotWork()
        {
            int port = gui.InstallServer();
            try
            {
                // Listening on every address at the server's port keeps the port busy; it is
                // released in finally even if the assertion fails.
                var busy = new TcpListener(IPAddress.Any, port);
                busy.Start();
                try { Assert.Contains("服务器端口被占用", gui.Click("button_serverRun_Click").Single()); }
                finally { busy.Stop(); }
                Assert.False(gui.Server.IsProcessRun());

                // The start shows no message, and the check below requires it to be unfinished
                // when 重启 is tried.
                Assert.Empty(gui.Click("button_serverRun_Click"));
                Assert.False(gui.Server.IsRun(), "the server finished starting before 重启 could be tried");
                var refused = gui.Click("button_serverRest_Click");
                Assert.Contains("请先等待服务端运行后再重启", refused.Single());
                Assert.True(Gui.WaitFor(() => gui.Server.IsRun()));
                gui.StopServer();

                // Without Start.jar the run handler reports no installed server, and the fixture's
                // StartServer installs again next time.
                File.Delete(InDir("server", "Start.jar"));
                Assert.Contains("服务端尚未安装", gui.Click("button_serverRun_Click").Single());
                Assert.False(gui.Server.IsProcessRun());
            }
            finally { gui.StopServer(); }
        }
    }
}
