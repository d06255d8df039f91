using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;

namespace MCSGUI
{
    public partial class Window_serverCheck : Form
    {
        Thread th;
        public Window_serverCheck()
        {
            InitializeComponent();
        }
        private void Window_serverCheck_Load(object sender, EventArgs e)
        {
            th = new Thread(new ThreadStart(Check));
            th.Start();
        }
        delegate void SetTextEventHandle(string text);
        void SetTextBox(string text)
        {
            textBox1.Text = text;
        }
        /// <summary>
        /// Takes the port from server-port in server/server.properties and falls back to 25565 when
        /// the value is missing or not a number. If the local connection fails, the check ends with
        /// a hint to start the server. Only after it succeeds is the public IP fetched over HTTP
        /// and tried on the same port. The all-passed advice appears only when both connections
        /// succeed.
        /// </summary>
        private void Check()
        {
            textBox1.Invoke(new SetTextEventHandle(SetTextBox), "检测状态:正在检测本地IP连接状态...");
            int port;
            MCconfig mcc = new MCconfig();
            mcc.Init(Application.StartupPath + "\\server\\server.properties");
            try
            {
                port = Int32.Parse(mcc.GetString("server-port"));
            }
            catch
            {
                port = 25565; //服务器端口
            }
            mcc.UnInit(false);
            Socket tempSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                tempSocket.Connect("127.0.0.1", port);
            }
            catch
            {
                tempSocket.Close();
                textBox1.Invoke(new SetTextEventHandle(SetTextBox), "无法连接到本地服务器\r\n\r\n检测建议:请检查是否已开启服务器！\r\n\r\n\r\n\r\n检测完毕");
                return;
            }
            tempSocket.Close();
            // A new socket is needed because the first one has been closed.
            tempSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            textBox1.Invoke(new SetTextEventHandle(SetTextBox), "检测状态:正在检测本地IP连接状态...成功" + "\r\n" + "检测状态:正在检测远程IP连接状态...");

            string ip=other.ReadHTML("http://ipcheck.example/MCSGUI/ShowIP.php", "UTF-8"); //获取公网IP
            try
            {
                tempSocket.Connect(ip, port);
            }
            catch
            {
                tempSocket.Close();
                textBox1.Invoke(new SetTextEventHandle(SetTextBox), "无法连接到远程服务器\r\n\r\n检测建议:请检查端口映射是否正确，如果不会设置端口映射，请查看 菜单-查看相关教程 选项。\r\n\r\n如果使用第三方软件代替端口映射(如Hamachi等)，本检测结果无效。" + "\r\n\r\n\r\n检测完毕");
                return;
            }
            tempSocket.Close();
            textBox1.Invoke(new SetTextEventHandle(SetTextBox), "检测已全部通过\r\n\r\n检测建议:如果出现自己可以连接而朋友无法连接服务器，请检查以下问题：\r\n1.双方使用客户端是否相同\r\n2.服务器是否设置白名单/正版认证等功能\r\n3.双方是否在同网络环境下(如同时都是电信网络，如不是请参考 菜单-查看相关教程-网络加速教程 解决问题)\r\n4.是否开启了Windows防火墙，如开启请关闭");
        }

        /// <summary>
        /// Any exception thrown while aborting the checker thread is ignored so that closing the
        /// form still completes.
        /// </summary>
        private void Window_serverCheck_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                th.Abort();
            }
            catch
            {
            }
        }

    }
}
