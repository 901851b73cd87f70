/*
 * Tracks the signed-in account in one static LoginStatus and watches it with background threads
 * that raise LoginOut. InitService fills the status from the local server when PCommService is in
 * Location mode. Login fills it either for the built-in Test account or from a web reply made of
 * '|'-separated fields that decides between VIP and User. Every path starts an expiry thread that
 * polls once a second. Web logins also start a thread that calls Check every 30 seconds, and the
 * local path starts one that probes the port connection every 3 seconds. EndService aborts the
 * running threads and, after a web session, signs out through Out.
 */
using System;
using System.Net;
using System.Threading;

using PrinoVio.Enumeration;
using PrinoVio.Util;
using IntegratedMarketing.GenericMessage;

namespace PrinoVio.Service
{
    /// <summary>
    /// This mutable record is shared between the calling thread and the monitor threads. Its
    /// defaults describe a not-logged-in Test user whose ExpTime is MinValue.
    /// </summary>
    internal class LoginStatus
    {
        public string UserName = "";
        public string Password = "";
        public EnumerationUserType UserType = EnumerationUserType.Test;
        public DateTime ExpTime = DateTime.MinValue;
        public string SoftKey = "";
    }

    /// <summary>
    /// 登录服务
    /// </summary>
    static class LoginService
    {
        /// <summary>
        /// 登录状态变化事件.
        /// </summary>
        public static event LoginOutHandle LoginOut;
        /// <summary>
        /// 当前登录账户信息
        /// </summary>
        public static LoginStatus LoginStatus
        {
            get
            {
                // The same instance is reused for every session and its fields are overwritten in
                // place, so a reference held by a caller sees later changes.
                return _LoginStatus;
            }
        }

        private static void OnLoginOut(EnumerationOutCauses OutCode)
        {
            // Runs on the monitor threads. With no subscriber, the event is dropped.
            if (LoginOut != null)
                LoginOut(OutCode);
        }

        #region 服务程序启停
        /// <summary>
        /// 初始化LoginService服务.
        /// </summary>
        /// <param name="TestSeconds">试用时间(当使用本地认证时)</param>
        public static void InitService(int TestSeconds)
        {
            // Stored for all later logins, so the value passed to Init decides the length of Test
            // and User sessions.
            _TestSeconds = TestSeconds;
            // Only Location mode does work here. In Remote mode the method returns without
            // starting any thread.
            if (PCommService.ServerLoc == EnumerationServerLoc.Location) //本地认证
            {
                if (PCommService.npConnection != null && PCommService.npConnection.Connected)
                {
                    MessageBase MbSend = new MessageBase("Info", "GetLoginUser", null);
                    MessageBase MbResp = PCommService.npConnection.SendWaitResponse(MbSend);
                    if (MbResp != null)
                    {
                        Message_Info_GetLoginUser_Resp mir = MbResp.Parameters as Message_Info_GetLoginUser_Resp;
                        _LoginStatus.UserName = mir.UserName;
                        _LoginStatus.Password = mir.Password;
                        _LoginStatus.UserType = (EnumerationUserType)mir.UserType;
                        // Non-VIP accounts get TestSeconds counted from now. For example, 600
                        // gives a session that ends ten minutes after Init. VIP accounts use the
                        // expiry time sent by the server.
                        if (_LoginStatus.UserType != EnumerationUserType.VIP)
                            _LoginStatus.ExpTime = DateTime.Now.AddSeconds(_TestSeconds);
                        else
                            _LoginStatus.ExpTime = mir.ExpTime;

                        //用户到期监测线程
                        m_CheckExpTimeThread = new Thread(new ThreadStart(CheckExpTimeFunc));
                        // Background threads do not keep the process alive after the foreground
                        // threads end.
                        m_CheckExpTimeThread.IsBackground = true;
                        // The apartment state can only be set before Start, which is why this call
                        // comes first.
                        m_CheckExpTimeThread.TrySetApartmentState(ApartmentState.STA);
                        m_CheckExpTimeThread.Start();

                        //本地连接监测线程
                        m_CheckOnlineThread_L = new Thread(new ThreadStart(CheckOnlineFunc_L));
                        m_CheckOnlineThread_L.IsBackground = true;
                        m_CheckOnlineThread_L.TrySetApartmentState(ApartmentState.STA);
                        m_CheckOnlineThread_L.Start();
                        // Returning here skips the fallback below, which runs when there is no
                        // connection, the connection is closed, or no reply comes back.
                        return;
                    }
                }
                //本地连接或认证失败切换到远程认证或简易登录
                if (PCommService.npConnection != null)
                {
                    // The connection is closed and cleared so later code sees null. Mode becomes
                    // Remote, and no local check thread is started.
                    PCommService.npConnection.Disconnect();
                    PCommService.npConnection = null;
                }
                PCommService.ServerLoc = EnumerationServerLoc.Remote;
            }
        }

