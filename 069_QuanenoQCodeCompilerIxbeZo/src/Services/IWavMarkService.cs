/*
 * Looks up wav mark states by name with Contains and GetWavMark, and lists them all.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IWavMarkService
    {
        bool Contains(string name);
        IQCodeMarkState GetWavMark(string name);

        IEnumerable<IQCodeMarkState> Items { get; }
    }
}
