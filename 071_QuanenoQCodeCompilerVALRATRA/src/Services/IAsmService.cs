/*
 * Keeps asm entries by name: it offers a reference count call, a name test, a lookup that returns
 * a QCodeAsm, and enumeration of every item.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IAsmService
    {
        void AddRefCount(string name);
        bool Contains(string name);
        QCodeAsm GetAsm(string name);
        IEnumerable<QCodeAsm> Items { get; }
    }

}
