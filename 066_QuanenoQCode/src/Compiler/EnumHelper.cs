/*
 * Converts enum values to and from their display text, and gives the bit width and numeric range
 * of each QCodeVariableType. Text is looked up in a fixed order: a QcTextAttribute first, then a
 * DescriptionAttribute, then the member name. Parsing checks the same three forms without regard
 * to case.
 */
using System;
using System.Reflection;
using System.Linq;
using Quaneno.QCode.Compiler.Util;
using System.ComponentModel;

namespace Quaneno.QCode.Compiler
{
    internal static class EnumHelper
    {
        public static string ConvertFrom<T>(T id)
            where T:struct,IConvertible
        {
            // The generic constraint also admits int and other IConvertible primitives, so the
            // enum check has to happen at run time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("must be Enum");
            }
            var qcTextAttr = EnumFields.Attributes<QcTextAttribute>(id).FirstOrDefault();
            if (qcTextAttr != null) return qcTextAttr.Text;
            // Reached only when no QcTextAttribute is found, so a member that carries both
            // attributes is written with its QcText.
            var descAttr = EnumFields.Attributes<DescriptionAttribute>(id).FirstOrDefault();
            if (descAttr != null) return descAttr.Description;
            return id.ToString();
        }

        public static T ConvertFrom<T>(string str)
            where T:struct,IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("must be Enum");
            }
            // Every name of a value is tried, so another name of the same value matches too.
            foreach (var field in EnumFields.All(typeof(T)))
            {
                // Enum members are static fields, so the value is read with a null instance.
                var value = field.GetValue(null);
                var attrs = Attribute.GetCustomAttributes(field, typeof(Attribute));
                var qcTextAttr = attrs.OfType<QcTextAttribute>().FirstOrDefault();
                var descAttr = attrs.OfType<DescriptionAttribute>().FirstOrDefault();
                var orig = field.Name;
                // Within one field the QcText is tried before the Description and the name. Across
                // fields, the first field in enumeration order that matches in any form wins.
                if (qcTextAttr != null && string.Equals(qcTextAttr.Text, str, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)value;
                }
                if (descAttr != null && string.Equals(descAttr.Description, str, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)value;
                }
                if (string.Equals(orig, str, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)value;
                }
            }
            // An unmatched string returns default(T), the value 0, which cannot be told apart from
            // a real member whose value is 0.
            return default(T);
        }

        /// <summary>
        /// Unrecognized types fall back to 4 bits.
        /// </summary>
        public static int GetBitWidth(this QCodeVariableType vt)
        {
            switch (vt)
            {
                case QCodeVariableType.Var4:
                    return 4;
                case QCodeVariableType.Var8:
                    return 8;
                case QCodeVariableType.Var16:
                    return 16;
                case QCodeVariableType.Var32:
                    return 32;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Each result is 2 to the power of the width, minus 1; for example Var8 gives 255.
        /// Unrecognized types give 0, unlike the fallback of 4 in GetBitWidth.
        /// </summary>
        public static uint GetMaxValue(this QCodeVariableType vt)
        {
            switch (vt)
            {
                case QCodeVariableType.Var4:
                    return 0xf;
                case QCodeVariableType.Var8:
                    return 0xff;
                case QCodeVariableType.Var16:
                    return 0xffff;
                case QCodeVariableType.Var32:
                    return 0xffffffff;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Each result is the two's complement minimum, -(2^(width-1)): Var4 gives -8 and Var16
        /// gives -32768. Unrecognized types give 0.
        /// </summary>
        public static int GetSignedMinValue(this QCodeVariableType vt)
        {
            switch (vt)
            {
                case QCodeVariableType.Var4:
                    return -8;
                case QCodeVariableType.Var8:
                    return -128;
                case QCodeVariableType.Var16:
                    return -32768;
                case QCodeVariableType.Var32:
                    return int.MinValue;
                default:
                    return 0;
            }
        }

    }
}
