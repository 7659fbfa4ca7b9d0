/*
 * Visible to COM so script in the login page can call web_tb_callback, which saves the user name
 * and cs value as JSON under Data and then closes the login form.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json;
using WinW.Properties;

namespace WinW
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class tblogin
    {
        public void web_tb_callback(string un, string cs)
        {
            try
            {
                StreamWriter sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + @"Data\TiebaboxUser.json");
                // JsonConvert.ToString quotes and escapes each value, so the hand-built object
                // stays valid JSON.
                sw.Write("{\"cs\":" + JsonConvert.ToString(cs) + ",\"un\":" + JsonConvert.ToString(un) + "}");
                sw.Close();
                MessageBox.Show("登录成功，你可以在 扩展->云备份 中备份你的数据");
                tbform.tf.Close();
            }
            catch
            {
                MessageBox.Show("登录失败，磁盘读写错误");
            }
        }
    }
}
