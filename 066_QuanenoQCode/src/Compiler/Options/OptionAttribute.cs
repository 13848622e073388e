using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Options.Converters;

namespace Quaneno.QCode.Compiler.Options
{
    [AttributeUsage(AttributeTargets.Field)]
    internal class OptionAttribute : Attribute
    {
        /// <summary>
        /// Defaults to the OPTION section; lookups by name filter on this.
        /// </summary>
        public SectionId Section = SectionId.OPTION;

        public OptionAttribute()
        {
            IsMandatory = false;
            Name = String.Empty;
        }

        public String Name { get; set; }

        public bool IsMandatory { get; set; }

        public Type ConverterType { get; set; }
    }
}
