using System;

namespace CodeTitans.JSon
{
  /// <summary>
  /// Describes operations available on JSON writer.
  /// </summary>
  public interface IJSonWriter : IJSonWriterArrayItem, IJSonWriterObjectItem, IJSonWriterItem, IDisposable
  {
    #region Properties

    /// <summary>
    /// Gets value indicating whether structure created by this instance is valid.
    /// </summary>
    /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
    bool IsValid
    {
      // The writer contracts narrow by context. WriteObject returns a view with only WriteMember
      // calls, and WriteArray returns one with only WriteValue calls. The full writer implements
      // both views plus the node operations, so one instance can be handed to any of them.
      get;
    }

    #endregion

    #region Methods

    #region API

    /// <summary>
    /// Marks beginning of JSON object.
    /// </summary>
    void WriteObjectBegin();

    /// <summary>
    /// Marks ending of JSON object.
    /// </summary>
    void WriteObjectEnd();

    /// <summary>
    /// Marks beginning of JSON array.
    /// </summary>
    void WriteArrayBegin();

    /// <summary>
    /// Marks ending of JSON array.
    /// </summary>
    void WriteArrayEnd();
    #endregion

    /// <summary>
    /// Flushes and closes this instance.
    /// </summary>
    void Close();
    #endregion
  }

  /// <summary>
  /// Describes operations available on JSON writer in all array item context.
  /// </summary>
  public interface IJSonWriterArrayItem : IJSonWriterItem, IDisposable
  {
    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(DBNull value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(String value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(Int32 value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(Int64 value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(Single value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(Double value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(DateTime value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(TimeSpan value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(Boolean value);

    /// <summary>
    /// Writes object value to array.
    /// </summary>
    /// <param name="value">Value.</param>
    void WriteValue(Guid value);

    /// <summary>
    /// Writes null.
    /// </summary>
    void WriteValueNull();
  }

  /// <summary>
  /// Declares operations available on writer in node context.
  /// </summary>
  public interface IJSonWriterItem : IDisposable
  {
    #region Methods

    #region API

    /// <summary>
    /// Starts writing a JSON object.
    /// </summary>
    IJSonWriterObjectItem WriteObject();

    /// <summary>
    /// Starts writing a JSON object as member <paramref name="name"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    IJSonWriterObjectItem WriteObject(string name);

    /// <summary>
    /// Starts writing a JSON array.
    /// </summary>
    IJSonWriterArrayItem WriteArray();

    /// <summary>
    /// Starts writing a JSON array as member <paramref name="name"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    IJSonWriterArrayItem WriteArray(string name);

    /// <summary>
    /// Writes the <paramref name="array"/>.
    /// </summary>
    /// <param name="array">The enumerable array.</param>
    void Write(System.Collections.IEnumerable array);

    /// <summary>
    /// Writes the <paramref name="dictionary"/>.
    /// </summary>
    /// <param name="dictionary">The dictionary.</param>
    void Write(System.Collections.IDictionary dictionary);

    /// <summary>
    /// Writes the <paramref name="o"/>.
    /// </summary>
    /// <param name="o">The writable object.</param>
    void Write(IJSonWritable o);

    /// <summary>
    /// Writes the <paramref name="o"/>.
    /// </summary>
    /// <param name="o">The object.</param>
    void Write(object o);
    #endregion

    #endregion
  }

  /// <summary>
  /// Describes operations available in each object node context.
  /// </summary>
  public interface IJSonWriterObjectItem : IJSonWriterItem, IDisposable
  {
    #region Methods

    #region API

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, DBNull value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, string value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, int value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, long value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, float value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, double value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, DateTime value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, TimeSpan value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and boolean value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, bool value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and value <paramref name="value"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    void WriteMember(string name, Guid value);

    /// <summary>
    /// Writes member with name <paramref name="name"/> and null value.
    /// </summary>
    /// <param name="name">Name.</param>
    void WriteMemberNull(string name);

    /// <summary>
    /// Writes member with name <paramref name="name"/>.
    /// </summary>
    /// <param name="name">Name.</param>
    void WriteMember(string name);
    #endregion

    #endregion
  }
}