        /// <summary>
        /// 停止LoginService服务.
        /// </summary>
        public static void EndService() {
            // The expiry and online threads are aborted only when the mode is Remote. The local
            // check thread is handled below regardless of mode.
            if (PCommService.ServerLoc == EnumerationServerLoc.Remote)
            {
                //停止检查用户到期线程
                if (m_CheckExpTimeThread != null && m_CheckExpTimeIsRun)
                {
                    // The IsRun flags are true only while a thread body runs; each thread clears
                    // its flag in its finally block.
                    m_CheckExpTimeThread.Abort();
                }

                //停止用户在线检查线程
                if (m_CheckOnlineThread != null && m_CheckOnlineIsRun)
                {
                    m_CheckOnlineThread.Abort();
                    // A sign-out request is sent only when a web login's online check was running,
                    // using the credentials stored at login.
                    Out(_LoginStatus.UserName, _LoginStatus.Password, _LoginStatus.SoftKey);
                }
            }

            //停止本地连接检查线程
            if (m_CheckOnlineThread_L != null && m_CheckOnlineIsRun_L)
            {
                m_CheckOnlineThread_L.Abort();
            }
        }
        #endregion

        #region 登录接口
        /// <summary>
        /// 网络登录
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="SoftKey">软件识别码</param>
        /// <returns>LoginSuccessed: 操作成功 or 认证失败
        /// UserNameOrPasswordError: 用户名或密码错误
        /// TimeOut: 网络超时
        /// UnknownError: 未知错误</returns>
        public static EnumerationLoginStatus Login(string UserName, string Password, string SoftKey)
        {
            // Both values must be 1 to 16 characters and not all whitespace. For example, an empty
            // name or a 17-character name returns UserNameEmpty.
            if (String.IsNullOrWhiteSpace(UserName) || UserName.Length > 16)
                return EnumerationLoginStatus.UserNameEmpty;
            if (String.IsNullOrWhiteSpace(Password) || Password.Length > 16)
                return EnumerationLoginStatus.PasswordEmpty;

            #region 登录验证流程
            /*
             * 1.登录参数有效性检查
             * 2.简易登录检查
             * 3.提交用户账户验证
             * 4.返回登录数据
             * 5.解析登录返回数据
             * 6.检查是否重复登录
             * 7.设置登录参数
             * 8.启动在线状态检查线程
             */
            #endregion

            try
            {
                #region 简易登录
                // The built-in Test account never contacts the server. Its session lasts
                // TestSeconds and starts only the expiry thread, so EndService sends no sign-out
                // for it.
                if (UserName == "Test" && Password == "Test")
                {
                    _LoginStatus.UserName = "Test";
                    _LoginStatus.Password = "Test";
                    _LoginStatus.UserType = EnumerationUserType.Test;
                    _LoginStatus.ExpTime = DateTime.Now.AddSeconds(_TestSeconds);
                    _LoginStatus.SoftKey = SoftKey;
                    //用户到期监测线程
                    m_CheckExpTimeThread = new Thread(new ThreadStart(CheckExpTimeFunc));
                    m_CheckExpTimeThread.IsBackground = true;
                    m_CheckExpTimeThread.TrySetApartmentState(ApartmentState.STA);
                    m_CheckExpTimeThread.Start();
                    PCommService.ServerLoc = EnumerationServerLoc.Remote;
                    return EnumerationLoginStatus.OK;
                }
                #endregion

                // The reply "0" means bad credentials. Any other usable reply has at least five
                // '|'-separated fields: index 1 is the VIP flag, 2 the end date, 3 the last login
                // time ("0" when there is none) and 4 the server's current time. Index 0 is not
                // read.
                string Result = ValidateNetwork.GetURLText(String.Format("http://{0}/update.asp?username={1}&password={2}&softid={3}", "login.vendor.example", UserName, Password, SoftKey));   
                //用户名或密码错误
                if (Result == "0")
                    return EnumerationLoginStatus.UserNameOrPasswordError;
                //解析登录信息
                string[] LogInfos = Result == null ? new string[0] : Result.Split('|');
                // A null reply, or one with fewer than five fields, is reported as TimeOut.
                if (LogInfos == null || LogInfos.Length < 5)//登录信息格式错误或服务器错误
                    return EnumerationLoginStatus.TimeOut;
                DateTime EndDayTime;
                try
                {
                    EndDayTime = Convert.ToDateTime(LogInfos[2]);
                }
                catch
                {
                    // An end date that cannot be parsed becomes MinValue, which never exceeds
                    // NowTime, so the account is treated as User.
                    EndDayTime = DateTime.MinValue;
                }
                DateTime LoginTime;
                try
                {
                    // "0" gives MinValue, so the time gap is huge and the check below passes. A
                    // value that cannot be parsed gives MaxValue, so the gap is negative and the
                    // login is refused as Repeat.
                    if (LogInfos[3] == "0")
                        LoginTime = DateTime.MinValue;
                    else
                        LoginTime = Convert.ToDateTime(LogInfos[3]);
                }
                catch
                {
                    LoginTime = DateTime.MaxValue;
                }
                DateTime NowTime;
                try
                {
                    NowTime = Convert.ToDateTime(LogInfos[4]);
                }
                catch
                {
                    // Falls back to the local clock when the server's time cannot be parsed.
                    NowTime = DateTime.Now;
                }

                //安全登录检查
                if ((NowTime - LoginTime).TotalSeconds < 120)//两分钟以内重复登录状态
                    return EnumerationLoginStatus.Repeat;

                //设置登录参数
                _LoginStatus.UserName = UserName;
                _LoginStatus.Password = Password;
                _LoginStatus.SoftKey = SoftKey;
                // VIP needs both the flag "1" and an end date later than the server time. For
                // example, flag "1" with an end date already past gives a User account limited to
                // TestSeconds.
                if (LogInfos[1] == "1" && EndDayTime > NowTime)//VIP处理
                {
                    _LoginStatus.UserType = EnumerationUserType.VIP;
                    _LoginStatus.ExpTime = EndDayTime;
                }
                else//User处理
                {
                    _LoginStatus.UserType = EnumerationUserType.User;
                    _LoginStatus.ExpTime = DateTime.Now.AddSeconds(_TestSeconds);
                }

                //用户到期监测线程
                m_CheckExpTimeThread = new Thread(new ThreadStart(CheckExpTimeFunc));
                // Both threads read _LoginStatus on every pass, so they follow any later changes
                // to it.
                m_CheckExpTimeThread.IsBackground = true;
                m_CheckExpTimeThread.TrySetApartmentState(ApartmentState.STA);
                m_CheckExpTimeThread.Start();
                //用户在线检查线程
                m_CheckOnlineThread = new Thread(new ThreadStart(CheckOnlineFunc));
                m_CheckOnlineThread.IsBackground = true;
                m_CheckOnlineThread.TrySetApartmentState(ApartmentState.STA);
                m_CheckOnlineThread.Start();
                // Remote is set so that EndService later stops these threads and sends the
                // sign-out.
                PCommService.ServerLoc = EnumerationServerLoc.Remote;
                return EnumerationLoginStatus.OK;
            }
            catch (WebException wex)
            {
                // Only web timeouts map to TimeOut. Other web errors and every other exception
                // give UnknownError.
                if (wex.Status == WebExceptionStatus.Timeout)
                    return EnumerationLoginStatus.TimeOut;
                return EnumerationLoginStatus.UnknownError;
            }
            catch
            {
                return EnumerationLoginStatus.UnknownError;
            }
        }

