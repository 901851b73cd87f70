/*
 * Delegate shapes for turning an object into a string and back.
 */
using System;

namespace fastJSON
{
    public delegate string Serialize(System.Object data);
    public delegate object Deserialize(string data);
}
