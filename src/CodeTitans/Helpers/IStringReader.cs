namespace CodeTitans.Helpers
{
  /// <summary>
  /// Represents interface required by string manupulation algorithm.
  /// </summary>
  internal interface IStringReader
  {
    #region Properities

    /// <summary>
    /// Returns value fo current character.
    /// </summary>
    /// <value>The current char.</value>
    char CurrentChar { get; }

    /// <summary>
    /// Returns value indicating whether this instance can be considered empty.
    /// </summary>
    /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
    bool IsEmpty { get; }

    /// <summary>
    /// Gets value indicating end of string.
    /// </summary>
    /// <value><c>true</c> if this instance is eof; otherwise, <c>false</c>.</value>
    bool IsEof { get; }

    /// <summary>
    /// Returns informations how many lines parser encounters so far.
    /// </summary>
    /// <value>The line.</value>
    int Line { get; }

    /// <summary>
    /// Contains offset inside current <see cref="T:IStringReader"/> line.
    /// </summary>
    /// <value>The line offset.</value>
    int LineOffset { get; }
    #endregion

    #region Methods

    /// <summary>
    /// Reads the next character out of the string.
    /// </summary>
    char ReadNext();

    #endregion
  }
}
