using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WinW
{
    partial class MainW
    {
        private IContainer components = null;

        private TabControl tabControl1;

        private TabPage tabPage1;

        private TabPage tabPage2;

        private TabPage tabPage3;

        private TabPage tabPage4;

        private Label label2;

        private Label label4;

        private Panel palMsgD;

        private Label lblTip;

        private Button btnMsgAO;

        private Button btnMsgAtme;

        private Button btnMsgNFans;

        private Button btnMsgNGood;

        private Button btnMsgNFrd;

        private Button btnMsgDel;

        private Button btnMsgReply;

        private Panel palMask;

        private Button btnMsgShow;

        private TableLayoutPanel tableLayoutPanel1;

        private Button button2;

        private Button button3;

        private Button button4;

        private Button button5;

        private Button button6;

        private Label lblUser;

        private Label label1;

        private Label label3;

        private Label label5;

        private TextBox textBox2;

        private TextBox textBox3;

        private TextBox textBox4;

        private PictureBox pictureBox9;

        private Button btnLogin;

        private Button button1;

        private Button btnTbLogin;

        private Button btnPageThd;

        private Button btnPageReply;

        private Button btnPageCollection;

        private Button button19;

        private WebBrowser wb;

        private ListView lstUserInfoPageReply;

        private ListView lstUserInfoPageCollection;

        private ColumnHeader columnHeader1;

        private ColumnHeader columnHeader2;

        private ColumnHeader columnHeader3;

        private ColumnHeader columnHeader4;

        private ContextMenuStrip contextMenuStrip1;

        private ToolStripMenuItem toolStripMenuItem2;

        private ListBox addons_list;

        private ContextMenuStrip contextMenuStrip2;

        private ToolStripMenuItem 运行ToolStripMenuItem;

        private NotifyIcon notifyIcon1;

        private ToolTip toolTip1;

        private Timer timer1;

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MainW));
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            tabPage2 = new TabPage();
            tabPage3 = new TabPage();
            tabPage4 = new TabPage();
            label2 = new Label();
            label4 = new Label();
            palMsgD = new Panel();
            lblTip = new Label();
            btnMsgAO = new Button();
            btnMsgAtme = new Button();
            btnMsgNFans = new Button();
            btnMsgNGood = new Button();
            btnMsgNFrd = new Button();
            btnMsgDel = new Button();
            btnMsgReply = new Button();
            palMask = new Panel();
            btnMsgShow = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            button2 = new Button();
            button3 = new Button();
            button4 = new Button();
            button5 = new Button();
            button6 = new Button();
            lblUser = new Label();
            label1 = new Label();
            label3 = new Label();
            label5 = new Label();
            textBox2 = new TextBox();
            textBox3 = new TextBox();
            textBox4 = new TextBox();
            pictureBox9 = new PictureBox();
            btnLogin = new Button();
            button1 = new Button();
            btnTbLogin = new Button();
            btnPageThd = new Button();
            btnPageReply = new Button();
            btnPageCollection = new Button();
            button19 = new Button();
            wb = new WebBrowser();
            lstUserInfoPageReply = new ListView();
            lstUserInfoPageCollection = new ListView();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            columnHeader3 = new ColumnHeader();
            columnHeader4 = new ColumnHeader();
            contextMenuStrip1 = new ContextMenuStrip(components);
            toolStripMenuItem2 = new ToolStripMenuItem();
            addons_list = new ListBox();
            contextMenuStrip2 = new ContextMenuStrip(components);
            运行ToolStripMenuItem = new ToolStripMenuItem();
            notifyIcon1 = new NotifyIcon(components);
            toolTip1 = new ToolTip(components);
            timer1 = new Timer(components);
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage3.SuspendLayout();
            tabPage4.SuspendLayout();
            palMsgD.SuspendLayout();
            palMask.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            contextMenuStrip2.SuspendLayout();
            ((ISupportInitialize)(pictureBox9)).BeginInit();
            SuspendLayout();
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Controls.Add(tabPage4);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.TabIndex = 0;
            tabPage1.Controls.Add(palMask);
            tabPage1.Controls.Add(palMsgD);
            tabPage1.Controls.Add(label4);
            tabPage1.Controls.Add(label2);
            tabPage1.Name = "tabPage1";
            tabPage1.Text = "消息";
            label2.AutoSize = true;
            label2.BackColor = Color.FromArgb(52, 73, 94);
            label2.Cursor = Cursors.Hand;
            label2.ForeColor = Color.FromArgb(255, 255, 255);
            label2.Location = new Point(12, 10);
            label2.Name = "label2";
            label2.Text = "消息分类";
            label2.Click += new EventHandler(label2_Click);
            label4.AutoSize = true;
            label4.BackColor = Color.FromArgb(52, 73, 94);
            label4.Cursor = Cursors.Hand;
            label4.ForeColor = Color.FromArgb(224, 224, 224);
            label4.Location = new Point(110, 10);
            label4.Name = "label4";
            label4.Text = "系统消息";
            label4.Click += new EventHandler(label4_Click);
            palMsgD.AutoScroll = true;
            palMsgD.Controls.Add(btnMsgAtme);
            palMsgD.Controls.Add(btnMsgNFans);
            palMsgD.Controls.Add(btnMsgNGood);
            palMsgD.Controls.Add(btnMsgNFrd);
            palMsgD.Controls.Add(btnMsgDel);
            palMsgD.Controls.Add(btnMsgReply);
            palMsgD.Controls.Add(lblTip);
            palMsgD.Controls.Add(btnMsgAO);
            palMsgD.Location = new Point(8, 40);
            palMsgD.Name = "palMsgD";
            palMsgD.Size = new Size(220, 470);
            lblTip.AutoSize = true;
            lblTip.ForeColor = Color.FromArgb(127, 140, 141);
            lblTip.Name = "lblTip";
            lblTip.Text = "暂时没有系统消息";
            lblTip.Visible = false;
            btnMsgAO.BackColor = Color.FromArgb(44, 62, 80);
            btnMsgAO.FlatAppearance.BorderSize = 0;
            btnMsgAO.FlatStyle = FlatStyle.Flat;
            btnMsgAO.ForeColor = Color.FromArgb(255, 255, 255);
            btnMsgAO.Name = "btnMsgAO";
            btnMsgAO.Size = new Size(196, 48);
            btnMsgAO.TextAlign = ContentAlignment.MiddleLeft;
            btnMsgAO.Visible = false;
            btnMsgAtme.Location = new Point(2, 2);
            btnMsgAtme.Name = "btnMsgAtme";
            btnMsgAtme.Size = new Size(196, 48);
            btnMsgAtme.TabIndex = 1;
            btnMsgAtme.Text = "@提到我的";
            btnMsgAtme.UseVisualStyleBackColor = true;
            btnMsgAtme.Click += new EventHandler(btnMsgAtme_Click);
            btnMsgNFans.Location = new Point(2, 53);
            btnMsgNFans.Name = "btnMsgNFans";
            btnMsgNFans.Size = new Size(196, 48);
            btnMsgNFans.TabIndex = 2;
            btnMsgNFans.Text = "新粉丝";
            btnMsgNFans.UseVisualStyleBackColor = true;
            btnMsgNFans.Click += new EventHandler(btnMsgNFans_Click);
            btnMsgNGood.Location = new Point(2, 104);
            btnMsgNGood.Name = "btnMsgNGood";
            btnMsgNGood.Size = new Size(196, 48);
            btnMsgNGood.TabIndex = 3;
            btnMsgNGood.Text = "精品贴";
            btnMsgNGood.UseVisualStyleBackColor = true;
            btnMsgNGood.Click += new EventHandler(btnMsgNGood_Click);
            btnMsgNFrd.Location = new Point(2, 155);
            btnMsgNFrd.Name = "btnMsgNFrd";
            btnMsgNFrd.Size = new Size(196, 48);
            btnMsgNFrd.TabIndex = 4;
            btnMsgNFrd.Text = "好友通知";
            btnMsgNFrd.UseVisualStyleBackColor = true;
            btnMsgNFrd.Click += new EventHandler(btnMsgNFrd_Click);
            btnMsgDel.Location = new Point(2, 206);
            btnMsgDel.Name = "btnMsgDel";
            btnMsgDel.Size = new Size(196, 48);
            btnMsgDel.TabIndex = 5;
            btnMsgDel.Text = "被删的贴";
            btnMsgDel.UseVisualStyleBackColor = true;
            btnMsgDel.Click += new EventHandler(btnMsgDel_Click);
            btnMsgReply.Location = new Point(2, 257);
            btnMsgReply.Name = "btnMsgReply";
            btnMsgReply.Size = new Size(196, 48);
            btnMsgReply.TabIndex = 6;
            btnMsgReply.Text = "回复我的";
            btnMsgReply.UseVisualStyleBackColor = true;
            palMask.AutoScroll = true;
            palMask.BackColor = Color.FromArgb(236, 240, 241);
            palMask.Controls.Add(btnMsgShow);
            palMask.Controls.Add(tableLayoutPanel1);
            palMask.Location = new Point(236, 8);
            palMask.Name = "palMask";
            palMask.Size = new Size(500, 502);
            btnMsgShow.BackColor = Color.FromArgb(255, 255, 255);
            btnMsgShow.FlatAppearance.BorderColor = Color.FromArgb(189, 195, 199);
            btnMsgShow.FlatStyle = FlatStyle.Flat;
            btnMsgShow.Name = "btnMsgShow";
            btnMsgShow.Size = new Size(460, 48);
            btnMsgShow.TextAlign = ContentAlignment.MiddleLeft;
            btnMsgShow.Visible = false;
            btnMsgShow.Click += new EventHandler(btnMsgShow_Click);
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            tableLayoutPanel1.Controls.Add(button2, 0, 0);
            tableLayoutPanel1.Controls.Add(button3, 1, 0);
            tableLayoutPanel1.Controls.Add(button4, 2, 0);
            tableLayoutPanel1.Controls.Add(button5, 3, 0);
            tableLayoutPanel1.Controls.Add(button6, 4, 0);
            tableLayoutPanel1.Location = new Point(10, 6);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.Size = new Size(460, 36);
            tableLayoutPanel1.Visible = false;
            button2.Dock = DockStyle.Fill;
            button2.Name = "button2";
            button2.Text = "系统删除";
            button2.Click += new EventHandler(button2_Click_1);
            button3.Dock = DockStyle.Fill;
            button3.Name = "button3";
            button3.Text = "吧务删除";
            button3.Click += new EventHandler(button3_Click_1);
            button4.Dock = DockStyle.Fill;
            button4.Name = "button4";
            button4.Text = "楼主删除";
            button4.Click += new EventHandler(button4_Click_1);
            button5.Dock = DockStyle.Fill;
            button5.Name = "button5";
            button5.Text = "他人删除";
            button5.Click += new EventHandler(button5_Click_1);
            button6.Dock = DockStyle.Fill;
            button6.Name = "button6";
            button6.Text = "自己删除";
            button6.Click += new EventHandler(button6_Click_1);
            tabPage2.Controls.Add(lblUser);
            tabPage2.Controls.Add(label1);
            tabPage2.Controls.Add(textBox2);
            tabPage2.Controls.Add(label3);
            tabPage2.Controls.Add(textBox3);
            tabPage2.Controls.Add(label5);
            tabPage2.Controls.Add(textBox4);
            tabPage2.Controls.Add(pictureBox9);
            tabPage2.Controls.Add(btnLogin);
            tabPage2.Controls.Add(button1);
            tabPage2.Controls.Add(btnTbLogin);
            tabPage2.Name = "tabPage2";
            tabPage2.Text = "账号";
            lblUser.AutoSize = true;
            lblUser.Location = new Point(20, 20);
            lblUser.Name = "lblUser";
            lblUser.Text = "当前账号：无";
            label1.AutoSize = true;
            label1.Location = new Point(20, 64);
            label1.Name = "label1";
            label1.Text = "用户名";
            textBox2.Location = new Point(90, 60);
            textBox2.Name = "textBox2";
            textBox2.Size = new Size(200, 23);
            textBox2.TabIndex = 1;
            label3.AutoSize = true;
            label3.Location = new Point(20, 104);
            label3.Name = "label3";
            label3.Text = "密码";
            textBox3.Location = new Point(90, 100);
            textBox3.Name = "textBox3";
            textBox3.PasswordChar = '*';
            textBox3.Size = new Size(200, 23);
            textBox3.TabIndex = 2;
            label5.AutoSize = true;
            label5.Location = new Point(20, 144);
            label5.Name = "label5";
            label5.Text = "验证码";
            textBox4.Location = new Point(90, 140);
            textBox4.MaxLength = 4;
            textBox4.Name = "textBox4";
            textBox4.Size = new Size(90, 23);
            textBox4.TabIndex = 3;
            textBox4.TextChanged += new EventHandler(textBox4_TextChanged);
            pictureBox9.Location = new Point(190, 132);
            pictureBox9.Name = "pictureBox9";
            pictureBox9.Size = new Size(100, 40);
            pictureBox9.SizeMode = PictureBoxSizeMode.StretchImage;
            btnLogin.Location = new Point(90, 184);
            btnLogin.Name = "btnLogin";
            btnLogin.Size = new Size(95, 30);
            btnLogin.TabIndex = 4;
            btnLogin.Text = "登录";
            btnLogin.UseVisualStyleBackColor = true;
            btnLogin.Click += new EventHandler(btnLogin_Click);
            button1.Location = new Point(195, 184);
            button1.Name = "button1";
            button1.Size = new Size(95, 30);
            button1.TabIndex = 5;
            button1.Text = "重置";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click_2);
            btnTbLogin.Location = new Point(90, 240);
            btnTbLogin.Name = "btnTbLogin";
            btnTbLogin.Size = new Size(200, 30);
            btnTbLogin.TabIndex = 6;
            btnTbLogin.Text = "登录贴吧盒子账号";
            btnTbLogin.UseVisualStyleBackColor = true;
            btnTbLogin.Click += new EventHandler(btnTbLogin_Click);
            tabPage3.Controls.Add(btnPageThd);
            tabPage3.Controls.Add(btnPageReply);
            tabPage3.Controls.Add(btnPageCollection);
            tabPage3.Controls.Add(button19);
            tabPage3.Controls.Add(wb);
            tabPage3.Controls.Add(lstUserInfoPageReply);
            tabPage3.Controls.Add(lstUserInfoPageCollection);
            tabPage3.Name = "tabPage3";
            tabPage3.Text = "个人主页";
            btnPageThd.Location = new Point(8, 8);
            btnPageThd.Name = "btnPageThd";
            btnPageThd.Size = new Size(90, 28);
            btnPageThd.Text = "我的主题";
            btnPageThd.Click += new EventHandler(btnPageThd_Click);
            btnPageReply.Location = new Point(104, 8);
            btnPageReply.Name = "btnPageReply";
            btnPageReply.Size = new Size(90, 28);
            btnPageReply.Text = "我的回复";
            btnPageReply.Click += new EventHandler(btnPageReply_Click);
            btnPageCollection.Location = new Point(200, 8);
            btnPageCollection.Name = "btnPageCollection";
            btnPageCollection.Size = new Size(90, 28);
            btnPageCollection.Text = "我的收藏";
            btnPageCollection.Click += new EventHandler(btnPageCollection_Click);
            button19.Location = new Point(296, 8);
            button19.Name = "button19";
            button19.Size = new Size(90, 28);
            button19.Text = "复制地址";
            button19.Click += new EventHandler(button19_Click);
            wb.Location = new Point(8, 44);
            wb.Name = "wb";
            wb.ScriptErrorsSuppressed = true;
            wb.Size = new Size(360, 466);
            wb.Tag = "";
            lstUserInfoPageReply.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2 });
            lstUserInfoPageReply.ContextMenuStrip = contextMenuStrip1;
            lstUserInfoPageReply.FullRowSelect = true;
            lstUserInfoPageReply.Location = new Point(376, 44);
            lstUserInfoPageReply.MultiSelect = false;
            lstUserInfoPageReply.Name = "lstUserInfoPageReply";
            lstUserInfoPageReply.Size = new Size(360, 466);
            lstUserInfoPageReply.View = View.Details;
            lstUserInfoPageCollection.Columns.AddRange(new ColumnHeader[] { columnHeader3, columnHeader4 });
            lstUserInfoPageCollection.ContextMenuStrip = contextMenuStrip1;
            lstUserInfoPageCollection.FullRowSelect = true;
            lstUserInfoPageCollection.Location = new Point(376, 44);
            lstUserInfoPageCollection.MultiSelect = false;
            lstUserInfoPageCollection.Name = "lstUserInfoPageCollection";
            lstUserInfoPageCollection.Size = new Size(360, 466);
            lstUserInfoPageCollection.View = View.Details;
            lstUserInfoPageCollection.Visible = false;
            columnHeader1.Text = "贴子";
            columnHeader1.Width = 250;
            columnHeader2.Text = "吧";
            columnHeader2.Width = 100;
            columnHeader3.Text = "贴子";
            columnHeader3.Width = 250;
            columnHeader4.Text = "吧";
            columnHeader4.Width = 100;
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { toolStripMenuItem2 });
            contextMenuStrip1.Name = "contextMenuStrip1";
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Text = "打开贴子";
            toolStripMenuItem2.Click += new EventHandler(toolStripMenuItem2_Click);
            tabPage4.Controls.Add(addons_list);
            tabPage4.Name = "tabPage4";
            tabPage4.Text = "扩展";
            addons_list.ContextMenuStrip = contextMenuStrip2;
            addons_list.Dock = DockStyle.Fill;
            addons_list.ItemHeight = 17;
            addons_list.Name = "addons_list";
            addons_list.DoubleClick += new EventHandler(addons_list_DoubleClick);
            contextMenuStrip2.Items.AddRange(new ToolStripItem[] { 运行ToolStripMenuItem });
            contextMenuStrip2.Name = "contextMenuStrip2";
            运行ToolStripMenuItem.Name = "运行ToolStripMenuItem";
            运行ToolStripMenuItem.Text = "运行";
            运行ToolStripMenuItem.Click += new EventHandler(运行ToolStripMenuItem_Click);
            notifyIcon1.Icon = ((Icon)(componentResourceManager.GetObject("$this.Icon")));
            notifyIcon1.Text = "贴吧盒子";
            notifyIcon1.Visible = true;
            notifyIcon1.MouseDoubleClick += new MouseEventHandler(notifyIcon1_MouseDoubleClick);
            timer1.Enabled = true;
            timer1.Interval = 500;
            timer1.Tick += new EventHandler(timer1_Tick);
            base.AutoScaleDimensions = new SizeF(7f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(760, 560);
            base.Controls.Add(tabControl1);
            base.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            base.Icon = ((Icon)(componentResourceManager.GetObject("$this.Icon")));
            base.Name = "MainW";
            base.StartPosition = FormStartPosition.CenterScreen;
            Text = "贴吧盒子";
            base.Load += new EventHandler(MainW_Load);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            tabPage3.ResumeLayout(false);
            tabPage4.ResumeLayout(false);
            palMsgD.ResumeLayout(false);
            palMsgD.PerformLayout();
            palMask.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            contextMenuStrip1.ResumeLayout(false);
            contextMenuStrip2.ResumeLayout(false);
            ((ISupportInitialize)(pictureBox9)).EndInit();
            ResumeLayout(false);
        }
    }
}
