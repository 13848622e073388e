using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// an implements of this service must return an info collection of assemblies.
    /// deal with assemblies let us can quickly result in their start/end code memory 
    /// corresponding labels, reference counts, .
    /// </summary>
    interface IAsmService
    {
        /// <summary>
        /// add reference count value for specified assembly.
        /// </summary>
        /// <param name="name">name of Assembly.</param>
        void AddRefCount(string name);

        /// <summary>
        /// <c>true</c>, if specified Assembly exists.
        /// </summary>
        bool Contains(string name);

        /// <summary>
        /// Looks up one assembly by name; check Contains first.
        /// </summary>
        NY9TQCodeAsm GetAsm(string name);

        /// <summary>
        /// all items in the Asm Service.
        /// </summary>
        IEnumerable<NY9TQCodeAsm> Items { get; }
    }
}
