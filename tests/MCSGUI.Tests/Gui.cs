using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MCSGUI.Tests
{
    /// <summary>
    /// Collection fixture: a single Gui is built for every test in "gui".
    /// </summary>
    [CollectionDefinition("gui")]
    public class GuiCollection : ICollectionFixture<Gui> { }

    /// <summary>
    /// Runs Window_Main on its own UI thread, as Program.Main does, with the web stand-in behind the proxy,
    /// and answers the dialogs the program opens: message boxes (recorded), file and folder dialogs, own forms.
    /// </summary>
    public sealed class Gui : IDisposable
    {
        public static readonly string Dir = Application.StartupPath;
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        public Window_Main Main;
        public readonly List<string> Messages = new List<string>();
        public readonly List<string> WebLog = new List<string>();
        public readonly int WebPort = FreePort();
        readonly Queue<object> answers = new Queue<object>();
        readonly Process web;
        bool inAct;

        public Gui()
        {
            // Leftovers from earlier runs are removed before the window loads its config.
            foreach (string d in new[] { "server", "Task", "地图备份" })
                if (Directory.Exists(Path.Combine(Dir, d))) Directory.Delete(Path.Combine(Dir, d), true);
            File.Delete(Path.Combine(Dir, "config.ini"));

            // The port is passed on the command line; its output is gathered in WebLog.
            web = Process.Start(new ProcessStartInfo("java", "WebStub.java " + WebPort) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Dir });
            web.OutputDataReceived += (s, e) => { if (e.Data != null) lock (WebLog) WebLog.Add(e.Data); };
            web.BeginOutputReadLine();
            Assert.True(WaitFor(() => WebLog.Any(l => l.Contains("listening")), 60000), "web stand-in did not start");
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + WebPort);
            // https addresses reach the stand-in, which answers with the certificate it made: trust that one here
            var standIn = new X509Certificate2(Path.Combine(Dir, "webstub.crt"));
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => e == SslPolicyErrors.None || c.GetCertHashString() == standIn.GetCertHashString();

            var shown = new ManualResetEvent(false);
            // Windows Forms, dialogs and the clipboard need an STA thread. As a background thread
            // it does not keep the test process alive.
            var ui = new Thread(() =>
            {
                Main = new Window_Main();
                // This timer lives on the UI thread and keeps ticking inside modal loops, so
                // dialogs opened by a handler get answered every 50 ms.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) => Answer();
                timer.Start();
                Main.Shown += (s, e) => shown.Set();
                Application.Run(Main);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(60000), "main window did not show");
        }

        public void Dispose()
        {
            try { Server.Close(); } catch { }
            try { web.Kill(); } catch { }
            // the tray icon's finalizer would fail while the test domain unloads
            Ui(() => { Get<NotifyIcon>("notifyIcon1").Dispose(); return 0; });
        }

        public MCServer Server => Get<MCServer>("Server");

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static bool WaitFor(Func<bool> cond, int ms = 20000)
        {
            for (var sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < ms; Thread.Sleep(50))
                if (cond()) return true;
            // One last check after the time is up, so a late success still counts.
            return cond();
        }

        /// <summary>Runs f on the UI thread.</summary>
        public T Ui<T>(Func<T> f) => (T)Main.Invoke(f);

        /// <summary>
        /// Any reaches private fields of the window.
        /// </summary>
        public T Get<T>(string field) => (T)typeof(Window_Main).GetField(field, Any).GetValue(Main);

        public string Console => Ui(() => Get<TextBox>("textBox_serverInfo").Text);

        /// <summary>
        /// Calls a Window_Main handler on the UI thread; the script answers the dialogs it opens, in order:
        /// a DialogResult for a message box (Yes when none is queued), a path for a file or folder dialog,
        /// a Func&lt;Form, bool&gt; for a form of the program (called until it returns true).
        /// Returns the texts of the message boxes shown.
        /// </summary>
        public List<string> Run(string handler, object args, params object[] script)
        {
            lock (answers)
            {
                // Answers left from an earlier call are dropped.
                answers.Clear();
                foreach (object a in script) answers.Enqueue(a);
            }
            lock (Messages) Messages.Clear();
            // Invoke blocks until the handler returns, including any modal dialogs it opens.
            Ui<object>(() => typeof(Window_Main).GetMethod(handler, Any).Invoke(Main, new[] { null, args }));
            lock (Messages) return new List<string>(Messages);
        }

        public List<string> Click(string handler, params object[] script) => Run(handler, EventArgs.Empty, script);

        T Next<T>() where T : class
        {
            lock (answers)
                return answers.Count > 0 && answers.Peek() is T ? (T)answers.Dequeue() : null;
        }

        void Answer()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (f == Main || !f.Visible) continue;
                object owner = f.GetType().GetField("owner", Any)?.GetValue(f);
                // Message boxes are found by the internal form type name and their text field.
                if (f.GetType().Name == "MessageBoxForm")
                {
                    lock (Messages) Messages.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                    // Yes is the default when no DialogResult is next in the queue.
                    DialogResult r = DialogResult.Yes;
                    lock (answers)
                        if (answers.Count > 0 && answers.Peek() is DialogResult) r = (DialogResult)answers.Dequeue();
                    f.DialogResult = r;
                }
                else if (owner is FileDialog fd)
                {
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(fd)).Text = Next<string>();
                    ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(fd)).PerformClick();
                }
                else if (owner is FolderBrowserDialog fb)
                {
                    fb.SelectedPath = Next<string>();
                    f.DialogResult = DialogResult.OK;
                }
                else if (!inAct && f.Modal)
                {
                    Func<Form, bool> act;
                    lock (answers) act = answers.Count > 0 ? answers.Peek() as Func<Form, bool> : null;
                    if (act == null) continue;
                    inAct = true;
                    try
                    {
                        // An act stays queued until it returns true, so it is retried on every
                        // tick.
                        if (act(f)) lock (answers) answers.Dequeue();
                    }
                    finally { inAct = false; }
                }
            }
        }

        /// <summary>Installs the stand-in server through 安装服务端 and sets a free port through 服务器设置.</summary>
        public int InstallServer()
        {
            // Yes confirms that the old server folder is wiped.
            Click("button_installServer_Click", DialogResult.Yes, Path.Combine(Dir, "mcserver-stub.jar"));
            int port = FreePort();
            Ui(() => { ((MCServerSet)Get<PropertyGrid>("propertyGrid1").SelectedObject).serverport = (ushort)port; return 0; });
            Click("button_saveServerSet_Click");
            return port;
        }

        public void StartServer()
        {
            if (!File.Exists(Path.Combine(Dir, "server", "Start.jar"))) InstallServer();
            Click("button_serverRun_Click");
            Assert.True(WaitFor(() => Server.IsRun()), Console);
        }

        public void StopServer()
        {
            Server.Close();
            // Waits for the process to end and the run button to come back.
            Assert.True(WaitFor(() => !Server.IsProcessRun() && Ui(() => Get<Button>("button_serverRun").Enabled)));
        }

        /// <summary>Reads a field of any form.</summary>
        public static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, Any).GetValue(form);

        /// <summary>Calls a private handler of any form with (null, EventArgs.Empty).</summary>
        public static void Call(object form, string handler) => form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty });
    }
}
