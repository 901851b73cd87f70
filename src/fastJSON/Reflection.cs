/*
 * Declares the per-member data that fastJSON keeps for reflection. Getters pairs a member name
 * with a getter delegate. myPropInfo stores types, a setter and getter, generic arguments, a
 * category from myPropInfoType and bits from myPropInfoFlags.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Runtime.CompilerServices;

namespace fastJSON
{
    struct Getters
    {
        public string Name;
        public Reflection.GenericGetter Getter;
    }
    internal struct myPropInfo
    {
        public Type pt;
        public Type bt;
        public Type changeType;
        public Reflection.GenericSetter setter;
        public Reflection.GenericGetter getter;
        public Type[] GenericTypes;
        public string Name;
        public myPropInfoType Type;
        public myPropInfoFlags Flags;
        public bool IsClass;
        public bool IsValueType;
        public bool IsGenericType;
    }

    /// <summary>
    /// The values are distinct bits, so Filled and CanWrite can both be set in one field.
    /// </summary>
    [Flags]
    internal enum myPropInfoFlags
    {
        Filled = 1,
        CanWrite = 2
    }

    internal enum myPropInfoType
    {
        Int,
        Long,
        String,
        Bool,
        DateTime,
        Enum,
        Guid,

        Array,
        ByteArray,
        Dictionary,
        StringKeyDictionary,
        NameValue,
        StringDictionary,
        Hashtable,

        DataSet,
        DataTable,

        Custom,
        Unknown,
    }
}
