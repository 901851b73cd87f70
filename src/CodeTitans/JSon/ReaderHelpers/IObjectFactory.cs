using System.Collections.Generic;

namespace CodeTitans.JSon.ReaderHelpers
{
  /// <summary>
  /// Describes interface required to create new objects upton reading Json data.
  /// </summary>
  internal interface IObjectFactory
  {
    #region Methods

    /// <summary>
    /// Creates an array using specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>Instance of an array created out of provided data.</returns>
    object CreateArray(List<object> data);

    /// <summary>
    /// Creates an object using specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>Instance of an object created out of provided data.</returns>
    object CreateObject(Dictionary<string, object> data);

    /// <summary>
    /// Creates an keyword value (control word) from specified data.
    /// </summary>
    /// <param name="keyword">The keyword.</param>
    /// <returns>Instance of an object created out of provided data.</returns>
    object CreateKeyword(TokenDataString keyword);

    /// <summary>
    /// Creates a string value from specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>Instance of an object created out of provided data.</returns>
    object CreateString(string data);

    /// <summary>
    /// Creates a decimal value from specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>Instance of an object created out of provided data.</returns>
    object CreateDecimal(long data);

    /// <summary>
    /// Creates a decimal value from specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>Instance of an object created out of provided data.</returns>
    object CreateDecimal(ulong data);

    /// <summary>
    /// Creates a decimal value from specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>Instance of an object created out of provided data.</returns>
    object CreateDecimal(double data);
    #endregion
  }
}
