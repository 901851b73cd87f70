using System;
using System.Collections.Generic;

namespace CodeTitans.JSon
{
  /// <summary>
  /// Enables user to traverse JSon data tree using simple object interface. 
  /// </summary>
  public interface IJSonObject
  {
    #region Single value properties

    /// <summary>
    /// Returns value as string.
    /// </summary>
    /// <value>The string value.</value>
    string StringValue { get; }

    /// <summary>
    /// Returns value as Int32.
    /// </summary>
    /// <value>The int32 value.</value>
    int Int32Value { get; }

    /// <summary>
    /// Returns value as UInt32.
    /// </summary>
    /// <value>The UInt32 value.</value>
    uint UInt32Value { get; }

    /// <summary>
    /// Returns value as Int64.
    /// </summary>
    /// <value>The int64 value.</value>
    long Int64Value { get; }

    /// <summary>
    /// Returns value as UInt64.
    /// </summary>
    /// <value>The UInt64 value.</value>
    ulong UInt64Value { get; }

    /// <summary>
    /// Returns value as Single.
    /// </summary>
    /// <value>The Single value.</value>
    float SingleValue { get; }

    /// <summary>
    /// Returns value as Double.
    /// </summary>
    /// <value>The Double value.</value>
    double DoubleValue { get; }

    /// <summary>
    /// Returns value as DateTime.
    /// </summary>
    /// <value>The Date Time value.</value>
    DateTime DateTimeValue { get; }

    /// <summary>
    /// Returns value as TimeSpan.
    /// </summary>
    /// <value>The Time Span value.</value>
    TimeSpan TimeSpanValue { get; }

    /// <summary>
    /// Returns value as boolean.
    /// </summary>
    /// <value>The boolean value.</value>
    bool BooleanValue { get; }
    /// <summary>
    /// Returns value as Guid.
    /// </summary>
    /// <value>The Guid value.</value>
    Guid GuidValue { get; }

    /// <summary>
    /// Gets value indicating whether this <see cref="T:IJSonObject"/> is null.
    /// </summary>
    /// <value><c>true</c> if this instance is null; otherwise, <c>false</c>.</value>
    bool IsNull { get; }

    /// <summary>
    /// Gets value indicating whether this <see cref="T:IJSonObject"/> is true.
    /// </summary>
    /// <value><c>true</c> if this instance is true; otherwise, <c>false</c>.</value>
    bool IsTrue { get; }

    /// <summary>
    /// Gets value indicating whether this <see cref="T:IJSonObject"/> is false.
    /// </summary>
    /// <value><c>true</c> if this instance is false; otherwise, <c>false</c>.</value>
    bool IsFalse { get; }
    #endregion

    #region Array handling properties

    /// <summary>
    /// Gets value indicating, whether this IJSonObject contains an array of singular values.
    /// </summary>
    /// <value><c>true</c> if this instance is enumerable; otherwise, <c>false</c>.</value>
    bool IsEnumerable { get; }

    /// <summary>
    /// Returns original object value, as it was read from input stream.
    /// </summary>
    /// <value>The object value.</value>
    object ObjectValue { get; }
    
    /// <summary>
    /// Returns number of items in object (array, etc).
    /// </summary>
    /// <value>The length.</value>
    int Length { get; }

    /// <summary>
    /// Returns item of a <see cref="T:IJSonObject"/> stored at the array at specified index.
    /// </summary>
    IJSonObject this[int index] { get; }

    /// <summary>
    /// Returns enumeration of array items contained within this <see cref="T:IJSonObject"/>.
    /// </summary>
    /// <value>The array items.</value>
    IEnumerable<IJSonObject> ArrayItems { get; }
    
    /// <summary>
    /// Returns number of items in object (array, etc).
    /// </summary>
    /// <value>The count.</value>
    int Count { get; }

    #endregion

    #region Access to object-members

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (empty <see cref="T:IJSonObject"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, IJSonObject defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, string defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, string defaultValue, bool asJSonSerializedObject] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, int defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, long defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, float defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, double defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, DateTime defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, TimeSpan defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, Guid defaultValue] { get; }

    /// <summary>
    /// Returns this <see cref="T:IJSonObject"/>-wrapped item of the set (<paramref name="defaultValue"/> if the set does not contain such element).
    /// </summary>
    IJSonObject this[string name, bool defaultValue] { get; }

    /// <summary>
    /// Returns all names of the object properties.
    /// </summary>
    /// <value>The names.</value>
    ICollection<string> Names { get; }

    /// <summary>
    /// Returns all items contained within this instance (collection, dictionary, etc).
    /// </summary>
    /// <value>The object items.</value>
    IEnumerable<KeyValuePair<string, IJSonObject>> ObjectItems { get; }

    #endregion

    #region Supportive methods
    /// <summary>
    /// Returns value as a value of specified type.
    /// </summary>
    /// <param name="type">The type.</param>
    object ToValue(Type type);

    /// <summary>
    /// Returns value as an object of specified type.
    /// </summary>
    T ToObjectValue<T>();

    /// <summary>
    /// Determines whether all objects are described by this instance contains a member with specific name.
    /// </summary>
    /// <param name="name">Name to look for.</param>
    /// <returns>
    /// <c>true</c> if the <see cref="T:IJSonObject"/>  contains a member with specified name; otherwise, <c>false</c>.
    /// </returns>
    bool Contains(string name);
    #endregion
  }
}
