namespace CodeTitans.JSon
{
  /// <summary>
  /// Describes interface required to serialize object
  /// instance when not using default mechanism.
  /// </summary>
  public interface IJSonWritable
  {
    #region Methods

    /// <summary>
    /// Writes object data to <see cref="T:IJSonWriter"/>.
    /// </summary>
    /// <param name="output">The <see cref="T:IJSonWriter"/>.</param>
    void Write(IJSonWriter output);
    #endregion
  }
}
