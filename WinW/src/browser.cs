/*
 * A window filled by a WebBrowser, with script errors suppressed, that opens one page and shows
 * its real address, after the forum name if one is given, in the title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinW
{
    /// <summary>
    /// 内嵌浏览器：打开 url；realurl 为该页的真实地址，tb 为所在的吧
    /// </summary>
    public class browser : Form
    {
        private WebBrowser wb;

        private String __url;

        private String __realurl;

        private String __tb;

        /// <summary>
        /// Uses the same address for loading and display, with no forum, so the title is the
        /// address alone.
        /// </summary>
        public browser(String url) : this(url, url, "")
        {
        }

        public browser(String url, String realurl, String tb)
        {
            __url = url;
            __realurl = realurl;
            __tb = tb;
            InitializeComponent();
            wb.Tag = realurl ?? "";
            Text = (tb == "" ? "" : tb + "吧 - ") + realurl;
            wb.Navigate(url);
        }

        private void InitializeComponent()
        {
            wb = new WebBrowser();
            SuspendLayout();
            wb.Dock = DockStyle.Fill;
            wb.Name = "wb";
            wb.ScriptErrorsSuppressed = true;
            base.AutoScaleDimensions = new SizeF(7f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(900, 640);
            base.Controls.Add(wb);
            base.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            base.Name = "browser";
            base.StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
