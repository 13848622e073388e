using System;
using System.Linq;
using System.Reflection;


namespace Quaneno.QCode.Compiler.Util
{
    static class AttributeUtils
    {
        public static T[] GetAttributes<T>(object o) where T : Attribute
        {
            // Meant for enum values: the attributes of the member holding the value, or of another
            // name of the same value.
            return EnumFields.Attributes<T>(o);
        }
    }
}
