/*
 * Finds IO expander input states by name, reports the expander id a name belongs to, and lists
 * states per expander id.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IIoExpanderInputStateService
    {
        IEnumerable<IQCodeInputState> GetItems(int expId);
        bool Exists(string name);
        int FetchExpanderId(string name);
        IQCodeInputState Get(string name);
    }
}
