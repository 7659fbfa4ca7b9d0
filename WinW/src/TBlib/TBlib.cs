using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TBlib
{
    /// <summary>
    /// 百度用户资料
    /// </summary>
    public class BDUMsg
    {
        public String User_Portrait = "";
        public String Phone = "";
        public String Email = "";
        public UserDetail User_Detail = new UserDetail();
    }
    public class UserDetail
    {
        public String Age = "";
        public String Concern = "";
        public String Fans = "";
        public String Genter = "";
        public String PlaceOfBirth = "";
        public String PlaceOfNow = "";
        public String PostNum = "";
        public String Profile = "";
        public String TBNum = "";
    }
    /// <summary>
    /// 一条@我的消息：Summary 为 "主题||回复"，TB 以“吧”结尾，PUrl 为 ".../p/TID?pid=PID"
    /// </summary>
    public class BDreplyme
    {
        public String user;
        public String Summary;
        public String Time;
        public String TB;
        public String PUrl;
    }
    /// <summary>
    /// 各类新消息的数目
    /// </summary>
    public class BDMessage
    {
        public int Atme;
        public int NewFans;
        public int NewGood;
        public int NewFriends;
        public int RaBiShi;
    }
    public static class TiebaEncodingHelper
    {
        /// <summary>
        /// 取 start 与 end 之间的文字，找不到时返回 ""
        /// </summary>
        public static String getsubstr(String str, String start, String end)
        {
            // Example: getsubstr("a[b]c", "[", "]") gives "b". end is searched only after start,
            // so a "]" before the "[" is skipped.
            int s = str.IndexOf(start);
            if (s == -1) return "";
            s += start.Length;
            int e = str.IndexOf(end, s);
            return e == -1 ? "" : str.Substring(s, e - s);
        }
    }
    public static class TiebaWebRequestHelper
    {
        /// <summary>
        /// post 为 null 时 GET，否则以表单 POST；返回 UTF-8 文本
        /// </summary>
        public static String http(String url, String post = null)
        {
            // Network errors propagate to the caller. Of the callers here, only list and postReply
            // catch them.
            WebClient wc = new WebClient();
            wc.Encoding = Encoding.UTF8;
            if (post == null)
                return wc.DownloadString(url);
            wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            return wc.UploadString(url, post);
        }
    }
    /// <summary>
    /// 百度账号登录：需要验证码时 NeedVcode 为真，VcodeMd5、VcodeUrl 给出验证码串与图片地址
    /// </summary>
    public class BDLogin
    {
        public String UserName;
        public String PassWord;
        public String BDUSS = "";
        public Boolean NeedVcode = false;
        public String VcodeMd5 = "";
        public String VcodeUrl = "";
        public String ErrorMsg = "";

        public BDLogin(String un, String pw)
        {
            UserName = un;
            PassWord = pw;
        }

        /// <summary>
        /// ErrorMsg and the captcha fields are set before error_code is checked, so a failed
        /// attempt still reports whether a code is needed next time. BDUSS changes only on success.
        /// </summary>
        public Boolean login(String vcode, String vcodemd5)
        {
            JObject jo = JObject.Parse(TiebaWebRequestHelper.http(Tieba.Host + "/c/s/login", String.Format("un={0}&passwd={1}&vcode={2}&vcode_md5={3}",
                Uri.EscapeDataString(UserName), Uri.EscapeDataString(PassWord), Uri.EscapeDataString(vcode), Uri.EscapeDataString(vcodemd5))));
            ErrorMsg = (String)jo["error_msg"] ?? "";
            // anti may be absent. need_vcode counts only when it is the string "1".
            NeedVcode = jo["anti"] != null && (String)jo["anti"]["need_vcode"] == "1";
            if (NeedVcode)
            {
                VcodeMd5 = (String)jo["anti"]["vcode_md5"];
                VcodeUrl = (String)jo["anti"]["vcode_pic_url"];
            }
            // error_code is compared as text. A numeric 0 in the JSON also matches, because the
            // string cast turns it into "0".
            if ((String)jo["error_code"] != "0") return false;
            BDUSS = (String)jo["user"]["BDUSS"];
            return true;
        }

        /// <summary>
        /// 返回 "0" 表示验证码正确
        /// </summary>
        public String checkvcode(String vcode, String vcodemd5)
        {
            return TiebaWebRequestHelper.http(Tieba.Host + String.Format("/c/s/checkvcode?vcode={0}&vcode_md5={1}", Uri.EscapeDataString(vcode), Uri.EscapeDataString(vcodemd5)));
        }
    }
    public static class Tieba
    {
        /// <summary>
        /// Prefixed to every request and to the thread links built by PUrl.
        /// </summary>
        public const String Host = "http://tieba.baidu.com";

        /// <summary>
        /// Any failure returns an empty array: network, bad JSON, or a missing or non-array key.
        /// Callers can't tell an error from an empty list.
        /// </summary>
        private static JArray list(String path, String BDUSS, String key)
        {
            try
            {
                // Example: "/c/u/fans?portrait=x" already has a query, so it becomes
                // "/c/u/fans?portrait=x&BDUSS=...". A path without one gets "?BDUSS=".
                return (JArray)JObject.Parse(TiebaWebRequestHelper.http(Host + path + (path.Contains("?") ? "&" : "?") + "BDUSS=" + Uri.EscapeDataString(BDUSS)))[key] ?? new JArray();
            }
            catch (Exception)
            {
                return new JArray();
            }
        }

        /// <summary>
        /// Example: tid 1002 and pid "2002" give Host + "/p/1002?pid=2002". A null pid leaves off
        /// the query.
        /// </summary>
        private static String PUrl(JToken t, String pid)
        {
            return String.Format("{0}/p/{1}{2}", Host, t["tid"], pid == null ? "" : "?pid=" + pid);
        }

        public static List<BDreplyme> getAtme(String BDUSS, String portrait, int pn)
        {
            List<BDreplyme> r = new List<BDreplyme>();
            // A null portrait is sent as an empty value, because EscapeDataString throws on null.
            foreach (JToken t in list("/c/u/feed/atme?pn=" + pn + "&portrait=" + Uri.EscapeDataString(portrait ?? ""), BDUSS, "at_list"))
                r.Add(new BDreplyme { user = (String)t["user"], Summary = t["title"] + "||" + t["content"], Time = (String)t["time"], TB = t["fname"] + "吧", PUrl = PUrl(t, (String)t["pid"]) });
            return r;
        }

        /// <summary>
        /// 每个粉丝为 "名字||头像||标签"
        /// </summary>
        public static List<String> getFans(String BDUSS, String portrait)
        {
            List<String> r = new List<String>();
            foreach (JToken t in list("/c/u/fans?portrait=" + Uri.EscapeDataString(portrait ?? ""), BDUSS, "user_list"))
                r.Add(t["name"] + "||" + t["portrait"] + "||" + t["tag"]);
            return r;
        }

        /// <summary>
        /// 精品贴：[标题, 吧主, 贴子地址, 吧名]
        /// </summary>
        public static List<String[]> getGThd(String BDUSS, String portrait)
        {
            List<String[]> r = new List<String[]>();
            foreach (JToken t in list("/c/u/feed/good?portrait=" + Uri.EscapeDataString(portrait ?? ""), BDUSS, "thread_list"))
                r.Add(new String[] { (String)t["title"], (String)t["good_by"], PUrl(t, null), t["fname"] + "吧" });
            return r;
        }

        /// <summary>
        /// 被删的贴：[吧名, 标题, 贴子地址, 删贴理由编号]
        /// </summary>
        public static List<String[]> getDelThd(String BDUSS, String type)
        {
            List<String[]> r = new List<String[]>();
            // type goes in unescaped, so it must already be URL-safe.
            foreach (JToken t in list("/c/u/feed/delete?type=" + type, BDUSS, "delete_list"))
                r.Add(new String[] { t["fname"] + "吧", (String)t["title"], PUrl(t, null), (String)t["reason"] });
            return r;
        }

        /// <summary>
        /// 自己的主题（type "thread"）或回复（type "reply"）：[贴子地址, 吧名]
        /// </summary>
        public static List<String[]> getMyPost(String BDUSS, String type)
        {
            List<String[]> r = new List<String[]>();
            foreach (JToken t in list("/c/u/feed/mypost?type=" + type, BDUSS, "post_list"))
                r.Add(new String[] { PUrl(t, (String)t["pid"]), (String)t["fname"] });
            return r;
        }

        public static BDUMsg getUserInfo(String BDUSS)
        {
            // Unlike the list calls, this throws on network errors or a missing user object.
            JToken u = JObject.Parse(TiebaWebRequestHelper.http(Host + "/c/u/user/profile?BDUSS=" + Uri.EscapeDataString(BDUSS)))["user"];
            // Absent profile fields become null, replacing the "" defaults.
            BDUMsg m = new BDUMsg();
            m.User_Portrait = (String)u["portrait"];
            m.Phone = (String)u["phone"];
            m.Email = (String)u["email"];
            m.User_Detail.Age = (String)u["age"];
            m.User_Detail.Concern = (String)u["concern"];
            m.User_Detail.Fans = (String)u["fans_num"];
            m.User_Detail.Genter = (String)u["sex"];
            m.User_Detail.PlaceOfBirth = (String)u["birthplace"];
            m.User_Detail.PlaceOfNow = (String)u["place"];
            m.User_Detail.PostNum = (String)u["post_num"];
            m.User_Detail.Profile = (String)u["intro"];
            m.User_Detail.TBNum = (String)u["tb_num"];
            return m;
        }

        /// <summary>
        /// 回复贴子，成功返回 ""，否则返回错误信息
        /// </summary>
        public static String postReply(String BDUSS, String tb, String tid, String pid, String content)
        {
            try
            {
                // tid and pid go in unescaped. A null pid sends an empty quote_id.
                JObject jo = JObject.Parse(TiebaWebRequestHelper.http(Host + "/c/c/post/add", String.Format("BDUSS={0}&kw={1}&tid={2}&quote_id={3}&content={4}",
                    Uri.EscapeDataString(BDUSS), Uri.EscapeDataString(tb), tid, pid, Uri.EscapeDataString(content))));
                // Success is "", so callers compare against the empty string. A failure without
                // error_msg returns null.
                return (String)jo["error_code"] == "0" ? "" : (String)jo["error_msg"];
            }
            catch (WebException ex)
            {
                // Only web errors are caught here. A non-JSON reply still throws to the caller.
                return ex.Message;
            }
        }
    }
}
