namespace PrinoVio.Enumeration
{
  /// <summary>
  /// Codes come in thousands by group: 1001 expiry, 2001 account, 3001 connection. They are passed
  /// to LoginOut.
  /// </summary>
  public enum EnumerationOutCauses
  {
    /// <summary>
    /// 账户到期。
    /// </summary>
    TimeEnd = 1001,
    /// <summary>
    /// 账户异常。
    /// </summary>
    UserNameOrPasswordError = 2001,
    /// <summary>
    /// 连接异常。
    /// </summary>
    LinkLost = 3001
  }
}
