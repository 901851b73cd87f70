using System;

namespace CodeTitans.JSon
{
  /// <summary>
  /// Enumerates known Json token types.
  /// </summary>
  internal enum JSonReaderTokenType
  {
    // generic
    Unknown,

    // symbols
    ObjectStart, ObjectEnd, ArrayStart, ArrayEnd,
    /// <summary>
    /// Unknown is zero and is the default. Comma and Colon are separators only.
    /// </summary>
    String, Number, Comma, Colon,

    // keywords
    Keyword,

    // stream
    EndOfText
  }
}
