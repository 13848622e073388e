/*
 * Marks a field, one or more times, with a chip family it applies to.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QWriter.Core
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    class SupportsAttribute : System.Attribute
    {
        public SupportsAttribute()
        {
        }

        public ChipFamily Family { get; set; }
    }
}
