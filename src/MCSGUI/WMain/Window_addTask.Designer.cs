namespace MCSGUI
{
    partial class Window_addTask
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_time = new System.Windows.Forms.TextBox();
            this.radioButton_event = new System.Windows.Forms.RadioButton();
            this.comboBox_event = new System.Windows.Forms.ComboBox();
            this.radioButton_command = new System.Windows.Forms.RadioButton();
            this.textBox_command = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "重复周期(分钟):";
            // 
            // textBox_time
            // 
            this.textBox_time.Location = new System.Drawing.Point(113, 12);
            this.textBox_time.Name = "textBox_time";
            this.textBox_time.Size = new System.Drawing.Size(150, 21);
            this.textBox_time.TabIndex = 0;
            // 
            // radioButton_event
            // 
            this.radioButton_event.AutoSize = true;
            this.radioButton_event.Checked = true;
            this.radioButton_event.Location = new System.Drawing.Point(14, 43);
            this.radioButton_event.Name = "radioButton_event";
            this.radioButton_event.Size = new System.Drawing.Size(71, 16);
            this.radioButton_event.TabIndex = 1;
            this.radioButton_event.TabStop = true;
            this.radioButton_event.Text = "固定事件";
            this.radioButton_event.UseVisualStyleBackColor = true;
            this.radioButton_event.CheckedChanged += new System.EventHandler(this.radioButton_event_CheckedChanged);
            // 
            // comboBox_event
            // 
            this.comboBox_event.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_event.FormattingEnabled = true;
            this.comboBox_event.Items.AddRange(new object[] {
            "关闭服务器",
            "开启服务器",
            "重启服务器",
            "备份地图"});
            this.comboBox_event.Location = new System.Drawing.Point(113, 41);
            this.comboBox_event.Name = "comboBox_event";
            this.comboBox_event.Size = new System.Drawing.Size(150, 20);
            this.comboBox_event.TabIndex = 2;
            // 
            // radioButton_command
            // 
            this.radioButton_command.AutoSize = true;
            this.radioButton_command.Location = new System.Drawing.Point(14, 71);
            this.radioButton_command.Name = "radioButton_command";
            this.radioButton_command.Size = new System.Drawing.Size(71, 16);
            this.radioButton_command.TabIndex = 3;
            this.radioButton_command.Text = "执行指令";
            this.radioButton_command.UseVisualStyleBackColor = true;
            // 
            // textBox_command
            // 
            this.textBox_command.Enabled = false;
            this.textBox_command.Location = new System.Drawing.Point(113, 68);
            this.textBox_command.Name = "textBox_command";
            this.textBox_command.Size = new System.Drawing.Size(150, 21);
            this.textBox_command.TabIndex = 4;
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(107, 103);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 5;
            this.button_ok.Text = "确定";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(188, 103);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 6;
            this.button_cancel.Text = "取消";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // Window_addTask
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(275, 138);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.textBox_command);
            this.Controls.Add(this.radioButton_command);
            this.Controls.Add(this.comboBox_event);
            this.Controls.Add(this.radioButton_event);
            this.Controls.Add(this.textBox_time);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Window_addTask";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "添加计划任务";
            this.Load += new System.EventHandler(this.Window_addTask_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_time;
        private System.Windows.Forms.RadioButton radioButton_event;
        private System.Windows.Forms.ComboBox comboBox_event;
        private System.Windows.Forms.RadioButton radioButton_command;
        private System.Windows.Forms.TextBox textBox_command;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;
    }
}
