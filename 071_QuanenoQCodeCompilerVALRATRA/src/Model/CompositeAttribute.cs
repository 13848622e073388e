using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    /// <summary>
    /// Lists the ConfigId flags that one CompositeConfigId member stands for.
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
