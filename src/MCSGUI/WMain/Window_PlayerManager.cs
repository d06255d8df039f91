/*
 * Shows the online players of a running server by asking it for a snapshot and parsing the file it
 * writes back. A static object assigned before the form opens is cast to MCServer when the form is
 * shown, and a background thread started there loops: delete the old playerinfo.txt, send
 * "showplayerinfo", poll up to 50 times at 10 ms for a new file, parse it, then wait 15 seconds.
 * The IsShowPlayerInfo flag is shared by the checkbox, the close handler and the manual refresh,
 * and it decides whether a cycle runs. Each context-menu action sends a server command for the
 * selected player and then refreshes at once.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace MCSGUI
{
    public partial class Window_PlayerManager : Form
    {
        /// <summary>
        /// Must hold an MCServer before the form is shown; the Shown handler closes the form if it
        /// is still null.
        /// </summary>
        public static object server;
        public Window_PlayerManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Delegate used with Control.Invoke so the background thread can change controls on the UI
        /// thread; the first argument is the control, the second the value.
        /// </summary>
        public delegate void opEventHandle(object sender, object var);
        private void safe_opLabel(object sender, object text)
        {
            (sender as Label).Text = text as string;
        }
        /// <summary>
        /// A null item clears the list and any other value is added as a row; ReadPlayerInfo relies
        /// on this to empty the list before refilling it.
        /// </summary>
        private void safe_opListViewItem(object sender, object listViewItem)
        {
            if (listViewItem == null)
            {
                (sender as ListView).Items.Clear();
            }
            else
            {
                (sender as ListView).Items.Add(listViewItem as ListViewItem);
            }
        }
        /// <summary>
        /// Read by the polling thread and written from UI handlers; false makes the thread skip
        /// refresh cycles without stopping it.
        /// </summary>
        bool IsShowPlayerInfo;
        Thread TH_ShowPlayerInfo;
        MCServer Server;
        /// <summary>
        /// Parses a snapshot shaped as header|row|row..., where the header is version,online,max
        /// and each row is name,op,gamemode. Example: "1.7,2,20|Steve,true,survival" sets the label
        /// to version 1.7 with 2/20 online and adds the row Steve, 是, 生存. Rows without exactly
        /// three fields are skipped. A header without three fields, a missing file or any read
        /// error shows the plugin error text instead. The list is cleared first, so it stays empty
        /// on failure.
        /// </summary>
        private void ReadPlayerInfo()
        {
            listView_player.Invoke(new opEventHandle(safe_opListViewItem),listView_player,null);
            try
            {
                StreamReader sr = new StreamReader(Application.StartupPath + "\\server\\plugins\\mcsgui_manager\\playerinfo.txt");
                string temp = sr.ReadToEnd();
                sr.Close();
                string[] temp1 = temp.Split('|');
                string[] temp2 = temp1[0].Split(',');
                if (temp2.Length != 3)
                {
                    label1.Invoke(new opEventHandle(safe_opLabel), label1, "错误\n\n与插件交互异常");
                    return;
                }
                label1.Invoke(new opEventHandle(safe_opLabel), label1, "服务器版本:"+temp2[0]+"\n\n在线人数:"+temp2[1]+"/"+temp2[2]);
                for (int i = 1; i < temp1.Length; i++)
                {
                    temp2 = temp1[i].Split(',');
                    if (temp2.Length == 3)
                    {

                        if (temp2[1].ToLower() == "true") temp2[1] = "是"; else temp2[1] = "否";
                        // Game modes other than survival and creative are shown as the plugin sent
                        // them.
                        if (temp2[2].ToLower() == "survival") temp2[2] = "生存"; else if (temp2[2].ToLower() == "creative") temp2[2] = "创造";
                        ListViewItem item = new ListViewItem(temp2);
                        listView_player.Invoke(new opEventHandle(safe_opListViewItem), listView_player, item);
                    }
                }
            }
            catch
            {
                label1.Invoke(new opEventHandle(safe_opLabel), label1,"错误\n\n与插件交互异常");
            }
        }
        /// <summary>
        /// Runs until FormClosed aborts it. While disabled it only sleeps 15 seconds per loop, so
        /// turning auto refresh back on can take up to that long to show.
        /// </summary>
        private void th_showplayer()
        {
            while (true)
            {
                if (!IsShowPlayerInfo)
                {
                    Thread.Sleep(15000);
                    continue;
                }
                // Deleting the old file first lets the wait loop below tell a fresh snapshot from
                // a stale one.
                if (File.Exists(Application.StartupPath + "\\server\\plugins\\mcsgui_manager\\playerinfo.txt"))
                {
                    File.Delete(Application.StartupPath + "\\server\\plugins\\mcsgui_manager\\playerinfo.txt");
                }
                Server.SendMessage("showplayerinfo");
                // Waits at most about 50 × 10 ms = 0.5 s. If the file has not appeared by then,
                // ReadPlayerInfo still runs and shows the plugin error.
                for (int i = 0; i < 50; i++)
                {
                    Thread.Sleep(10);
                    if (File.Exists(Application.StartupPath + "\\server\\plugins\\mcsgui_manager\\playerinfo.txt"))
                    {
                        break;
                    }
                }
                // Checked again because the flag may have been cleared during the wait, for
                // example by a manual refresh or by closing the form.
                if (IsShowPlayerInfo)
                {
                    ReadPlayerInfo();
                }
                Thread.Sleep(15000);

            }
        }

        /// <summary>
        /// Runs on first display. If server is still null it shows a message and closes instead of
        /// starting the poller.
        /// </summary>
        private void Window_PlayerManager_Shown(object sender, EventArgs e)
        {
            if (server == null)
            {
                MessageBox.Show("请在创建窗体前给server字段赋值！");
                this.Close();
                return;
            }
            Server = (MCServer)server;
            IsShowPlayerInfo = true;
            TH_ShowPlayerInfo = new Thread(new ThreadStart(th_showplayer));
            TH_ShowPlayerInfo.Start();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            IsShowPlayerInfo=checkBox1.Checked;
        }

        /// <summary>
        /// Clears the flag and aborts the polling thread so it stops sending requests once the
        /// window is gone.
        /// </summary>
        private void Window_PlayerManager_FormClosed(object sender, FormClosedEventArgs e)
        {
            IsShowPlayerInfo = false;
            if (TH_ShowPlayerInfo != null)
            {
                TH_ShowPlayerInfo.Abort();
            }
        }

        /// <summary>
        /// Runs the same request-and-read cycle on the UI thread. Auto refresh is paused by
        /// clearing the flag and is turned back on only if it was on before, so a background cycle
        /// that checks the flag during this refresh does not read the file.
        /// </summary>
        private void 立即刷新列表ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool temp = false;
            if (IsShowPlayerInfo)
            {
                IsShowPlayerInfo = false;
                temp = true;
            }
            if (File.Exists(Application.StartupPath + "\\server\\plugins\\mcsgui_manager\\playerinfo.txt"))
            {
                File.Delete(Application.StartupPath + "\\server\\plugins\\mcsgui_manager\\playerinfo.txt");
            }
            Server.SendMessage("showplayerinfo");
            for (int i = 0; i < 50; i++)
            {
                Thread.Sleep(10);
                if (File.Exists(Application.StartupPath + "\\server\\plugins\\mcsgui_manager\\playerinfo.txt"))
                {
                    break;
                }
            }
            ReadPlayerInfo();
            if (temp)
            {
                IsShowPlayerInfo = true;
            }
        }

        /// <summary>
        /// SelectedItems[0] throws when no row is selected, and the empty catch turns that into
        /// doing nothing. The name must be non-empty and free of line breaks before it is appended
        /// to the command. The other menu actions below follow the same pattern.
        /// </summary>
        private void 设为OPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string temp = listView_player.SelectedItems[0].Text;
                if (temp != "" && temp.IndexOfAny(new char[] { '\r', '\n' }) < 0)
                {

                    Server.SendMessage("op " + temp);
                    立即刷新列表ToolStripMenuItem_Click(null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same selection and name checks as the op action; sends deop and then refreshes.
        /// </summary>
        private void 取消OPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string temp = listView_player.SelectedItems[0].Text;
                if (temp != "" && temp.IndexOfAny(new char[] { '\r', '\n' }) < 0)
                {
                    Server.SendMessage("deop " + temp);
                    立即刷新列表ToolStripMenuItem_Click(null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends gamemode 0 for the selected player and then refreshes.
        /// </summary>
        private void 设为生存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string temp = listView_player.SelectedItems[0].Text;
                if (temp != "" && temp.IndexOfAny(new char[] { '\r', '\n' }) < 0)
                {
                    Server.SendMessage("gamemode 0 " + temp);
                    立即刷新列表ToolStripMenuItem_Click(null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends gamemode 1 for the selected player and then refreshes.
        /// </summary>
        private void 设为创造ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string temp = listView_player.SelectedItems[0].Text;
                if (temp != "" && temp.IndexOfAny(new char[] { '\r', '\n' }) < 0)
                {
                    Server.SendMessage("gamemode 1 " + temp);
                    立即刷新列表ToolStripMenuItem_Click(null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends ban for the selected player and then refreshes.
        /// </summary>
        private void 封禁此人ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string temp = listView_player.SelectedItems[0].Text;
                if (temp != "" && temp.IndexOfAny(new char[] { '\r', '\n' }) < 0)
                {
                    Server.SendMessage("ban " + temp);
                    立即刷新列表ToolStripMenuItem_Click(null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends kick for the selected player and then refreshes.
        /// </summary>
        private void 踢出服务器ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string temp = listView_player.SelectedItems[0].Text;
                if (temp != "" && temp.IndexOfAny(new char[] { '\r', '\n' }) < 0)
                {
                    Server.SendMessage("kick " + temp);
                    立即刷新列表ToolStripMenuItem_Click(null, null);
                }
            }
            catch
            {
            }
        }
    }
}
