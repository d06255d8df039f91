/*
 * Dialog that edits the dynamic DNS settings in the [DNS] section of config.ini next to the
 * executable: Load fills the controls from the file, and Save validates the input, writes it back
 * through WinAPI and closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace MCSGUI
{
    public partial class Window_DNS : Form
    {
        string path = Application.StartupPath + "\\config.ini";
        public Window_DNS()
        {
            InitializeComponent();
        }

        private void Window_DNS_Load(object sender, EventArgs e)
        {
            // Only the exact text "true" turns the option on; any other stored value reads as off.
            checkBox_use.Checked = WinAPI.GetPrivateProfileString(path, "DNS", "Use", "false") == "true";
            // Any stored type other than "1" falls back to index 0.
            comboBox_type.SelectedIndex = WinAPI.GetPrivateProfileString(path, "DNS", "type", "0") == "1" ? 1 : 0; //0公云 1花生壳
            textBox_username.Text = WinAPI.GetPrivateProfileString(path, "DNS", "username", "");
            textBox_password.Text = WinAPI.GetPrivateProfileString(path, "DNS", "password", "");
            textBox_hostname.Text = WinAPI.GetPrivateProfileString(path, "DNS", "hostname", "");
        }
        /// <summary>
        /// 保存动态DNS设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_save_Click(object sender, EventArgs e)
        {
            string username = textBox_username.Text.Trim();
            string password = textBox_password.Text;
            string hostname = textBox_hostname.Text.Trim();
            // Credentials are required only when updating is enabled; a password made only of
            // spaces is rejected, yet an accepted password is stored untrimmed.
            if (checkBox_use.Checked && (username == "" || password.Trim() == "" || hostname == ""))
            {
                MessageBox.Show("请完整填写用户名、密码和域名！");
                return;
            }
            // Stored as "true"/"false" and "0"/"1", the exact forms Load checks for.
            WinAPI.WritePrivateProfileString(path, "DNS", "Use", checkBox_use.Checked ? "true" : "false");
            WinAPI.WritePrivateProfileString(path, "DNS", "type", comboBox_type.SelectedIndex == 1 ? "1" : "0");
            WinAPI.WritePrivateProfileString(path, "DNS", "username", username);
            WinAPI.WritePrivateProfileString(path, "DNS", "password", password);
            WinAPI.WritePrivateProfileString(path, "DNS", "hostname", hostname);
            MessageBox.Show("设置已保存");
            this.Close();
        }
    }
}
