using System;
using System.IO;

namespace CodeTitans.JSon
{
  /// <summary>
  /// Describes operations available on JSON reader.
  /// </summary>
  public interface IJSonReader
  {
    #region Public methods
    /// <summary>
    /// Parses the <see cref="TextReader"/> and returns data it contains.
    /// </summary>
    /// <param name="input">Input <see cref="TextReader"/>.</param>
    /// <returns><see cref="Object"/>, <see cref="Array"/>, or any other type described by current JSon definition.</returns>
    object Read(TextReader input);

    /// <summary>
    /// Parses the <see cref="string"/> and returns data it contains.
    /// </summary>
    /// <param name="input">Input string type..</param>
    /// <returns><see cref="Object"/>, <see cref="Array"/>, or any other type described by current JSon definition.</returns>
    object Read(string input);

    /// <summary>
    /// Parses the <see cref="TextReader"/> and returns data it contains
    /// as an instance of <see cref="T:IJSonObject"/>.
    /// </summary>
    /// <param name="input">Input <see cref="TextReader"/>.</param>
    /// <returns>Returns data it contains as an instance of <see cref="T:IJSonObject"/>.</returns>
    IJSonObject ReadAsJSonObject(TextReader input);

    /// <summary>
    /// Parses the string and returns data it contains
    /// as an instance of <see cref="T:IJSonObject"/>.
    /// </summary>
    /// <param name="input">Input string.</param>
    /// <returns>Returns data it contains as an instance of <see cref="T:IJSonObject"/>.</returns>
    IJSonObject ReadAsJSonObject(string input);

    #endregion
  }
}
