namespace CodeTitans.JSon
{
  /// <summary>
  /// Describes interface required to deserialize object.
  /// </summary>
  public interface IJSonReadable
  {
    /// <summary>
    /// Fills the implementing object from an already-parsed JSON tree.
    /// </summary>
    void Read(IJSonObject input);
  }
}
