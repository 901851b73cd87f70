/*
 * Keeps OEM parameters and announcement lists in static fields that InitService fills. In Location
 * mode the OEM values come from the local server over the port connection. Otherwise they come
 * from a web JSON endpoint, and the "AnnounceLink" OEM value then names the announcement JSON to
 * download. Keys are stored in lowercase and GetOEM lowercases its argument, so lookups ignore
 * case. Load failures are swallowed, leaving the fields null, stale or partly filled.
 */
using System;
using System.Collections.Generic;

using IntegratedMarketing.GenericMessage;
using CodeTitans.JSon;
using PrinoVio.Util;
using PrinoVio.Enumeration;

namespace PrinoVio.Service
{
    /// <summary>
    /// 数据服务
    /// </summary>
    static class DataService
    {
        /// <summary>
        /// OEM参数.
        /// </summary>
        public static Dictionary<string, string> OEM;
        /// <summary>
        /// 不弹出公告列表
        /// </summary>
        public static List<AnnounceItem> Announces_NoPop;
        /// <summary>
        /// 弹出公告列表
        /// </summary>
        public static List<AnnounceItem> Announces_Pop;

        #region 服务程序启停
        /// <summary>
        /// 初始化服务程序.
        /// </summary>
        /// <param name="SoftID">软件ID</param>
        /// <param name="OEMVersionKey">OEM参数的版本Key</param>
        public static void InitService(int SoftID, string OEMVersionKey)
        {
            // In Location mode no announcements are loaded, so both lists keep their previous
            // values (null at first).
            if (PCommService.ServerLoc == EnumerationServerLoc.Location)
            {
                LoadOEMByIM(SoftID, OEMVersionKey);
            }
            else
            {
                LoadOEMData(SoftID, OEMVersionKey);
                LoadAnnounce(GetOEM("AnnounceLink"));
            }
        }

        /// <summary>
        /// 停止服务程序.
        /// </summary>
        public static void EndService() {}
        #endregion

        /// <summary>
        /// 通过进程间通讯(IM)加载OEM数据.
        /// </summary>
        /// <param name="SoftID">软件ID</param>
        /// <param name="OEMVersionKey">OEM参数的版本Key</param>
        public static void LoadOEMByIM(int SoftID, string OEMVersionKey)
        {
            // Replaced on each call, so keys from an earlier load do not survive.
            OEM = new Dictionary<string, string>();
            MessageBase MbSend = new MessageBase("Info", "GetOEMInfo", null);
            // Blocks until the local server answers. A null reply is handled as no link and sends
            // the code to the remote path.
            MessageBase MbResp = PCommService.npConnection.SendWaitResponse(MbSend);
            if (MbResp != null)
            {
                //OEM参数从服务端获取
                Message_Info_GetOEMInfo_Resp Moir = MbResp.Parameters as Message_Info_GetOEMInfo_Resp;
                // Keys are lowercased here to match GetOEM. AdLink is fixed rather than taken from
                // the reply.
                OEM.Add("Title".ToLower(), Moir.Title);
                OEM.Add("HelpLink".ToLower(), Moir.HelpLink);
                OEM.Add("Website".ToLower(), Moir.WebSite);
                OEM.Add("Theme".ToLower(), Moir.Theme);
                OEM.Add("AdLink".ToLower(), "about:blank");
            }
            else
            {
                //无联接下的单机模式
                PCommService.ServerLoc = EnumerationServerLoc.Remote;
                // ServerLoc was just set to Remote, so this recursive call takes the web branch
                // and recurses only once.
                InitService(SoftID, OEMVersionKey);
            }
        }

        /// <summary>
        /// 从服务端加载OEM数据.
        /// </summary>
        /// <param name="SoftID">软件ID</param>
        /// <param name="OEMVersionKey">OEM参数的版本Key</param>
        public static void LoadOEMData(int SoftID, string OEMVersionKey)
        {
            try
            {
                // The current tick count makes every request URL different, so a cached response
                // is not reused.
                string OEMInfo = ValidateNetwork.GetURLText(String.Format("http://{0}/API/OEM.php?sid={1}&vid={2}&_={3}", "login.vendor.example", SoftID, OEMVersionKey, DateTime.Now.Ticks));
                JSonReader Jr = new JSonReader();
                IJSonObject Ijs = Jr.ReadAsJSonObject(OEMInfo);
                if (Ijs != null)
                {
                    // OEM is replaced only when the text parsed as a JSON object. Otherwise the
                    // earlier dictionary, possibly null, stays in place.
                    OEM = new Dictionary<string, string>();
                    List<string> ListKey = new List<string>(Ijs.Names);
                    foreach (string key in ListKey)
                    {
                        string LowerName = key.ToLower();
                        // Keys that differ only in case share one entry, and the later one in
                        // Names order wins. For example, "Title" followed by "title" leaves the
                        // second value under "title".
                        if (OEM.ContainsKey(LowerName))
                        {
                            OEM[LowerName] = Ijs[key].StringValue;
                        }
                        else
                        {
                            OEM.Add(LowerName, Ijs[key].StringValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 加载广告
        /// </summary>
        /// <param name="Url">广告Url</param>
        public static void LoadAnnounce(string Url)
        {
            // With no link, neither list is touched.
            if (String.IsNullOrEmpty(Url))
                return;
            List<AnnounceItem> AI = new List<AnnounceItem>();
            // NoPop is reset before the download, so a failed fetch leaves NoPop empty while
            // Announces_Pop keeps its old value.
            Announces_NoPop = new List<AnnounceItem>();
            try
            {
                string LogJson = ValidateNetwork.GetURLText(Url);
                AI = fastJSON.JSON.ToObject<List<AnnounceItem>>(LogJson);
                if (AI != null)
                {
                    Announces_NoPop = AI.FindAll(delegate (AnnounceItem i)
                        { 
                            // isPop is compared as text. An item whose isPop is neither "0" nor
                            // "1" lands in neither list.
                            return "0".Equals(i.isPop); 
                        });
                    if (Announces_NoPop == null)
                        Announces_NoPop = new List<AnnounceItem>();
                    //弹出公告列表
                    Announces_Pop = AI.FindAll(delegate (AnnounceItem i) 
                        {
                            return "1".Equals(i.isPop);
                        });
                    if (Announces_Pop == null)
                        Announces_Pop = new List<AnnounceItem>();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取OEM参数.
        /// </summary>
        /// <param name="Name">OEM参数名称</param>
        /// <returns>OEM参数值</returns>
        public static string GetOEM(string Name)
        {
            // A null Name throws here. A missing key, or OEM not yet loaded, returns null. For
            // example, GetOEM("AnnounceLink") looks up "announcelink".
            string LowerName = Name.ToLower();
            if (OEM != null && OEM.ContainsKey(LowerName))
                return OEM[LowerName];
            return null;
        }
    }
}
