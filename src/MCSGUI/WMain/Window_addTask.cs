/*
 * Dialog that creates one scheduled task as a new INI file under the Task folder, in the [MCSGUI
 * TASK] section that MCSTask reads. The user picks either a fixed event, saved as type 0 with the
 * list index as content, or a console command, saved as type 1 with the command text.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MCSGUI
{
    public partial class Window_addTask : Form
    {
        public Window_addTask()
        {
            InitializeComponent();
        }

        private void Window_addTask_Load(object sender, EventArgs e)
        {
            comboBox_event.SelectedIndex = 0;
        }

        private void radioButton_event_CheckedChanged(object sender, EventArgs e)
        {
            // Only the input matching the selected kind is editable.
            comboBox_event.Enabled = radioButton_event.Checked;
            textBox_command.Enabled = !radioButton_event.Checked;
        }
        /// <summary>
        /// 添加计划任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_ok_Click(object sender, EventArgs e)
        {
            int time;
            // The period must be a positive whole number of minutes, the same check MCSTask
            // applies before running a task.
            if (!int.TryParse(textBox_time.Text.Trim(), out time) || time <= 0)
            {
                MessageBox.Show("请输入正确的重复周期(分钟)！");
                return;
            }
            string type, content;
            if (radioButton_event.Checked)//固定事件
            {
                type = "0";
                // With nothing selected, index 0 is stored.
                content = comboBox_event.SelectedIndex < 0 ? "0" : comboBox_event.SelectedIndex.ToString();
            }
            else//执行指令
            {
                type = "1";
                content = textBox_command.Text.Trim();
                if (content == "")
                {
                    MessageBox.Show("请输入要执行的指令！");
                    return;
                }
            }
            string dir = Application.StartupPath + "\\Task\\";
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            int n = 1;
            // Picks the lowest unused number, e.g. with 1.ini and 2.ini present the task is saved
            // as 3.ini.
            while (File.Exists(dir + n + ".ini"))
            {
                n++;
            }
            string path = dir + n + ".ini";
            // The && chain stops at the first failed write, and the dialog stays open after the
            // error message.
            if (!(WinAPI.WritePrivateProfileString(path, "MCSGUI TASK", "time", time.ToString())
                && WinAPI.WritePrivateProfileString(path, "MCSGUI TASK", "type", type)
                && WinAPI.WritePrivateProfileString(path, "MCSGUI TASK", "content", content)))
            {
                MessageBox.Show("计划任务保存失败！");
                return;
            }
            this.Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
