namespace CodeTitans.Helpers
{
  /// <summary>
  /// Enumerates known <see cref="T:StringHelper"/> errors.
  /// </summary>
  internal enum StringHelperStatusCode
  {
    /// <summary>
    /// Success is zero, so a default-initialized status reads as success.
    /// </summary>
    Success,
    UnexpectedEoF,
    UnexpectedNewLine,
    UnknownEscapedChar,
    TooShortEscapedChar,
    TooLongEscapedChar
  }
}
