/*
 * A fixed-size reply dialog that sends its text box content under the current account's BDUSS to
 * the forum, thread and floor ids given to its constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TBlib;

namespace WinW
{
    /// <summary>
    /// 快速回复框：以当前账号回复 tb 吧贴子 tid 中的楼层 pid
    /// </summary>
    public class post : Form
    {
        private TextBox txtContent;

        private Button btnSend;

        private String __tb;

        private String __tid;

        private String __pid;

        public post(String tb, String tid, String pid)
        {
            __tb = tb;
            __tid = tid;
            __pid = pid;
            InitializeComponent();
            Text = String.Format("快速回复 - {0}吧", tb);
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            String err = Tieba.postReply(BDUserData.Get(BDUserData.DIndex).BDUSS, __tb, __tid, __pid, txtContent.Text);
            // An empty string from postReply counts as success and closes the dialog; any other
            // text is shown as the error, and the typed reply stays for another try.
            if (err == "")
            {
                MessageBox.Show("回复成功！");
                Close();
            }
            else
            {
                MessageBox.Show("回复失败：" + err);
            }
        }

        private void InitializeComponent()
        {
            txtContent = new TextBox();
            btnSend = new Button();
            SuspendLayout();
            txtContent.Location = new Point(12, 12);
            txtContent.Multiline = true;
            txtContent.Name = "txtContent";
            txtContent.Size = new Size(410, 120);
            txtContent.TabIndex = 0;
            btnSend.Location = new Point(342, 140);
            btnSend.Name = "btnSend";
            btnSend.Size = new Size(80, 28);
            btnSend.TabIndex = 1;
            btnSend.Text = "回复";
            btnSend.Click += new EventHandler(btnSend_Click);
            base.AutoScaleDimensions = new SizeF(7f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(434, 180);
            base.Controls.Add(btnSend);
            base.Controls.Add(txtContent);
            base.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.Name = "post";
            base.StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
