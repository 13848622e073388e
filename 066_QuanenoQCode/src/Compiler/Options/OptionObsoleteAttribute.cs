/*
 * A marker attribute for fields; it carries no data.
 */
using System;
namespace Quaneno.QCode.Compiler.Options
{
    [AttributeUsage(AttributeTargets.Field)]
    class OptionObsoleteAttribute : Attribute
    {
        public OptionObsoleteAttribute()
        {
        }
    }
}