        /// <summary>
        /// 检查用户是否可用.
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="SoftKey">软件识别码</param>
        /// <returns>check frased successed</returns>
        public static bool Check(string UserName, string Password, string SoftKey)
        {
            #region 在线登录检查流程
            /*
             * 1.提交用户账户验证
             * 2.返回解析结果
             */
            #endregion

            try
            {
                string Result = ValidateNetwork.GetURLText(String.Format("http://{0}/checklogin.asp?pattern=1&username={1}&password={2}&softid={3}", "login.vendor.example", UserName, Password, SoftKey));
                // Returns false only when the reply is exactly "0". A null, empty or whitespace
                // reply and any other text all return true, as does a WebException. Other
                // exceptions return false.
                return String.IsNullOrWhiteSpace(Result) || Result != "0";
            }
            catch (WebException)
            {
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 用户退出.
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="SoftKey">软件识别码</param>
        /// <returns>true: 操作成功 or 网络超时
        ///          false: 操作失败</returns>
        public static bool Out(string UserName, string Password, string SoftKey)
        {
            #region 退出检查流程
            /*
             * 1.提交用户退出账户
             * 2.返回解析结果
             */
            #endregion
            try
            {
                string Result = ValidateNetwork.GetURLText(String.Format("http://{0}/checklogin.asp?pattern=2&username={1}&password={2}&softid={3}", "login.vendor.example", UserName, Password, SoftKey));
                // A sign-out counts as done when the reply is null, empty or whitespace, or when a
                // WebException occurs. Any other text or exception returns false.
                return String.IsNullOrWhiteSpace(Result);
            }
            catch (WebException)
            {
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 用户到期监测方法
        /// <summary>
        /// 用户超时检查线程
        /// </summary>
        private static void CheckExpTimeFunc()
        {
            try
            {
                m_CheckExpTimeIsRun = true;
                while (true)
                {
                    // Once the session has expired, LoginOut fires every second until ExpTime
                    // moves forward or the thread is aborted.
                    if (DateTime.Now > _LoginStatus.ExpTime)
                    {
                        OnLoginOut(EnumerationOutCauses.TimeEnd);
                    }
                    Thread.Sleep(1000);
                }
            }
            catch (ThreadAbortException)
            {
            }
            finally
            {
                m_CheckExpTimeIsRun = false;
            }
        }

        /// <summary>
        /// 用户在线检查线程
        /// </summary>
        private static void CheckOnlineFunc()
        {
            try
            {
                m_CheckOnlineIsRun = true;
                while (true)
                {
                    // Because Check treats web errors as available, this raises LoginOut only on
                    // an explicit "0" reply or some other exception.
                    if (!Check(_LoginStatus.UserName, _LoginStatus.Password, _LoginStatus.SoftKey))
                    {
                        OnLoginOut(EnumerationOutCauses.UserNameOrPasswordError);
                    }
                    Thread.Sleep(30000);
                }
            }
            catch (ThreadAbortException)
            {
            }
            finally
            { 
                m_CheckOnlineIsRun = false;
            }
        }

        /// <summary>
        /// 本地连接检查线程
        /// </summary>
        private static void CheckOnlineFunc_L()
        {
            try
            {
                m_CheckOnlineIsRun_L = true;
                while (true)
                {
                    if (PCommService.npConnection != null)
                    {
                        MessageBase MbSend = new MessageBase("Info", "Check", null);
                        // The send works as a probe: the Connected state afterwards decides
                        // whether the link is lost. A null connection also counts as lost, and in
                        // both cases the event repeats every 3 seconds.
                        PCommService.npConnection.SendMessage(MbSend);
                        if (!PCommService.npConnection.Connected)
                        {
                            OnLoginOut(EnumerationOutCauses.LinkLost);
                        }
                    }
                    else
                    {
                        OnLoginOut(EnumerationOutCauses.LinkLost);
                    }
                    Thread.Sleep(3000);
                }
            }
            catch (ThreadAbortException)
            {
            }
            finally
            {
                m_CheckOnlineIsRun_L = false;
            }
        }
        #endregion

        #region LoginService内部变量
        /// <summary>
        /// Holds 600 until InitService replaces it.
        /// </summary>
        private static int _TestSeconds = 600;
        private static LoginStatus _LoginStatus = new LoginStatus();
        /// <summary>
        /// Written by the monitor threads and read by EndService to decide which threads to abort.
        /// </summary>
        private static Boolean m_CheckExpTimeIsRun = false;
        private static Boolean m_CheckOnlineIsRun = false;
        private static Boolean m_CheckOnlineIsRun_L = false;
        private static Thread m_CheckExpTimeThread = null;
        private static Thread m_CheckOnlineThread = null;
        private static Thread m_CheckOnlineThread_L = null;
        #endregion
    }
}
