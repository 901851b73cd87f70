using System;
using System.Runtime.InteropServices;
using PrinoVio.Enumeration;
using PrinoVio.Service;
using PrinoVio.Util;

namespace PrinoVio
{
	/// <summary>
	/// 组件公开类
	/// 初始化、结束、签入、签出类等基本方法
	/// </summary>
	[Guid("46075078-1518-40CE-A99C-81000C7FD97E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IRWXComClass
	{
		/// <summary>
		/// 获取这个实例的的用户登录名。这个属性仅在实例登录完成之后可用。
		/// </summary>
		string UserName { get; }
		/// <summary>
		/// 获取这个实例的的用户密码。这个属性仅在实例登录完成之后可用。
		/// </summary>
		string Password { get; }
		/// <summary>
		/// 获取用户类型。
		/// </summary>
		EnumerationUserType UserType { get; }
		/// <summary>
		/// 获取这个用户的的到期时间。这个属性仅在实例登录完成之后可用。
		/// </summary>
		DateTime ExpTime { get; }
		/// <summary>
		/// 获取验证服务器所在位置。
		/// </summary>
		EnumerationServerLoc ServiceLoc { get; }
		/// <summary>
		/// 用保存启动信息的字符串数组初始化组件。
		/// </summary>
		/// <param name="StartArgs">要传递给应用程序的启动字符串数组。</param>
		/// <param name="SoftID">软件代码。</param>
		/// <param name="OEMVersionKey">OEM授权密匙。</param>
		/// <param name="TestSeconds">试用时间（秒）。</param>
        void Init(string[] StartArgs, int SoftID, string OEMVersionKey, int TestSeconds);
		/// <summary>
		/// 用保存启动信息的字符串初始化组件。
		/// </summary>
		/// <param name="StartArgStr">要传递给应用程序的启动字符串。</param>
		/// <param name="SoftID">软件代码。</param>
		/// <param name="OEMVersionKey">OEM授权密匙。</param>
		/// <param name="TestSeconds">试用时间（秒）。</param>
        void Init_VB(string StartArgStr, int SoftID, string OEMVersionKey, int TestSeconds);
		/// <summary>
		/// 结束组件。当组件通过Init函数方法成功初始化以后，调用此方法。
		/// </summary>
		void End();
		/// <summary>
		/// 返回用数据库时动态生成的带有你的标示的OEM的字符串。
		/// </summary>
		string GetOEM(string Name);
		/// <summary>
		/// 启动签入。
		/// </summary>
		EnumerationLoginStatus Login(string UserName, string Password, string SoftKey);
		/// <summary>
		/// 检测当前实例的用户的合法性。
		/// </summary>
		bool Check(string UserName, string Password, string SoftKey);
		/// <summary>
		/// 退出签入。
		/// </summary>
		bool Out(string UserName, string Password, string SoftKey);
	}
}
