/*
 * Runs the main window of a forum client. On load it reads the saved accounts and settings, picks
 * the current account, starts a socket helper and lists add-on executables. Each message category
 * and each personal page is fetched on a worker thread and then drawn on the UI thread through
 * BeginInvoke, as buttons cloned from designer templates or as list items. System messages live in
 * __SysMsg: the timer and add-on runs add to it, opening or stopping a message removes from it,
 * and RefreshSysMsg redraws them only while their view is active. Login keeps one BDLogin in __bdl
 * across clicks, so a verification code round can continue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Reflection;
using Newtonsoft.Json;

using TBlib;

namespace WinW
{
    public partial class MainW : Form
    {
        /// <summary>
        /// Message buttons for the current category, placed in palMask; every category handler
        /// disposes and clears them before filling the list again.
        /// </summary>
        private List<Button> __BMS = new List<Button>();
        /// <summary>
        /// Buttons of the system message list in palMsgD, rebuilt from __SysMsg each time
        /// label4_Click runs.
        /// </summary>
        private List<Button> __BMAO = new List<Button>();
        /// <summary>
        /// Entries come from the socket helper and from running add-ons. They leave the list when
        /// their link is opened or when an add-on thread ends.
        /// </summary>
        private List<SysMsg> __SysMsg = new List<SysMsg>();
        /// <summary>
        /// Unread counters; each category handler sets its own counter to zero after showing that
        /// category.
        /// </summary>
        private BDMessage __BDMES = new BDMessage();
        /// <summary>
        /// Login session kept between clicks, so a verification code request and the retry use the
        /// same object; button1_Click_2 sets it back to null.
        /// </summary>
        private BDLogin __bdl = null;
        /// <summary>
        /// Token of the pending verification image, copied from __bdl when it asks for a code and
        /// passed to login and checkvcode.
        /// </summary>
        private String __Vcode_Md5 = "";
        /// <summary>
        /// Personal page shown last (1 threads, 2 replies, 3 collection); toolStripMenuItem2_Click
        /// reads it to pick the list.
        /// </summary>
        private int __MesPage = 0;
        /// <summary>
        /// Stays null if construction throws at load; timer1_Tick then treats it as having no
        /// message.
        /// </summary>
        private SocketHelper __sh = null;

        public MainW()
        {
            InitializeComponent();
        }

        private void MainW_Load(object sender, EventArgs e)
        {
            // Accounts and settings must be read before DIndex is copied from the settings,
            // because the label below looks up the account at that index.
            WClass.ReadBDUserData();
            WClass.ReadBoxSettingData();
            BDUserData.DIndex = BoxSettingData.__BoxSetting.DIndex;
            lblUser.Text = "当前账号：" + BDUserData.Get(BDUserData.DIndex).Name;
            WClass.tbuserrefresh();
            // A failure here is swallowed so the window still opens with __sh left null.
            try { __sh = new SocketHelper(notifyIcon1); }
            catch (Exception) { }
            // Only .exe files directly inside the addons folder next to the program are listed, by
            // file name alone; 运行ToolStripMenuItem_Click rebuilds the full path from that name.
            String dir = AppDomain.CurrentDomain.BaseDirectory + "addons";
            if (Directory.Exists(dir))
                foreach (String f in Directory.GetFiles(dir, "*.exe")) addons_list.Items.Add(Path.GetFileName(f));
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Handles at most one message per tick. An empty array means nothing is waiting.
            String[] m = __sh == null ? new String[] { } : __sh.GetSMG();
            if (m.Length == 0) return;
            // The message is deleted from the helper before its first three fields and the current
            // list count are stored as a new SysMsg.
            __sh.DelSMG();
            __SysMsg.Add(new SysMsg(m[0], m[1], m[2], __SysMsg.Count));
            RefreshSysMsg();
        }

        /// <summary>
        /// 系统消息列表正在显示时（label4 为白色）重新绘制它
        /// </summary>
        private void RefreshSysMsg()
        {
            // Calling label4_Click while the log view is hidden would switch views, so this color
            // test keeps a background update from changing what the user sees.
            if (label4.ForeColor == Color.FromArgb(255, 255, 255)) label4_Click(null, null);
        }

        /// <summary>
        /// Switches to the message view: highlights label2, dims label4, disposes the system
        /// message buttons and shows the category buttons. The disposed buttons stay in __BMAO
        /// until label4_Click clears the list.
        /// </summary>
        private void label2_Click(object sender, EventArgs e)
        {
            label2.ForeColor = Color.FromArgb(255, 255, 255); label4.ForeColor = Color.FromArgb(224, 224, 224);
            for (int i = 0; i < __BMAO.Count; i++) { __BMAO[i].Visible = false; __BMAO[i].Dispose(); }
            lblTip.Visible = btnMsgShow.Visible = false;
            btnMsgAtme.Visible = btnMsgDel.Visible = btnMsgNFans.Visible = btnMsgNFrd.Visible = btnMsgNGood.Visible = btnMsgReply.Visible = true;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // A session is made only when none exists. A second click after a code request
            // therefore keeps the name and password the session was created with, and new
            // credentials take a reset first.
            if (__bdl == null) __bdl = new BDLogin(textBox2.Text, textBox3.Text);
            try
            {
                // The typed code and the stored token are sent together; on a first try both may
                // be empty.
                if (__bdl.login(textBox4.Text, __Vcode_Md5))
                {
                    BDUser u = new BDUser(); u.Name = __bdl.UserName; u.PassWord = __bdl.PassWord; u.BDUSS = __bdl.BDUSS; u.BDUMsg = Tieba.getUserInfo(__bdl.BDUSS);
                    BDUserData.Set(u);
                    WClass.SaveBDUserData();
                    // After saving, the last index of the account array becomes the current
                    // account, and the same index is written into the box settings so it is
                    // selected at the next start.
                    BDUserData.DIndex = BDUserData.__BDUserArray.Count - 1;
                    BoxSetting bs = BoxSettingData.__BoxSetting; bs.DIndex = BDUserData.DIndex; BoxSettingData.Set(bs);
                    WClass.SaveBoxSettingData();
                    lblUser.Text = "当前账号：" + u.Name;
                    // Resets the login state without a message box, since sender is null.
                    button1_Click_2(null, null);
                    MessageBox.Show("登录成功！");
                }
                else if (__bdl.NeedVcode)
                {
                    // An empty code box means this is the first request for a code; otherwise the
                    // typed code was rejected.
                    String msg = textBox4.Text == "" ? "请输入验证码" : "验证码错误，请重新输入";
                    // The new token and image replace the old ones and the box is cleared for the
                    // next try; __bdl is kept for that retry.
                    __Vcode_Md5 = __bdl.VcodeMd5;
                    textBox4.Text = "";
                    pictureBox9.ImageLocation = __bdl.VcodeUrl;
                    MessageBox.Show(msg);
                }
                else
                {
                    String msg = "登录失败：" + __bdl.ErrorMsg;
                    // A plain failure drops the session, so the next click starts over with the
                    // typed credentials.
                    button1_Click_2(null, null);
                    MessageBox.Show(msg);
                }
            }
            catch (Exception ex)
            {
                // An exception leaves __bdl as it was, so the next click reuses it.
                MessageBox.Show("登录失败：" + ex.Message);
            }
        }

        private void btnTbLogin_Click(object sender, EventArgs e)
        {
            tbform.tf = new TiebaboxLoginForm();
            tbform.tf.Show();
        }

        private void btnPageThd_Click(object sender, EventArgs e)
        {
            ShowUserInfoPage(1);
        }

        private void btnPageReply_Click(object sender, EventArgs e)
        {
            ShowUserInfoPage(2);
        }

        private void btnPageCollection_Click(object sender, EventArgs e)
        {
            ShowUserInfoPage(3);
        }

        /// <summary>
        /// 页面 1 为自己的主题，2 为自己的回复，3 为 Data\collection.json 中的收藏
        /// </summary>
        private void ShowUserInfoPage(int page)
        { new Thread(new ThreadStart(() => {
            __MesPage = page;
            BDUser u = BDUserData.Get(BDUserData.DIndex);
            String cf = AppDomain.CurrentDomain.BaseDirectory + "Data\\collection.json";
            // Pages 1 and 2 ask the server with "thread" or "reply". Page 3 reads the local
            // collection file, and a missing file gives an empty list. Each item is an array of
            // column texts.
            List<String[]> items = page != 3 ? Tieba.getMyPost(u.BDUSS, page == 1 ? "thread" : "reply")
                : File.Exists(cf) ? JsonConvert.DeserializeObject<List<String[]>>(File.ReadAllText(cf)) : new List<String[]>();

            // Control updates go through BeginInvoke because this lambda runs on the worker
            // thread.
            this.BeginInvoke(new EventHandler((a, d) => {
                lstUserInfoPageReply.Visible = page != 3;
                lstUserInfoPageCollection.Visible = page == 3;
                ListView lst = page != 3 ? lstUserInfoPageReply : lstUserInfoPageCollection;
                lst.Items.Clear();
                foreach (String[] s in items) lst.Items.Add(new ListViewItem(s));
                // An account named "null" gets an empty tag, which skips navigation here and makes
                // button19_Click report that no address exists. Otherwise the tag holds the user's
                // home page address with the name escaped.
                wb.Tag = u.Name == "null" ? "" : "http://tieba.baidu.com/home/main?un=" + Uri.EscapeDataString(u.Name);
                if (wb.Tag.ToString() != "") wb.Navigate(wb.Tag.ToString());
            }));

        })).Start(); }

        /// <summary>
        /// Runs the selected add-on inside this process by invoking its assembly entry point on a
        /// background STA thread; a Main that takes parameters gets an empty string array.
        /// </summary>
        private void 运行ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (addons_list.SelectedItem == null) return;
            String name = addons_list.SelectedItem.ToString();
            // Declared before the thread so the finally block removes exactly the message created
            // below. It is assigned before Start, so the thread never sees null.
            SysMsg sm = null;
            Thread t = new Thread(new ThreadStart(() => {
                try
                {
                    // Exceptions thrown by the add-on itself arrive as TargetInvocationException
                    // and are ignored. Other failures, such as a failed load or an abort, still
                    // pass through finally.
                    MethodInfo main = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "addons\\" + name).EntryPoint;
                    main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { new String[] { } });
                }
                catch (TargetInvocationException) { }
                finally
                {
                    // Whatever the outcome, the add-on's message is removed on the UI thread and
                    // the list is redrawn if visible.
                    this.BeginInvoke(new EventHandler((a, d) => {
                        __SysMsg.Remove(sm);
                        RefreshSysMsg();
                    }));
                }
            }));
            // The message carries the thread so the stop button set up in button9_Click_1 can
            // reach it.
            sm = new SysMsg(name, "扩展正在运行", t);
            __SysMsg.Add(sm);
            // The apartment state has to be set before Start. Being a background thread, a running
            // add-on does not keep the process alive after the window closes.
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            RefreshSysMsg();
        }
        /// <summary>
        /// Copies the look of the designer button btnMsgShow onto a new button; i only goes into
        /// the name. Callers set text, tag, handlers, parent and location.
        /// </summary>
        private Button GetMSBtn(int i)
        {
            Button tmp = new Button();

            tmp.Name = "btnMsgShow" + i.ToString();
            tmp.FlatStyle = btnMsgShow.FlatStyle;
            tmp.FlatAppearance.BorderColor = btnMsgShow.FlatAppearance.BorderColor;
            tmp.FlatAppearance.BorderSize = btnMsgShow.FlatAppearance.BorderSize;
            tmp.FlatAppearance.CheckedBackColor = btnMsgShow.FlatAppearance.CheckedBackColor;
            tmp.FlatAppearance.MouseDownBackColor = btnMsgShow.FlatAppearance.MouseDownBackColor;
            tmp.FlatAppearance.MouseOverBackColor = btnMsgShow.FlatAppearance.MouseOverBackColor;
            tmp.Image = btnMsgShow.Image;
            tmp.BackColor = btnMsgShow.BackColor;
            tmp.ForeColor = btnMsgShow.ForeColor;
            tmp.Size = btnMsgShow.Size;
            tmp.TextAlign = btnMsgShow.TextAlign;
            tmp.ImageAlign = btnMsgShow.ImageAlign;
            tmp.TextImageRelation = btnMsgShow.TextImageRelation;

            return tmp;
        }

        private void btnMsgShow_Click(object sender, EventArgs e)
        {

        }

        private void btnMsgShowF_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fetches mentions of the current account on a worker thread, then replaces the message
        /// buttons with one per mention.
        /// </summary>
        private void btnMsgAtme_Click(object sender, EventArgs e)
        { new Thread(new ThreadStart(() => {
            List<BDreplyme> _BRD = Tieba.getAtme(BDUserData.Get(BDUserData.DIndex).BDUSS,BDUserData.Get(BDUserData.DIndex).BDUMsg.User_Portrait, 0);
                
            this.BeginInvoke(new EventHandler((a, d) => {
                tableLayoutPanel1.Visible = false;
                for (int i = 0; i < __BMS.Count; i++)
                { __BMS[i].Visible = false; __BMS[i].Dispose(); }
                __BMS.Clear();
                for (int i = 0; i < _BRD.Count; i++)
                {
                    // Summary holds two parts split by "||": the thread title first, then the
                    // mention text. A summary without "||" makes sArray[1] throw inside the try
                    // below, leaving that button without text or tag.
                    String[] sArray = _BRD[i].Summary.Split(new[] { "||" }, StringSplitOptions.None);

                    Button btn = GetMSBtn(i);
                    toolTip1.SetToolTip(btn, "左键快速回复 右键浏览帖子");
                    // MouseDown is used instead of Click because left and right buttons lead to
                    // different actions.
                    btn.MouseDown += new MouseEventHandler(btnMsgShow_MouseDown);
                    try
                    {
                        btn.Text = _BRD[i].user + "：" + sArray[1] + "  (" + _BRD[i].Time + ")\r\n @提到我的主题:" + sArray[0] + " >> " + _BRD[i].TB;
                        // Tag is the post URL followed by "&tb=", the forum name and a closing
                        // ";", the layout btnMsgShow_MouseDown parses.
                        btn.Tag = _BRD[i].PUrl + "&tb=" + _BRD[i].TB + ";";
                    }
                    catch { }
                    __BMS.Add(btn);
                }

                for (int i = 0; i < __BMS.Count; i++)
                {
                    __BMS[i].Parent = palMask;
                    // Buttons are stacked 52 pixels apart, starting 10 pixels from the top; for i
                    // = 2 the top is 114.
                    __BMS[i].Location = new Point(10, 52 * i + 10);
                    __BMS[i].Visible = true;
                    __BMS[i].Show();
                }
                __BDMES.Atme = 0;

            }));
                
        })).Start(); }

        private void btnMsgNFans_Click(object sender, EventArgs e)
        { new Thread(new ThreadStart(() => {

            // Each fan entry has three parts split by "||": the shown name, a portrait key for the
            // avatar download, and a value stored in Tag.
            List<String> _fans = Tieba.getFans(BDUserData.Get(BDUserData.DIndex).BDUSS,BDUserData.Get(BDUserData.DIndex).BDUMsg.User_Portrait);

            this.BeginInvoke(new EventHandler((a, d) => { 
                tableLayoutPanel1.Visible = false; 
                //清除所有的消息按钮
                for (int i = 0; i < __BMS.Count; i++)
                { __BMS[i].Visible = false; __BMS[i].Dispose(); }
                __BMS.Clear();
                //绘制新的消息按钮
                for (int i = 0; i < _fans.Count; i++)
                {
                    Button btn = GetMSBtn(i);
                    btn.Click += new EventHandler(btnMsgShowF_Click);
                    String[] sArray = _fans[i].Split(new[] { "||" }, StringSplitOptions.None);

                    try
                    {
                        btn.Text = sArray[0];
                        // The avatar is downloaded synchronously inside the BeginInvoke callback,
                        // so on the UI thread. A failed download jumps to the catch, keeping the
                        // template image and the name already set.
                        btn.Image = Image.FromStream(new MemoryStream(new WebClient().DownloadData("http://tb.himg.baidu.com/sys/portraitn/item/" + sArray[1])));
                        btn.Tag = sArray[2];
                    }
                    catch { }
                    __BMS.Add(btn);
                }

                for (int i = 0; i < __BMS.Count; i++)
                {
                    __BMS[i].Parent = palMask;
                    __BMS[i].Location = new Point(10, 52 * i + 10);
                    __BMS[i].Visible = true;
                    __BMS[i].Show();
                }
                __BDMES.NewFans = 0;
            })); 
                
        })).Start(); }

        private void button1_Click_2(object sender, EventArgs e)
        {
            __Vcode_Md5 = textBox4.Text = "";
            pictureBox9.Image = null;
            pictureBox9.ImageLocation = null;
            __bdl = null;
            textBox4.BackColor = Color.FromArgb(255, 255, 255);
            if (sender != null)MessageBox.Show("重置登录状态完毕！");
        }

        private void textBox4_TextChanged(object sender, EventArgs e)
        {
            // The code is checked only at exactly four characters while a login is under way
            // (__bdl set). A reply of "0" means accepted and turns the box green. Any other reply
            // turns it red.
            if (textBox4.Text.Length == 4 && __bdl != null)
            {
                if (__bdl.checkvcode(textBox4.Text, __Vcode_Md5) == "0")
                {
                    textBox4.BackColor = Color.FromArgb(153, 200, 104);
                }
                else
                {
                    textBox4.BackColor = Color.FromArgb(231, 76, 60);
                }
            }
        }

        private void btnMsgNGood_Click(object sender, EventArgs e)
        { new Thread(new ThreadStart(() => {

            // Each featured-thread row is an array read at indexes 0, 1 and 3.
            List<String[]> _dt = Tieba.getGThd(BDUserData.Get(BDUserData.DIndex).BDUSS, BDUserData.Get(BDUserData.DIndex).BDUMsg.User_Portrait);
            
            this.BeginInvoke(new EventHandler((a, d) => {
            tableLayoutPanel1.Visible = false;
            //清除所有的消息按钮
            for (int i = 0; i < __BMS.Count; i++)
            { __BMS[i].Visible = false; __BMS[i].Dispose(); }
            __BMS.Clear();
            //绘制新的消息按钮
            for (int i = 0; i < _dt.Count; i++)
            {
                Button btn = GetMSBtn(i);
                btn.Click += new EventHandler(btnMsgShow_Click);

                try
                {
                    // Index 0 leads the text, index 3 goes in brackets and index 1 is shown as the
                    // moderator who added it; a row shorter than four leaves the button blank.
                    btn.Text = String.Format("{0}（{1}）\r\n 被吧主 {2} 添加到精品贴",_dt[i][0],_dt[i][3],_dt[i][1]);
                }
                catch { }
               __BMS.Add(btn);
            }

            for (int i = 0; i < __BMS.Count; i++)
                    {
                        __BMS[i].Parent = palMask;
                        // These lists start at 50 rather than 10, 40 pixels lower than the mention
                        // and fan lists.
                        __BMS[i].Location = new Point(10, 52 * i + 50);
                        __BMS[i].Visible = true;
                        __BMS[i].Show();
                    }
            __BDMES.NewGood = 0;

            }));

            
            
        })).Start(); }

        /// <summary>
        /// Only clears the counter; this category is not fetched.
        /// </summary>
        private void btnMsgNFrd_Click(object sender, EventArgs e)
        {
            MessageBox.Show("请使用 贴吧官方客户端 查看本消息。", "提示:");
            __BDMES.NewFriends = 0;

        }

        private void button19_Click(object sender, EventArgs e)
        {
            // wb.Tag is set by ShowUserInfoPage; an empty tag means the account has no usable
            // name.
            if (wb.Tag.ToString() == "")
            {
                MessageBox.Show("无法获取该页地址");
            }
            else
            {
                Clipboard.SetDataObject(wb.Tag.ToString());
            }
        }

        /// <summary>
        /// Removes the message buttons and shows tableLayoutPanel1 again, which the other
        /// categories hide.
        /// </summary>
        private void btnMsgDel_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < __BMS.Count; i++)
            { __BMS[i].Visible = false; __BMS[i].Dispose(); }
            __BMS.Clear();
            tableLayoutPanel1.Visible = true;
            __BDMES.RaBiShi = 0;
        }

        /// <summary>
        /// Shows one system message in btnMsgShow. Both possible handlers are detached first, which
        /// is a no-op when not attached, so repeated selections never stack handlers.
        /// </summary>
        private void button9_Click_1(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            SysMsg tsm = (SysMsg)btn.Tag;
            btnMsgShow.Click -= new EventHandler(btnMsgShow_Click1);
            btnMsgShow.Click -= new EventHandler(btnMsgShow_Click2);
            // An empty Link marks a message that holds an add-on thread: clicking then offers to
            // stop it. Otherwise the button holds the message and opens its link.
            if (tsm.Link == "")
            {
                btnMsgShow.Text = String.Format("{0} \r\n {1}  (点击停止运行)",tsm.Title,tsm.Summary);
                btnMsgShow.Tag = tsm.Thread;
                btnMsgShow.Click += new EventHandler(btnMsgShow_Click1);
            }
            else
            {
                btnMsgShow.Text = String.Format("{0} \r\n {1}",tsm.Title,tsm.Summary);
                btnMsgShow.Tag = tsm;
                btnMsgShow.Click += new EventHandler(btnMsgShow_Click2);
            }
            btnMsgShow.Location = new Point(10, 10);
            btnMsgShow.Visible = true;
            // The handler of an earlier message was detached above, so one click runs one handler.
            btnMsgShow.Click -= new EventHandler(btnMsgShow_Click);
            btnMsgShow.Show();
        }

        /// <summary>
        /// Opens the link modally; only after the browser closes is the message removed and the
        /// list redrawn.
        /// </summary>
        private void btnMsgShow_Click2(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            SysMsg sys = (SysMsg)btn.Tag;

            new browser(sys.Link).ShowDialog();

            __SysMsg.Remove(sys);
            btnMsgShow.Visible = false;
            label4_Click(null, null);
        }

        private void btnMsgShow_Click1(object sender, EventArgs e)
        {
            if (MessageBox.Show("是否关闭该扩展？这可能导致数据丢失！", "警告",MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
            {
                Button btn = (Button)sender;
                Thread t = (Thread)btn.Tag;
                // The abort makes the add-on thread's finally block remove its message on the UI
                // thread, so the redraw below may still list it until RefreshSysMsg runs again.
                t.Abort();

                btnMsgShow.Visible = false;
                label4_Click(null, null);
            }
        }

        private void button7_Click_1(object sender, EventArgs e)
        {
        }

        private void button2_Click_1(object sender, EventArgs e)
        {
            // Each of these five buttons asks ReDelMsg for one category of deleted posts: system,
            // bawu, louzhu, other or self.
            ReDelMsg("system");
        }

        private void button3_Click_1(object sender, EventArgs e)
        {
            ReDelMsg("bawu");
        }

        private void button4_Click_1(object sender, EventArgs e)
        {
            ReDelMsg("louzhu");
        }

        private void button5_Click_1(object sender, EventArgs e)
        {
            ReDelMsg("other");
        }

        private void button6_Click_1(object sender, EventArgs e)
        {
            ReDelMsg("self");
        }
        
        /// <summary>
        /// Fetches deleted posts of the given type for the current account and lists them; an empty
        /// result shows a notice and leaves the area empty.
        /// </summary>
        private void ReDelMsg(String type)
        { new Thread(new ThreadStart(() => {

            List<String[]> _dt = Tieba.getDelThd(BDUserData.Get(BDUserData.DIndex).BDUSS, type);
            
            this.BeginInvoke(new EventHandler((a, d) => {
                //清除所有的消息按钮
                for (int i = 0; i < __BMS.Count; i++)
                { __BMS[i].Visible = false; __BMS[i].Dispose(); }
                __BMS.Clear();

                if (_dt.Count == 0)
                { MessageBox.Show("这个分类下你还没有贴子被删呢！(╯3╰)"); }
                //绘制新的消息按钮
                for (int i = 0; i < _dt.Count; i++)
                {
                    Button btn = GetMSBtn(i);
                    btn.Click += new EventHandler(btnMsgShow_Click);
                    try
                    {
                        // Row index 3 is a reason code turned into text by ID2Msg. A code that
                        // fails to convert throws inside the try and leaves the button blank.
                        btn.Text = String.Format("{0}：{1} \r\n{2}", _dt[i][0], _dt[i][1], ID2Msg(_dt[i][3]));
                    }
                    catch { }
                    __BMS.Add(btn);
                }

                for (int i = 0; i < __BMS.Count; i++)
                {
                    __BMS[i].Parent = palMask;
                    __BMS[i].Location = new Point(10, 52 * i + 50);
                    __BMS[i].Visible = true;
                    __BMS[i].Show();
                }
                __BDMES.RaBiShi = 0;

            }));
                
        })).Start(); }

        /// <summary>
        /// Maps a numeric reason code to its text. Codes 0 to 14 have texts and any other number
        /// returns the string "null". A null id converts to 0 and gives the first text. Text that
        /// is not a non-negative number in range throws to the caller.
        /// </summary>
        private String ID2Msg(String id)
        {
            String S = "null";
            switch (Convert.ToUInt32(id))
            {
                case 0:
                    S = "暂无"; break;
                case 1:
                    S = "小广告太多啦。商品交易贴，度娘建议每天不能超过5条哦。"; break;
                case 2:
                    S = "内容涉及敏感话题或人物，建议亲尽量规避下哦。"; break;
                case 3:
                    S = "内容涉及低俗信息，建议亲尽量不要发布这种信息哦。"; break;
                case 4:
                    S = "亲，由于你的贴子内含有敏感词汇/图片，影响了吧友在贴吧的浏览体验，导致贴子被删。"; break;
                case 5:
                    S = "亲，由于你在贴吧刷贴，严重影响了吧友的浏览体验，导致贴子被删~"; break;
                case 6:
                    S = "亲，您的贴子涉及商业推广类信息已被删除，请不要在贴吧内发布此类内容。"; break;
                case 7:
                    S = "亲，贴吧不允许发带有低俗*屏蔽的关键字*、违规广告内容的贴子哦~"; break;
                case 8:
                    S = "亲，贴吧不允许发网络兼职、网店代理相关的违规广告"; break;
                case 9:
                    S = "亲，度娘建议沉底的旧贴尽量不要顶哦~会影响大家浏览哒~"; break;
                case 10:
                    S = "亲，贴吧不允许发代理网店的广告哦~"; break;
                case 11:
                    S = "亲，贴吧不允许发整容相关的广告哦~"; break;
                case 12:
                    S = "亲，你的贴子里带有敏感的字词哦~"; break;
                case 13:
                    S = "亲~贴吧不允许发太多的召唤贴哦~这样会打扰到其他小伙伴哒，度娘建议每天不超过5个哦~"; break;
                case 14:
                    S = "亲，贴吧不允许使用机器刷贴，也不允许低俗*屏蔽的关键字*图片和数量过多的广告"; break;
            }
            return S;
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Activate();
        }
        
        private void addons_list_DoubleClick(object sender, EventArgs e)
        {
            // Passes null arguments, which the menu handler does not use.
            运行ToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Parses the tag written by btnMsgAtme_Click. For a tag ending
        /// ".../p/123?pid=456&amp;tb=abc吧;" this gives TID 123, PID 456 and forum abc, the 吧 before
        /// ";" being dropped. The pid pattern needs one character after the digits, here the
        /// "&amp;"; without a match a value is empty.
        /// </summary>
        private void btnMsgShow_MouseDown(object sender, MouseEventArgs e)
        {
            Button btn = (Button)sender;
            String url = btn.Tag.ToString();
            //1.快速回复
            String S_PID = Regex.Match(url, @"pid=(\d+).").Groups[1].Value;
            String S_TB = Regex.Match(url, @"tb=(.*?)吧;").Groups[1].Value;
            String S_TID = Regex.Match(url, @"/p/(.*?)\?pid=").Groups[1].Value;
            //2.打开帖子
            String burl = "file://" + AppDomain.CurrentDomain.BaseDirectory + String.Format("web\\thread.html?k={0}", S_TID);

            // The right button opens the local thread page in the embedded browser with the
            // thread's web address and forum; any other button opens the quick reply window.
            if (e.Button == MouseButtons.Right)
                //新建内嵌浏览器的对话框
                new browser(burl, String.Format("http://tieba.baidu.com/p/{0}", S_TID), S_TB).Show();
            else
                //快速回复框
                new post(S_TB, S_TID, S_PID).Show();
        }

        /// <summary>
        /// Opens the selected row of the personal list. Pages 1 and 2 use the reply list, any other
        /// value the collection list. Column 0 must hold a URL with "/p/" and digits, and column 1
        /// the forum; with no match tid is empty.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            ListView lst = (__MesPage == 1 || __MesPage == 2) ? lstUserInfoPageReply : lstUserInfoPageCollection;
            if (lst.SelectedItems.Count == 0)
            {
                MessageBox.Show("请选择一个贴子！");
                return;
            }
            String url; String tb; String tid;

            if (__MesPage == 1 || __MesPage == 2)
            {
                url = lstUserInfoPageReply.SelectedItems[0].Text;
                tb = lstUserInfoPageReply.SelectedItems[0].SubItems[1].Text;
            }
            else
            {
                url = lstUserInfoPageCollection.SelectedItems[0].Text;
                tb = lstUserInfoPageCollection.SelectedItems[0].SubItems[1].Text;
            }
            tid = Regex.Match(url, @"/p/(\d+)").Groups[1].Value;
            //2.打开帖子
            url = "file://" + AppDomain.CurrentDomain.BaseDirectory + String.Format("web\\thread.html?k={0}", tid);
            new browser(url, String.Format("http://tieba.baidu.com/p/{0}", tid), tb).Show();
        }

        /// <summary>
        /// Switches to the system message view and rebuilds its buttons from __SysMsg. The color
        /// swap only happens while label4 is dimmed, so a call while the view is shown just redraws
        /// it, which RefreshSysMsg relies on.
        /// </summary>
        private void label4_Click(object sender, EventArgs e)
        {
            //交换消息、日志导航按钮颜色
            if (label4.ForeColor == Color.FromArgb(224, 224, 224))
            { label4.ForeColor = Color.FromArgb(255, 255, 255); label2.ForeColor = Color.FromArgb(224, 224, 224); }
            //隐藏消息分类按钮
            btnMsgAtme.Visible = btnMsgDel.Visible = btnMsgNFans.Visible = btnMsgNFrd.Visible = btnMsgNGood.Visible = btnMsgReply.Visible = false;
            //清空现有列表
            for (int i = 0; i < __BMAO.Count; i++) { __BMAO[i].Visible = false; __BMAO[i].Dispose(); }
            __BMAO.Clear();
            //如果没有消息显示提示
            if (__SysMsg.Count == 0)
            {
                lblTip.Location = new Point(25, 106);
                lblTip.Visible = true;
            }
            else
            {
                lblTip.Visible = false;
            }
            //显示消息
            for (int i = 0; i < __SysMsg.Count; i++)
            {
                Button btn = new Button();
                btn.Name = String.Format("btnMsgAO{0}", i.ToString());
                btn.Text = __SysMsg[i].Title;
                btn.Size = btnMsgAO.Size;
                btn.BackColor = btnMsgAO.BackColor;
                btn.ForeColor = btnMsgAO.ForeColor;
                btn.Font = btnMsgAO.Font;
                btn.TextAlign = btnMsgAO.TextAlign;
                btn.ImageAlign = btnMsgAO.ImageAlign;
                btn.FlatStyle = btnMsgAO.FlatStyle;
                btn.FlatAppearance.BorderColor = btnMsgAO.FlatAppearance.BorderColor;
                btn.FlatAppearance.BorderSize = btnMsgAO.FlatAppearance.BorderSize;
                btn.FlatAppearance.CheckedBackColor = btnMsgAO.FlatAppearance.CheckedBackColor;
                btn.FlatAppearance.MouseDownBackColor = btnMsgAO.FlatAppearance.MouseDownBackColor;
                btn.FlatAppearance.MouseOverBackColor = btnMsgAO.FlatAppearance.MouseOverBackColor;
                btn.Image = btnMsgAO.Image;
                btn.UseVisualStyleBackColor = btnMsgAO.UseVisualStyleBackColor;

                // Rows are 51 pixels apart inside palMsgD, starting at 2; the third message (i =
                // 2) sits at 104.
                btn.Location = new Point(2, 51 * i + 2);
                btn.Visible = true;
                btn.Parent = palMsgD;
                // The tag links the button to its message so button9_Click_1 can show it.
                btn.Tag = __SysMsg[i];

                btn.Click += new EventHandler(button9_Click_1);

                btn.Show();

                __BMAO.Add(btn);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose; the base call runs in
            // both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
