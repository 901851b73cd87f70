namespace PrinoVio.Enumeration
{
  /// <summary>
  /// 验证服务器位置。
  /// </summary>
  public enum EnumerationServerLoc
  {
    /// <summary>
    /// Numbering starts at 1, so zero is not a defined location.
    /// </summary>
    Location = 1,
    Remote = 2
  }
}
