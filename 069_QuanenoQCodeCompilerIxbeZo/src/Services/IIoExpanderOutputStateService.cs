/*
 * Finds IO expander output states by name, reports the expander id a name belongs to, and lists
 * states per expander id.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IIoExpanderOutputStateService
    {
        IEnumerable<IQCodeOutputState> GetItems(int exp_id);

        bool Exists(string name);
        int FetchExpanderId(string name);
        IQCodeOutputState Get(string name);
    }
}
