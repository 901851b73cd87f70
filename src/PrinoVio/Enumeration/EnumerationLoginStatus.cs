namespace PrinoVio.Enumeration
{
  /// <summary>
  /// 登录成功状态
  /// </summary>
  public enum EnumerationLoginStatus
  {
    /// <summary>
    /// 账户无误。
    /// </summary>
    OK = 1,
    /// <summary>
    /// 账户为空。
    /// </summary>
    UserNameEmpty = -1,
    /// <summary>
    /// 密码为空。
    /// </summary>
    PasswordEmpty = -2,
    /// <summary>
    /// 原因，账户名或密码不符。
    /// </summary>
    UserNameOrPasswordError = -3,
    /// <summary>
    /// 原因，重复登录。
    /// </summary>
    Repeat = -4,
    /// <summary>
    /// 原因，检测超时。
    /// </summary>
    TimeOut = -5,
    /// <summary>
    /// 未知错误。
    /// </summary>
    UnknownError = -6
  }
}
