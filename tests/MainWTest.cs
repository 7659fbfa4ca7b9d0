/*
 * NUnit tests that drive the main window on an STA thread by calling its private handlers and
 * reading its private fields by name through UI. The one-time setup writes the Data files and
 * compiles an addon, starts the message-box answerer, then creates and shows a single window that
 * every test shares. Account state is static and shared too, so tests that change the current
 * index set it back to 1 in finally. Results that load asynchronously are awaited with UI.Wait,
 * which pumps the UI thread and fails the test after its timeout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using WinW;

namespace Tests
{
    /// <summary>
    /// TiebaBox's main window as Program.Main starts it, against the stand-in; the current
    /// account at start is tbtester (Users.json index 1, Setting.json DIndex 1).
    /// </summary>
    [Apartment(ApartmentState.STA)]
    public class MainWTest
    {
        /// <summary>
        /// The folder the tests write Data and addons files into and read them back from.
        /// </summary>
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The one window all tests use; lists, selections and the open tab left by one test are
        /// still there for the next.
        /// </summary>
        MainW w;

        [OneTimeSetUp]
        public void Start()
        {
            Directory.CreateDirectory(Dir + "addons");
            // The addon sleeps for 600000 ms, so T5 can find its thread still alive and stop it.
            UI.Compile(Dir + "addons/Ext.exe", "class E { static void Main() { System.Threading.Thread.Sleep(600000); } }");
            // Index 0 is guest and index 1 is tbtester, the only account with a portrait; the
            // login test later appends a third account.
            File.WriteAllText(Dir + "Data/Users.json", "[{\"Name\":\"guest\",\"BDUSS\":\"BDUSS-guest\"},{\"Name\":\"tbtester\",\"BDUSS\":\"BDUSS-tbtester\",\"BDUMsg\":{\"User_Portrait\":\"p_tbtester\"}}]");
            File.WriteAllText(Dir + "Data/Setting.json", "{\"DIndex\":1,\"xwb\":\"\"}");
            // An account whose cs is unknown to the server; T0 expects start-up to overwrite this
            // file with empty cs and un.
            File.WriteAllText(Dir + "Data/TiebaboxUser.json", "{\"cs\":\"nosuch\",\"un\":\"ghost\"}");
            // Started before the window exists, so any message box raised while constructing or
            // showing it is answered rather than left blocking.
            UI.Answer();
            w = new MainW();
            w.Show();
        }

        T F<T>(string name) => UI.F<T>(w, name);

        /// <summary>
        /// Invokes the handler directly instead of through its control, with EventArgs.Empty and a
        /// null sender unless one is given.
        /// </summary>
        void Click(string handler, object sender = null) => UI.Call(w, handler, sender, EventArgs.Empty);

        /// <summary>
        /// Boxes builds up across all tests, so this is null only before the first box; after a
        /// click that shows no box it still returns an older text.
        /// </summary>
        string LastBox => UI.Boxes.LastOrDefault();

        /// <summary>
        /// Disposed buttons are skipped, so only the buttons still shown count.
        /// </summary>
        List<string> Shown(string list) => F<List<Button>>(list).Where(b => !b.IsDisposed).Select(b => b.Text).ToList();

        /// <summary>
        /// Waits until the list matches the given texts exactly and in order; with no texts it
        /// waits until the list is empty.
        /// </summary>
        void Expect(string handler, params string[] texts)
        {
            Click(handler);
            UI.Wait(() => Shown("__BMS").SequenceEqual(texts));
            Assert.That(Shown("__BMS"), Is.EqualTo(texts));
        }

        /// <summary>
        /// Passes once any row's first column contains the given text; otherwise Wait fails the
        /// test after its timeout.
        /// </summary>
        void Page(string handler, string list, string row)
        {
            Click(handler);
            UI.Wait(() => F<ListView>(list).Items.Cast<ListViewItem>().Any(i => i.Text.Contains(row)));
        }

        /// <summary>
        /// Returns the newest open browser, so the handler must leave it open; a modal one would
        /// already have been closed by the answerer.
        /// </summary>
        browser LastBrowser(string handler, params object[] args)
        {
            UI.Call(w, handler, args);
            return Application.OpenForms.OfType<browser>().Last();
        }

        [Test]
        public void T0_StartReadsDataChecksTiebaboxAccountOpensSocketListsAddons()
        {
            Assert.That(BDUserData.Get(BDUserData.DIndex).Name, Is.EqualTo("tbtester"));
            // The file now holds empty cs and un, showing the start-up check cleared the unknown
            // account.
            Assert.That(File.ReadAllText(Dir + "Data/TiebaboxUser.json"), Is.EqualTo("{\"cs\":\"\",\"un\":\"\"}"));
            Assert.That(F<SocketHelper>("__sh"), Is.Not.Null);
            Assert.That(F<ListBox>("addons_list").Items, Has.Member("Ext.exe"));
            // Before any page is loaded, copying the page address only reports that it cannot be
            // read.
            Click("button19_Click");
            Assert.That(LastBox, Is.EqualTo("无法获取该页地址"));
        }

        [Test]
        public void T0_FirstRunWithoutSettingFileAndNoCurrentAccount()
        {
            // Kept so the finally block can put the file back for later tests.
            string setting = File.ReadAllText(Dir + "Data/Setting.json");
            File.Delete(Dir + "Data/Setting.json");
            try
            {
                WClass.ReadBoxSettingData();
                // With no setting file, the current account index falls back to 0.
                Assert.That(BoxSettingData.__BoxSetting.DIndex, Is.EqualTo(0));
                BDUserData.DIndex = -1;
                // An index of -1 means no current account, and getmain then reports the name as
                // the text null.
                Assert.That(WClass.getmain(), Does.Contain("\"Name\":\"null\""));
            }
            finally
            {
                File.WriteAllText(Dir + "Data/Setting.json", setting);
                WClass.ReadBoxSettingData();
                // Restores tbtester as the current account whatever the test above did.
                BDUserData.DIndex = 1;
            }
        }

        [Test]
        public void T1_LoginWithCodeSavesAccountAndMakesItCurrent()
        {
            TextBox code = F<TextBox>("textBox4");
            F<TextBox>("textBox2").Text = "coder";
            F<TextBox>("textBox3").Text = "code456";
            try
            {
                // The first attempt for this user only asks for a captcha, whose image address
                // carries the md5 the window keeps.
                Click("btnLogin_Click");
                Assert.That(LastBox, Is.EqualTo("请输入验证码"));
                Assert.That(F<PictureBox>("pictureBox9").ImageLocation, Does.Contain("/c/s/vcode?md5=" + F<string>("__Vcode_Md5")));
                string log = File.ReadAllText(Environment.GetEnvironmentVariable("TBBOX_STUB_LOG") ?? "/tmp/tbbox-stub.log");
                // The server writes each login captcha to a log that grows across runs, so the
                // last match is the code for this attempt.
                string right = Regex.Matches(log, "vcode for login: (\\w+)").Cast<Match>().Last().Groups[1].Value;
                code.Text = "0000";
                // Setting the text alone recolours the box: red for a wrong code, green for the
                // right one.
                Assert.That(code.BackColor, Is.EqualTo(Color.FromArgb(231, 76, 60)));
                code.Text = right;
                Assert.That(code.BackColor, Is.EqualTo(Color.FromArgb(153, 200, 104)));
                Click("btnLogin_Click");
                Assert.That(LastBox, Is.EqualTo("登录成功！"));
                // The new account becomes current, with its details loaded as well as its BDUSS.
                Assert.That(BDUserData.Get(BDUserData.DIndex).BDUSS, Is.EqualTo("BDUSS-coder"));
                Assert.That(BDUserData.Get(BDUserData.DIndex).BDUMsg.User_Detail.PlaceOfNow, Is.EqualTo("深圳"));
                Assert.That(File.ReadAllText(Dir + "Data/Users.json"), Does.Contain("\"Name\":\"coder\",\"PassWord\":\"code456\",\"BDUSS\":\"BDUSS-coder\""));
                // Both the saved account, password included, and the new current index reach disk.
                Assert.That(File.ReadAllText(Dir + "Data/Setting.json"), Does.Contain("\"DIndex\":" + BDUserData.DIndex));
            }
            finally
            {
                // Only the index is restored; the coder account stays in Users.json.
                BDUserData.DIndex = 1;
            }
        }

        [Test]
        public void T1_WrongPasswordResetAndCodeWithNoLogin()
        {
            F<TextBox>("textBox2").Text = "guest";
            F<TextBox>("textBox3").Text = "wrong";
            Click("btnLogin_Click");
            Assert.That(LastBox, Is.EqualTo("登录失败：用户名或密码错误"));
            // The reset handler is given button1 as sender, and after it the pending login object
            // is gone.
            Click("button1_Click_2", F<Button>("button1"));
            Assert.That(LastBox, Is.EqualTo("重置登录状态完毕！"));
            Assert.That(F<object>("__bdl"), Is.Null);
            F<TextBox>("textBox4").Text = "abcd";
            // With no login pending, any code leaves the box white.
            Assert.That(F<TextBox>("textBox4").BackColor, Is.EqualTo(Color.FromArgb(255, 255, 255)));
        }

        [Test]
        public void T2_MessageCentreListsAtmeFansGoodThreadsAndFriends()
        {
            Expect("btnMsgAtme_Click", "guest：@tbtester @coder 来看看  (2026-11-05 09:30)\r\n @提到我的主题:代码求助 >> 编程吧",
                "coder：@tbtester 很好用  (2026-11-04 09:00)\r\n @提到我的主题:盒子好用吗 >> 测试吧");
            // Each mention button keeps its thread address, pid and forum name, ended by a
            // semicolon, in Tag; T3 builds a browser from this value.
            Assert.That(F<List<Button>>("__BMS")[0].Tag, Is.EqualTo("http://tieba.baidu.com/p/1002?pid=2002&tb=编程吧;"));
            Expect("btnMsgNFans_Click", "coder", "guest");
            // Fan buttons hold each fan's intro in Tag and show an avatar.
            Assert.That(F<List<Button>>("__BMS").Select(b => b.Tag), Is.EqualTo(new[] { "写代码", "路过" }));
            Assert.That(F<List<Button>>("__BMS")[0].Image, Is.Not.Null);
            Expect("btnMsgNGood_Click", "盒子好用吗（测试吧）\r\n 被吧主 吧主甲 添加到精品贴");
            Click("btnMsgNFrd_Click");
            Assert.That(LastBox, Is.EqualTo("请使用 贴吧官方客户端 查看本消息。"));
        }

        [Test]
        public void T2_DeletedPostsByCategoryWithReasonUnknownIdAndEmptyCategory()
        {
            Click("btnMsgDel_Click");
            // Opening deleted posts reveals the panel of category buttons.
            Assert.That(F<TableLayoutPanel>("tableLayoutPanel1").Visible, Is.True);
            Expect("button2_Click_1", "测试吧：广告贴 \r\n小广告太多啦。商品交易贴，度娘建议每天不能超过5条哦。");
            // A deletion with no reason shows the text null in its place.
            Expect("button6_Click_1", "测试吧：旧贴 \r\nnull");
            // No texts expected: this category empties the list, and its message box comes
            // afterwards, hence the second wait.
            Expect("button5_Click_1");
            UI.Wait(() => LastBox == "这个分类下你还没有贴子被删呢！(╯3╰)");
            Assert.That(LastBox, Is.EqualTo("这个分类下你还没有贴子被删呢！(╯3╰)"));
        }

        [Test]
        public void T3_RightClickOpensThreadOtherClickPostsReply()
        {
            Click("btnMsgAtme_Click");
            UI.Wait(() => Shown("__BMS").Count == 2);
            Button first = F<List<Button>>("__BMS")[0];
            // From the Tag, a pid of 2002 and the forum 编程吧 for thread 1002 give a local thread
            // page with k=1002, a real address without pid, and the forum name 编程 without its
            // trailing 吧.
            browser b = LastBrowser("btnMsgShow_MouseDown", first, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
            Assert.That(UI.F<string>(b, "__url"), Does.EndWith("web\\thread.html?k=1002"));
            Assert.That(UI.F<string>(b, "__realurl"), Is.EqualTo("http://tieba.baidu.com/p/1002"));
            Assert.That(UI.F<string>(b, "__tb"), Is.EqualTo("编程"));
            // Any button other than the right one opens the reply dialog instead.
            UI.Call(w, "btnMsgShow_MouseDown", first, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            post p = Application.OpenForms.OfType<post>().Last();
            UI.F<TextBox>(p, "txtContent").Text = "快速回复测试";
            // The send handler is called directly on the dialog, so the reply goes out under the
            // current account.
            UI.Call(p, "btnSend_Click", null, EventArgs.Empty);
            Assert.That(LastBox, Is.EqualTo("回复成功！"));
            Page("btnPageReply_Click", "lstUserInfoPageReply", "/p/1002?pid=");
            // The reply page then has a 编程 row for thread 1002 with a numeric pid.
            Assert.That(F<ListView>("lstUserInfoPageReply").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + " " + i.Text),
                Has.Some.Match("^编程 http://tieba.baidu.com/p/1002\\?pid=\\d+$"));
        }

        [Test]
        public void T4_PushedMessagesListAndEachOpensOnceAndGoes()
        {
            Click("label4_Click");
            foreach (string t in new[] { "通知一", "通知二" })
            {
                // Each push goes over HTTP to the server, which forwards it to the window's
                // socket; the wait lasts until a button with that title appears.
                UI.Http("http://tb.updates.example/client/socketsend.php?type=send&content=c&link=http://tieba.baidu.com/p/1001&title=" + Uri.EscapeDataString(t));
                UI.Wait(() => Shown("__BMAO").Contains(t));
            }
            foreach (string t in new[] { "通知一", "通知二" })
            {
                int opened = UI.ModalBrowsers;
                // Selecting a pushed message and pressing btnMsgShow opens one modal browser,
                // which the answerer cancels and counts, and removes the message from the list.
                Click("button9_Click_1", F<List<Button>>("__BMAO").First(b => !b.IsDisposed && b.Text == t));
                F<Button>("btnMsgShow").PerformClick();
                Assert.That(UI.ModalBrowsers, Is.EqualTo(opened + 1));
                Assert.That(Shown("__BMAO"), Has.No.Member(t));
            }
            // Once both have been opened, no message with a link is left.
            Assert.That(F<List<SysMsg>>("__SysMsg").Where(m => m.Link != ""), Is.Empty);
        }

        [Test]
        public void T5_ExtensionRunsIsListedAndStopsOnYes()
        {
            Click("label4_Click");
            F<ListBox>("addons_list").SelectedItem = "Ext.exe";
            // Double-clicking a selected addon runs it and adds a message titled with its file
            // name, carrying the thread it runs on.
            Click("addons_list_DoubleClick");
            SysMsg run = F<List<SysMsg>>("__SysMsg").Single(m => m.Title == "Ext.exe");
            UI.Wait(() => run.Thread.IsAlive);
            // The last matching button is taken because earlier tests may have left older ones in
            // the list.
            Click("button9_Click_1", F<List<Button>>("__BMAO").Last(b => !b.IsDisposed && b.Text == "Ext.exe"));
            Assert.That(F<Button>("btnMsgShow").Text, Does.EndWith("(点击停止运行)"));
            F<Button>("btnMsgShow").PerformClick();
            // Stopping asks first; the answerer replies Yes, so the run ends and both its message
            // and its button go away.
            Assert.That(LastBox, Is.EqualTo("是否关闭该扩展？这可能导致数据丢失！"));
            UI.Wait(() => !F<List<SysMsg>>("__SysMsg").Contains(run));
            Assert.That(run.Thread.IsAlive, Is.False);
            Assert.That(Shown("__BMAO"), Has.No.Member("Ext.exe"));
        }

        [Test]
        public void T6_OpenThreadFromReplyAndCollectionLists()
        {
            // Selecting the third tab comes before the reply page is loaded.
            F<TabControl>("tabControl1").SelectedIndex = 2;
            Page("btnPageReply_Click", "lstUserInfoPageReply", "/p/1003?pid=2003");
            ListView reply = F<ListView>("lstUserInfoPageReply");
            reply.Items.Cast<ListViewItem>().First(i => i.Text.Contains("/p/1003?pid=2003")).Selected = true;
            // With a reply row selected, the menu item opens its thread: the page for k=1003 and
            // forum 编程.
            browser b = LastBrowser("toolStripMenuItem2_Click", null, EventArgs.Empty);
            Assert.That(UI.F<string>(b, "__url"), Does.EndWith("web\\thread.html?k=1003"));
            Assert.That(UI.F<string>(b, "__tb"), Is.EqualTo("编程"));
            // Each collection entry is a thread address paired with its forum name.
            File.WriteAllText(Dir + "Data/collection.json", "[[\"http://tieba.baidu.com/p/1001\",\"测试\"]]");
            Page("btnPageCollection_Click", "lstUserInfoPageCollection", "/p/1001");
            Click("toolStripMenuItem2_Click");
            // With nothing selected, the menu item only asks for a selection.
            Assert.That(LastBox, Is.EqualTo("请选择一个贴子！"));
            F<ListView>("lstUserInfoPageCollection").Items[0].Selected = true;
            b = LastBrowser("toolStripMenuItem2_Click", null, EventArgs.Empty);
            Assert.That(UI.F<string>(b, "__url"), Does.EndWith("web\\thread.html?k=1001"));
            Assert.That(UI.F<string>(b, "__tb"), Is.EqualTo("测试"));
        }

        [Test]
        public void T7_CopyPageAddress()
        {
            Page("btnPageThd_Click", "lstUserInfoPageReply", "/p/1001");
            Click("button19_Click");
            // After the threads page loads, the address copied is the current account's home page,
            // which is tbtester here.
            Assert.That(Clipboard.GetText(), Is.EqualTo("http://tieba.baidu.com/home/main?un=tbtester"));
        }

        [Test]
        public void T8_TiebaboxLoginWritesFileThatRefreshKeeps()
        {
            Click("btnTbLogin_Click");
            Assert.That(tbform.tf.Visible, Is.True);
            // The login reply contains the cs for boxuser, which is passed to the callback as the
            // server would.
            string page = UI.Http("http://localhost/tbbox/client/login.php?un=boxuser&pw=boxpass");
            string cs = Regex.Match(page, "\"boxuser\", \"(\\w+)\"").Groups[1].Value;
            new tblogin().web_tb_callback("boxuser", cs);
            Assert.That(LastBox, Does.StartWith("登录成功"));
            // A successful callback disposes the login form.
            Assert.That(tbform.tf.IsDisposed, Is.True);
            // Refreshing runs off the UI thread, and the name read from the saved file survives
            // it.
            UI.Off(() => { WClass.tbuserrefresh(); return WClass.tbuser; });
            Assert.That(WClass.tbuser, Is.EqualTo("boxuser"));
            // A second callback on a fresh form with the same cs also succeeds.
            tbform.tf = new TiebaboxLoginForm();
            new tblogin().web_tb_callback("boxuser", cs);
            Assert.That(LastBox, Does.StartWith("登录成功"));
        }
    }
}
