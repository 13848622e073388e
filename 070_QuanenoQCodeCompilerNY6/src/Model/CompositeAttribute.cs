using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model
{
    /// <summary>
    /// Lists the config ids a composite config id stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class CompositeAttribute : Attribute
    {
        public CompositeAttribute(params ConfigId[] ids)
        {
            Ids = ids;
        }

        public IEnumerable<ConfigId> Ids { get; private set; }
    }
}
