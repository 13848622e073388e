using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Options.Converters;

namespace Quaneno.QCode.Compiler.Options
{
    /// <summary>
    /// An option of a section: its script name and the converter of its value. An option taken by
    /// several sections carries one attribute for each.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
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
