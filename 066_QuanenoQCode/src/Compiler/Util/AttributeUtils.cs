using System;
using System.Linq;
using System.Reflection;


namespace Quaneno.QCode.Compiler.Util
{
    static class AttributeUtils
    {
        public static T[] GetAttributes<T>(object o) where T : Attribute
        {
            // Meant for enum values: ToString gives the member name, whose attributes are read; a
            // value with no named member makes the indexing throw.
            return o.GetType().GetMember(o.ToString())[0].GetCustomAttributes(typeof(T), false).Cast<T>().ToArray();
        }
    }
}
