using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinW
{
    /// <summary>
    /// 贴吧盒子账号登录：页面登录成功后调用 window.external.web_tb_callback(un, cs)
    /// </summary>
    public class TiebaboxLoginForm : Form
    {
        private WebBrowser wb;

        public TiebaboxLoginForm()
        {
            InitializeComponent();
            // The page calls web_tb_callback through this object, so the class must stay
            // COM-visible.
            wb.ObjectForScripting = new tblogin();
            wb.Navigate("http://localhost/tbbox/client/login.php");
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
            base.ClientSize = new Size(480, 360);
            base.Controls.Add(wb);
            base.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            base.Name = "TiebaboxLoginForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            Text = "登录贴吧盒子账号";
            ResumeLayout(false);
        }
    }
}
