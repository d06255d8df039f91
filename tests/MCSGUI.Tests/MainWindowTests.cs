/*
 * Drives the main window through the shared Gui fixture. It checks the startup state: the tab
 * count, the notice in the status bar, the two menu messages, and hiding to the tray and coming
 * back. It checks that the private th_showInfo loop keeps running when the IP page answers without
 * quotes. It takes one server through start, commands, command history, the refused close,
 * restart, stop and forced close. Every test here uses the same window and server directory, so
 * each one leaves the server stopped.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MCSGUI.Tests
{
    /// <summary>
    /// Tests in this collection get one shared Gui instance and run one after another, never in
    /// parallel with each other.
    /// </summary>
    [Collection("gui")]
    public class MainWindowTests
    {
        readonly Gui gui;
        public MainWindowTests(Gui gui) { this.gui = gui; }

        [Fact]
        public void StartsWithTabsNoticeAndTray()
        {
            Assert.Equal(6, gui.Ui(() => gui.Get<TabControl>("tabControl1").TabPages.Count));
            // The status label is filled in the background, so the notice is polled for up to the
            // default 20 s.
            Assert.True(Gui.WaitFor(() => gui.Ui(() => gui.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text).Contains("[公告]")));
            // Single() checks that exactly one message box was shown; with nothing queued, the
            // fixture answers it with Yes.
            Assert.Contains("停止维护", gui.Click("检查更新ToolStripMenuItem_Click").Single());
            Assert.Contains("src", gui.Click("软件源码ToolStripMenuItem_Click").Single());

            // Minimising is expected to hide the window, leaving only the tray icon; the failure
            // text reports the state the window reached.
            gui.Ui(() => gui.Main.WindowState = FormWindowState.Minimized);
            Assert.True(Gui.WaitFor(() => !gui.Ui(() => gui.Main.Visible), 5000), "STATE " + gui.Ui(() => gui.Main.WindowState));
            gui.Click("显示窗口ToolStripMenuItem_Click");
            Assert.True(gui.Ui(() => gui.Main.Visible && gui.Main.WindowState == FormWindowState.Normal));
        }

        [Fact]
        public void StatusBarSurvivesAnIpPageWithoutQuotes()
        {
            // Port 0 lets the system pick a free loopback port, which the proxy below points at.
            var page = new TcpListener(IPAddress.Loopback, 0);
            page.Start();
            new Thread(() =>
            {
                try
                {
                    // Serves every connection the same reply until page.Stop ends the accept loop
                    // by making AcceptTcpClient throw.
                    while (true)
                        using (var c = page.AcceptTcpClient())
                        {
                            var s = c.GetStream();
                            // One read takes in the request, which is never parsed.
                            s.Read(new byte[4096], 0, 4096);
                            // Content-Length 9 is the length of the unquoted body 127.0.0.1.
                            byte[] b = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 9\r\n\r\n127.0.0.1");
                            s.Write(b, 0, b.Length);
                        }
                }
                catch { }
            }) { IsBackground = true }.Start();
            IWebProxy saved = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)page.LocalEndpoint).Port);
            Exception error = null;
            var th = new Thread(() =>
            {
                // Runs the private method on this background thread; an exception thrown inside it
                // comes back wrapped by reflection and is kept in error.
                try { typeof(Window_Main).GetMethod("th_showInfo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gui.Main, null); }
                catch (Exception e) { error = e; }
            }) { IsBackground = true };
            try
            {
                th.Start();
                // After 3 s the method must not have thrown and must still be running, i.e. its
                // loop survived the unquoted answer.
                Thread.Sleep(3000);
                Assert.Null(error);
                Assert.True(th.IsAlive);
            }
            finally
            {
                th.Abort();
                page.Stop();
                WebRequest.DefaultWebProxy = saved;
            }
        }

        [Fact]
        public void ServerStartsTalksRestartsAndStops()
        {
            gui.InstallServer();
            // Clearing the console makes the count of "Done (" below start from zero.
            gui.Ui(() => gui.Get<TextBox>("textBox_serverInfo").Text = "");
            try
            {
                gui.StartServer();
                Assert.Contains("Done (", gui.Console);
                Assert.True(gui.Ui(() => gui.Get<Button>("button_serverStop").Enabled && !gui.Get<Button>("button_serverRun").Enabled));
                Assert.True(Gui.WaitFor(() => gui.Ui(() => gui.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text).Contains("服务器版本:1.7.10-stub")));

                var box = gui.Ui(() => gui.Get<TextBox>("textBox_sendServer"));
                // Each command is typed into the box and sent as a Return key-up, passed as the
                // handler's event args.
                foreach (string cmd in new[] { "list", "say hi" })
                {
                    gui.Ui(() => box.Text = cmd);
                    gui.Run("textBox_sendServer_KeyUp", new KeyEventArgs(Keys.Return));
                }
                Assert.True(Gui.WaitFor(() => gui.Console.Contains("players online") && gui.Console.Contains("[Server] hi")), gui.Console);
                // Up walks the history from the newest command back: first "say hi", then "list".
                gui.Run("textBox_sendServer_KeyUp", new KeyEventArgs(Keys.Up));
                Assert.Equal("say hi", gui.Ui(() => box.Text));
                gui.Run("textBox_sendServer_KeyUp", new KeyEventArgs(Keys.Up));
                Assert.Equal("list", gui.Ui(() => box.Text));

                // Cancel starts false; the handler must set it and show one message while the
                // server runs.
                var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
                Assert.Contains("请先关闭服务器", gui.Run("Window_Main_FormClosing", closing).Single());
                Assert.True(closing.Cancel);

                gui.Click("button_serverRest_Click");
                // Splitting on "Done (" gives 3 parts once it appears twice: one for the first
                // start and one for the restart.
                Assert.True(Gui.WaitFor(() => gui.Console.Split(new[] { "Done (" }, StringSplitOptions.None).Length == 3 && gui.Server.IsRun()), gui.Console);
                Assert.True(gui.Ui(() => gui.Get<Button>("button_serverRest").Enabled));

                gui.Click("button_serverStop_Click");
                Assert.True(Gui.WaitFor(() => gui.Console.Contains("服务器已正常关闭")), gui.Console);
                Assert.True(gui.Ui(() => gui.Get<Button>("button_serverRun").Enabled));

                gui.Server.Restart(); // asked while stopped: must not restart the next run
                gui.StartServer();
                // The forced close asks first; Yes is queued to confirm it.
                gui.Click("button_serverClose_Click", DialogResult.Yes);
                Assert.True(Gui.WaitFor(() => gui.Console.Contains("强制关闭或崩溃")), gui.Console);
            }
            finally { gui.StopServer(); }
        }
    }
}
