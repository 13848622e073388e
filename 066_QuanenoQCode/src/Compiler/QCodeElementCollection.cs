using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Model elements of one section by their label. Labels are compared without regard to case,
    /// as the script compares them.
    /// </summary>
    internal class QCodeElementCollection<T> : Dictionary<string, T>, IQCodeElementCollection<T>
    {
        public QCodeElementCollection()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        ICollection<T> IQCodeElementCollection<T>.Values
        {
            get { return this.Values; }
        }
    }
}
