using System;

namespace CodeTitans.JSon
{
  /// <summary>
  /// Represents current writer context token.
  /// </summary>
  public enum JSonWriterTokenType
  {
    /// <summary>
    /// Nothing is zero, so a default-initialized context has nothing open.
    /// </summary>
    Nothing,
    Object,
    Array,
    MemberValue
  }
}
