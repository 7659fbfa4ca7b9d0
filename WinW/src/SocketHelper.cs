/*
 * Fetches a server path over HTTP, opens a WebSocket to it, and shows each incoming JSON message
 * as a tray balloon tip. The latest message's title, content and link are kept in an array that
 * callers read with GetSMG and clear with DelSMG.
 */
using System;
using System.Net;
using System.Windows.Forms;
using WebSocket4Net;
using Newtonsoft.Json.Linq;
using TBlib;

namespace WinW
{
    public class SocketHelper
    {
        private NotifyIcon nf;
        private WebSocket websocket;
        private string link = "";
        private string[] tStrArr = { };
        public SocketHelper(NotifyIcon nf)
        {
            this.nf = nf;
            nf.BalloonTipClicked += Nf_BalloonTipClicked;
            WebClient wc = new WebClient();
            // The constructor blocks on this download, and any exception it throws escapes the
            // constructor.
            string serverIP = wc.DownloadString("http://tb.updates.example/client/socketsend.php?type=get&soft=tbpc&ver=2001");
            websocket = new WebSocket("ws://ws.smartgslb.com:11233/" + serverIP);
            websocket.MessageReceived += websocket_MessageReceived;
            websocket.Open();
        }
        private void websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                // All exceptions are swallowed; if parsing fails, link and the stored array keep
                // the previous message's values.
                JObject jobj = JObject.Parse(e.Message);
                link = (string)jobj["link"];
                nf.ShowBalloonTip(5000, (string)jobj["title"], (string)jobj["content"], ToolTipIcon.Info);
                tStrArr = new string[] {
                    (string)jobj["title"],
                    (string)jobj["content"],
                    (string)jobj["link"]
                };
            }
            catch (Exception) { }
        }
        private void Nf_BalloonTipClicked(object sender, EventArgs e)
        {

        }
        public string[] GetSMG()
        {
            return tStrArr;
        }
        public void DelSMG()
        {
            tStrArr = new string[] { };
        }
    }
}
