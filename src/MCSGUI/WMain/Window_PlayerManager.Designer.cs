namespace MCSGUI
{
    partial class Window_PlayerManager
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Window_PlayerManager));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listView_player = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.立即刷新列表ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设为OPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.取消OPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设为生存ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设为创造ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.封禁此人ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.踢出服务器ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.listView_player);
            this.groupBox1.Location = new System.Drawing.Point(12, 60);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(320, 266);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "在线玩家列表(右键管理玩家)";
            // 
            // listView_player
            // 
            this.listView_player.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView_player.ContextMenuStrip = this.contextMenuStrip1;
            this.listView_player.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_player.FullRowSelect = true;
            this.listView_player.GridLines = true;
            this.listView_player.Location = new System.Drawing.Point(3, 17);
            this.listView_player.MultiSelect = false;
            this.listView_player.Name = "listView_player";
            this.listView_player.Size = new System.Drawing.Size(314, 246);
            this.listView_player.TabIndex = 2;
            this.listView_player.UseCompatibleStateImageBehavior = false;
            this.listView_player.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "玩家ID";
            this.columnHeader1.Width = 160;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "是否为OP";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "游戏模式";
            this.columnHeader3.Width = 80;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 36);
            this.label1.TabIndex = 1;
            this.label1.Text = "服务器版本:\r\n\r\n在线人数:0/0";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(17, 334);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(156, 16);
            this.checkBox1.TabIndex = 2;
            this.checkBox1.Text = "自动刷新玩家列表(15秒)";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.立即刷新列表ToolStripMenuItem,
            this.设为OPToolStripMenuItem,
            this.取消OPToolStripMenuItem,
            this.设为生存ToolStripMenuItem,
            this.设为创造ToolStripMenuItem,
            this.封禁此人ToolStripMenuItem,
            this.踢出服务器ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(149, 158);
            // 
            // 立即刷新列表ToolStripMenuItem
            // 
            this.立即刷新列表ToolStripMenuItem.Name = "立即刷新列表ToolStripMenuItem";
            this.立即刷新列表ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.立即刷新列表ToolStripMenuItem.Text = "立即刷新列表";
            this.立即刷新列表ToolStripMenuItem.Click += new System.EventHandler(this.立即刷新列表ToolStripMenuItem_Click);
            // 
            // 设为OPToolStripMenuItem
            // 
            this.设为OPToolStripMenuItem.Name = "设为OPToolStripMenuItem";
            this.设为OPToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.设为OPToolStripMenuItem.Text = "设为OP";
            this.设为OPToolStripMenuItem.Click += new System.EventHandler(this.设为OPToolStripMenuItem_Click);
            // 
            // 取消OPToolStripMenuItem
            // 
            this.取消OPToolStripMenuItem.Name = "取消OPToolStripMenuItem";
            this.取消OPToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.取消OPToolStripMenuItem.Text = "取消OP";
            this.取消OPToolStripMenuItem.Click += new System.EventHandler(this.取消OPToolStripMenuItem_Click);
            // 
            // 设为生存ToolStripMenuItem
            // 
            this.设为生存ToolStripMenuItem.Name = "设为生存ToolStripMenuItem";
            this.设为生存ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.设为生存ToolStripMenuItem.Text = "设为生存";
            this.设为生存ToolStripMenuItem.Click += new System.EventHandler(this.设为生存ToolStripMenuItem_Click);
            // 
            // 设为创造ToolStripMenuItem
            // 
            this.设为创造ToolStripMenuItem.Name = "设为创造ToolStripMenuItem";
            this.设为创造ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.设为创造ToolStripMenuItem.Text = "设为创造";
            this.设为创造ToolStripMenuItem.Click += new System.EventHandler(this.设为创造ToolStripMenuItem_Click);
            // 
            // 封禁此人ToolStripMenuItem
            // 
            this.封禁此人ToolStripMenuItem.Name = "封禁此人ToolStripMenuItem";
            this.封禁此人ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.封禁此人ToolStripMenuItem.Text = "封禁此ID";
            this.封禁此人ToolStripMenuItem.Click += new System.EventHandler(this.封禁此人ToolStripMenuItem_Click);
            // 
            // 踢出服务器ToolStripMenuItem
            // 
            this.踢出服务器ToolStripMenuItem.Name = "踢出服务器ToolStripMenuItem";
            this.踢出服务器ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.踢出服务器ToolStripMenuItem.Text = "踢出服务器";
            this.踢出服务器ToolStripMenuItem.Click += new System.EventHandler(this.踢出服务器ToolStripMenuItem_Click);
            // 
            // Window_PlayerManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(345, 359);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Window_PlayerManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "玩家管理";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Window_PlayerManager_FormClosed);
            this.Shown += new System.EventHandler(this.Window_PlayerManager_Shown);
            this.groupBox1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listView_player;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 立即刷新列表ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设为OPToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 取消OPToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设为生存ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设为创造ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 封禁此人ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 踢出服务器ToolStripMenuItem;
    }
}
