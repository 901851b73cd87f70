/*
 * Exposes the login, OEM-parameter and announcement services to COM clients through one facade
 * class backed by three static services. Init starts them in a fixed order: PCommService picks
 * local or remote mode from the start arguments, LoginService reads that mode, and DataService
 * loads OEM data and announcements to match. End stops them in the reverse order. The property
 * getters read shared static state held by LoginService and DataService. LoginService's LoginOut
 * event is relayed to this class's own subscribers, and that relay is hooked up by Init, so
 * subscribers hear nothing until Init has run.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using PrinoVio.Service;
using PrinoVio.Util;
using PrinoVio.Enumeration;

namespace PrinoVio
{
    /// <summary>
    /// .net接口
    /// </summary>
    [Guid("21208D46-A736-45F9-ACA0-099308F47A66"),
    ClassInterface(ClassInterfaceType.None),
    ComSourceInterfaces(typeof(IRWXComClassEvent)),
    ProgId("RENSATRAComClass")]
    public class RENSATRAComClass : IRWXComClass
    {
        /// <summary>
        /// 登录状态变化事件.
        /// </summary>
        public event LoginOutHandle LoginOut;

        #region 账户属性获取
        /// <summary>
        /// 用户名.
        /// </summary>
        public string UserName
        {
            get
            {
                // The null branch is a fallback. Before any login, LoginService returns a fresh
                // LoginStatus whose UserName is an empty string.
                if (LoginService.LoginStatus != null)
                    return LoginService.LoginStatus.UserName;
                else
                    return "";
            }
        }

        /// <summary>
        /// 密码.
        /// </summary>
        public string Password
        {
            get
            {
                if (LoginService.LoginStatus != null)
                    return LoginService.LoginStatus.Password;
                else
                    return "";
            }
        }

        /// <summary>
        /// 用户类型.
        /// </summary>
        public EnumerationUserType UserType
        {
            get
            {
                // Test is also the default UserType of a fresh LoginStatus, so callers see Test
                // both before login and after the built-in Test login.
                if (LoginService.LoginStatus != null)
                    return LoginService.LoginStatus.UserType;
                else
                    return EnumerationUserType.Test;
            }
        }

        /// <summary>
        /// 用户到期或网络超时时间.
        /// </summary>
        public DateTime ExpTime
        {
            get
            {
                if (LoginService.LoginStatus != null)
                    return LoginService.LoginStatus.ExpTime;
                else
                    return new DateTime(1970, 1, 1, 8, 0, 0);
            }
        }
        #endregion

        /// <summary>
        /// 服务器类型.
        /// </summary>
        public EnumerationServerLoc ServiceLoc {
            get
            {
                // LoginService and DataService can switch ServerLoc from Location to Remote during
                // Init or Login, so this value can change after Init.
                if (LoginService.LoginStatus != null)
                    return PCommService.ServerLoc;
                else
                    return EnumerationServerLoc.Remote;
            }
        }

        #region 业务数据获取
        /// <summary>
        /// 弹出公告列表
        /// </summary>
        public List<AnnounceItem> Announce_Pop
        {
            get
            {
                // Returns the shared static list itself. It stays null until an announcement
                // download parses successfully.
                return DataService.Announces_Pop;
            }
        }

        /// <summary>
        /// 不弹出公告列表
        /// </summary>
        public List<AnnounceItem> Announces_NoPop
        {
            get
            {
                // Set to an empty list as soon as an announcement link exists, even when the
                // download later fails.
                return DataService.Announces_NoPop;
            }
        }
        #endregion

        /// <summary>
        /// 构造函数.
        /// </summary>
        public RENSATRAComClass()
        {
        }

        #region 服务程序启停
        /// <summary>
        /// 初始化服务.
        /// </summary>
        /// <param name="StartArgs">进程启动参数数组</param>
        /// <param name="SoftID">软件ID</param>
        /// <param name="OEMVersionKey">OEM参数的版本Key</param>
        /// <param name="TestSeconds">试用时长(当远程认证时)</param>
        public void Init(string[] StartArgs, int SoftID, string OEMVersionKey, int TestSeconds)
        {
            // PCommService must run first, because both later InitService calls branch on the
            // ServerLoc it sets. LoginService may then fall back to Remote before DataService
            // reads the mode.
            PCommService.InitService(StartArgs, TestSeconds);
            LoginService.InitService(TestSeconds);
            // Each call adds another subscription. Calling Init twice without End raises this
            // class's LoginOut twice per event.
            LoginService.LoginOut += new LoginOutHandle(LoginService_LoginOut);
            DataService.InitService(SoftID, OEMVersionKey);
        }

        /// <summary>
        /// Takes the start arguments as one string, split on spaces with empty pieces dropped. For
        /// example, "AB  CD" becomes ["AB", "CD"]. A null or empty string gives a null array, which
        /// leaves PCommService in Remote mode.
        /// </summary>
        public void Init_VB(string StartArgStr, int SoftID, string OEMVersionKey, int TestSeconds)
        {
            if (String.IsNullOrEmpty(StartArgStr))
                this.Init(null, SoftID, OEMVersionKey, TestSeconds);
            else
            {
                string[] args = StartArgStr.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                this.Init(args, SoftID, OEMVersionKey, TestSeconds);
            }
        }

        /// <summary>
        /// 结束服务.
        /// </summary>
        public void End() {
            DataService.EndService();
            // A newly built delegate removes the one added in Init, because delegates with the
            // same target and method compare equal.
            LoginService.LoginOut -= new LoginOutHandle(LoginService_LoginOut);
            LoginService.EndService();
            PCommService.EndService();
        }
        #endregion

        #region 登录服务
        /// <summary>
        /// 用户登录.
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="SoftKey">软件识别码</param>
        /// <returns>登录状态</returns>
        public EnumerationLoginStatus Login(string UserName, string Password, string SoftKey) {
            // Argument checks, the built-in Test account, the web request and the start of the
            // monitor threads all happen inside LoginService.Login.
            return LoginService.Login(UserName, Password, SoftKey);
        }

        /// <summary>
        /// 检查用户是否可用.
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="SoftKey">软件识别码</param>
        /// <returns>check frased successed</returns>
        public bool Check(string UserName, string Password, string SoftKey)
        {
            return LoginService.Check(UserName, Password, SoftKey);
        }

        /// <summary>
        /// 用户退出.
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="SoftKey">软件识别码</param>
        /// <returns>true: 操作成功 or 网络超时
        ///          false: 操作失败</returns>
        public bool Out(string UserName, string Password, string SoftKey)
        {
            return LoginService.Out(UserName, Password, SoftKey);
        }
        #endregion

        #region 业务数据
        /// <summary>
        /// 获取OEM参数.
        /// </summary>
        /// <param name="Name">OEM参数名称</param>
        /// <returns>参数值</returns>
        public string GetOEM(string Name)
        {
            return DataService.GetOEM(Name);
        }
        #endregion
        
        /// <summary>
        /// Runs on whichever LoginService monitor thread raised the event, not on the caller's
        /// thread. The null check covers the case where no client has subscribed.
        /// </summary>
        private void LoginService_LoginOut(EnumerationOutCauses OutCauses)
        {
            if (LoginOut != null)
                LoginOut(OutCauses);
        }
    }
}
