/*
 * Keeps the app's Baidu account list and box settings as static in-memory data and saves them to
 * and loads them from JSON files under the Data folder beside the executable. BDUserData holds the
 * account list and the selected index DIndex, and WClass serializes that list to Users.json and
 * reads it back. BoxSettingData holds a single settings value, which WClass saves to and loads
 * from Setting.json. WClass also checks the client login stored in TiebaboxUser.json against a
 * local server and clears it when the server does not confirm it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TBlib;
using System.Windows.Forms;
using System.IO;

namespace WinW
{
    /// <summary>
    /// 系统消息类
    /// </summary>
    public class SysMsg
    {
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Link { get; set; }
        public Thread Thread { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// Leaves Index at 0; the other constructor leaves Thread null.
        /// </summary>
        public SysMsg(string Tit, string Sum, Thread Thd)
        {
            Title = Tit;
            Summary = Sum;
            Link = "";
            Thread = Thd;
        }
        public SysMsg(string Tit, string Sum, string Lin, int Count)
        {
            Title = Tit;
            Summary = Sum;
            Link = Lin;
            Index = Count;
        }
    }
    /// <summary>
    /// 百度用户数据
    /// </summary>
    public class BDUserData
    {
        public static List<BDUser> __BDUserArray = new List<BDUser>();
        public static int DIndex = -1;
        /// <summary>
        /// Any index outside the list, including the default DIndex of -1, yields a placeholder
        /// whose Name, PassWord and BDUSS are the text "null". BDUser is a struct, so the caller
        /// gets a copy and must call Set(user, index) to store any changes.
        /// </summary>
        public static BDUser Get(int index)
        {
            TBlib.BDUMsg bdumsg = new TBlib.BDUMsg();
            bdumsg.User_Portrait = "";
            bdumsg.Phone = "";
            bdumsg.Email = "";
            bdumsg.User_Detail.Age = "";
            bdumsg.User_Detail.Concern = "";
            bdumsg.User_Detail.Fans = "";
            bdumsg.User_Detail.Genter = "";
            bdumsg.User_Detail.PlaceOfBirth = "";
            bdumsg.User_Detail.PlaceOfNow = "";
            bdumsg.User_Detail.PostNum = "";
            bdumsg.User_Detail.Profile = "";
            bdumsg.User_Detail.TBNum = "";

            BDUser a = new BDUser(); a.Name = "null"; a.PassWord = "null"; a.BDUSS = "null"; a.BDUMsg = bdumsg;
            if (index < 0 || index >= __BDUserArray.Count)
                return a;
            else
                return __BDUserArray[index];
        }
        /// <summary>
        /// An index outside the list is ignored silently; it never appends.
        /// </summary>
        public static void Set(BDUser _BDUser, int index)
        {
            if (index < 0 || index >= __BDUserArray.Count)
                return;
            else
                __BDUserArray[index] = _BDUser;
        }
        public static void Set(BDUser _BDUser)
        {
            __BDUserArray.Add(_BDUser);
        }
        /// <summary>
        /// A null list is ignored; otherwise the users are appended after the existing ones.
        /// </summary>
        public static void Set(List<BDUser> List_BDUser)
        {
            if (List_BDUser == null)
                return;
            __BDUserArray.AddRange(List_BDUser);
        }
        /// <summary>
        /// Removing an entry moves every later user down one index, and DIndex is not adjusted
        /// here.
        /// </summary>
        public static void Delete(int index)
        {
            if (index < 0 || index >= __BDUserArray.Count)
                return;
            __BDUserArray.RemoveAt(index);
        }
    }
    public static class BoxSettingData
    {
        public static BoxSetting __BoxSetting;
        public static void Set(BoxSetting _BoxSetting)
        {
            __BoxSetting = _BoxSetting;
        }
    }
    public class WClass
    {
        public static string tbuser = "";
        public static string tbusercs = "";
        //检查贴吧app客户端登陆状态
        public static void tbuserrefresh()
        {
            try
            {
                StreamReader SR = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + "Data\\TiebaboxUser.json");
                string tbf = SR.ReadToEnd();
                SR.Close();
                // The cs value is the text between the first `{"cs":"` and the following
                // `","un":"`, so the file must keep exactly this key order and spacing.
                tbusercs = TBlib.TiebaEncodingHelper.getsubstr(tbf, "{\"cs\":\"", "\",\"un\":\"");
                tbuser = TBlib.TiebaEncodingHelper.getsubstr(tbf, "\"un\":\"", "\"}");
                string tf = TBlib.TiebaWebRequestHelper.http("http://localhost/tbbox/client/islogin.php?cs=" + tbusercs);
                // If the server's reply is not exactly the stored user name, the saved login is
                // dropped and the file is rewritten as `{"cs":"","un":""}`.
                if (tf != tbuser)
                {
                    tbuser = "";
                    tbusercs = "";
                    StreamWriter SW = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "Data\\TiebaboxUser.json");
                    SW.Write("{\"cs\":\"" + tbusercs + "\",\"un\":\"" + tbuser + "\"}");
                    SW.Close();
                }
            }
            catch
            {
            }

        }
        //json
        public static string BDUserDataToJSON()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(BDUserData.__BDUserArray);
        }
        public static string getmain()
        {
            // When no valid user is selected, this serializes the placeholder from Get.
            return Newtonsoft.Json.JsonConvert.SerializeObject(BDUserData.Get(BDUserData.DIndex));
        }
        public static void SaveBDUserData()
        {
            //Users.json
            string __BDUserCSON = BDUserDataToJSON();
            // FileMode.Create truncates any existing Users.json. It throws if the Data folder does
            // not exist, and nothing here catches that.
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Data\\Users.json", FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.Write(__BDUserCSON);
            //清空缓冲区
            sw.Flush();
            //关闭流
            sw.Close();
            fs.Close();
        }
        public static void ReadBDUserData()
        {
            // OpenOrCreate creates an empty file the first time. Newtonsoft returns null for empty
            // text, so Set ignores it and the list stays unchanged.
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Data\\Users.json", FileMode.OpenOrCreate);
            StreamReader sr = new StreamReader(fs);
            string t = sr.ReadToEnd();
            // The users are added to whatever the list already holds, so a second call adds every
            // user again.
            BDUserData.Set(Newtonsoft.Json.JsonConvert.DeserializeObject<List<BDUser>>(t));
            sr.Dispose();
            sr.Close();
            fs.Close();
        }

        public static string BoxSettingToJSON()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(BoxSettingData.__BoxSetting);
        }
        public static void SaveBoxSettingData()
        {
            //Setting.json
            string __BoxSetting = BoxSettingToJSON();
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Data\\Setting.json", FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.Write(__BoxSetting);
            //清空缓冲区
            sw.Flush();
            //关闭流
            sw.Close();
            fs.Close();
        }
        public static void ReadBoxSettingData()
        {
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Data\\Setting.json", FileMode.OpenOrCreate);
            StreamReader sr = new StreamReader(fs);
            string t = sr.ReadToEnd();
            // An empty or new Setting.json gives null, which is replaced by a default BoxSetting
            // with every int set to 0 and xwb set to null.
            BoxSettingData.Set(Newtonsoft.Json.JsonConvert.DeserializeObject<BoxSetting?>(t) ?? new BoxSetting());
            sr.Dispose();
            sr.Close();
            fs.Close();
        }
    }
    #region 内存结构
    #region 百度用户
    /// <summary>
    /// 百度用户
    /// </summary>
    public struct BDUser
    {
        public String Name; public String PassWord; public String BDUSS; public TBlib.BDUMsg BDUMsg;
    }
    #endregion

    #region 设置
    /// <summary>
    /// A value type, so changes to a copy reach the stored settings only through
    /// BoxSettingData.Set.
    /// </summary>
    public struct BoxSetting
    {
        public int Box_brow;
        public int DIndex;
        public int Hello;
        public int MPage;
        public int Exit;
        public string xwb;
    }
    #endregion
    #region 百度客户端
    public static class tbform
    {
        /// <summary>
        /// A shared reference to the login form, so other code can reach one instance.
        /// </summary>
        public static TiebaboxLoginForm tf;
    }
    #endregion
    #endregion
}
