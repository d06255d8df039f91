/*
 * Dialog that estimates how many players the configured memory limit can hold. On load it starts a
 * worker thread that reads MaxMemory in MB from config.ini, chooses one of three messages, and
 * hands the text to the UI thread. Closing the form aborts the worker.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace MCSGUI
{
    public partial class Window_PlayerTest : Form
    {
        /// <summary>
        /// 服务端自身运行所需的基础内存(MB)
        /// </summary>
        private const int SERVER_BASE_MEMORY = 512;
        /// <summary>
        /// 每名玩家大约占用的内存(MB)
        /// </summary>
        private const int MEMORY_PER_PLAYER = 50;

        Thread th;
        public Window_PlayerTest()
        {
            InitializeComponent();
        }
        private void Window_PlayerTest_Load(object sender, EventArgs e)
        {
            th = new Thread(new ThreadStart(Test));
            th.Start();
        }
        delegate void SetTextEventHandle(string text);
        void SetTextBox(string text)
        {
            textBox1.Text = text;
        }
        /// <summary>
        /// 根据最大内存(MB)估算可承载人数
        /// </summary>
        internal static int EstimatePlayers(int maxMemory)
        {
            // Memory at or below the base leaves no room for players.
            if (maxMemory <= SERVER_BASE_MEMORY)
            {
                return 0;
            }
            // Integer division rounds down, e.g. 1024 MB gives (1024 - 512) / 50 = 10.
            return (maxMemory - SERVER_BASE_MEMORY) / MEMORY_PER_PLAYER;
        }
        private void Test()
        {
            int maxMemory;
            // A missing or non-numeric value becomes 0, which selects the not-configured message.
            if (!int.TryParse(WinAPI.GetPrivateProfileString(Application.StartupPath + "\\config.ini", "config", "MaxMemory", "0"), out maxMemory))
            {
                maxMemory = 0;
            }
            string text;
            if (maxMemory <= 0)
            {
                text = "检测状态:未设置服务端最大内存\r\n\r\n请先在 软件设置 选项卡中设置服务端可使用的最大内存(最大内存)，再进行本检测。";
            }
            else if (maxMemory <= SERVER_BASE_MEMORY)
            {
                text = "检测状态:检测完毕\r\n\r\n服务端可使用的最大内存:" + maxMemory + "MB\r\n服务端自身运行约需" + SERVER_BASE_MEMORY + "MB内存，当前最大内存过小，预计可承载人数:0人\r\n\r\n检测建议:请在 软件设置 选项卡中调大最大内存。";
            }
            else
            {
                text = "检测状态:检测完毕\r\n\r\n服务端可使用的最大内存:" + maxMemory + "MB\r\n预计可承载人数:约" + EstimatePlayers(maxMemory) + "人\r\n\r\n提示:本结果仅为粗略估算，插件/MOD越多承载越少。";
            }
            try
            {
                // The text box may only be touched on the UI thread, so the update goes through
                // Invoke; if the form is already gone the exception is ignored.
                textBox1.Invoke(new SetTextEventHandle(SetTextBox), text);
            }
            catch
            {
            }
        }

        private void Window_PlayerTest_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Stops the worker if it is still running; exceptions here are ignored.
                th.Abort();
            }
            catch
            {
            }
        }

    }
}
