/*
 * Gathers linker errors, given either whole or as an id with text. It returns the list and reports
 * whether any error exists.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core
{
    internal interface IErrorCollect
    {
        void AddError(LinkerMessage msg);

        void AddError(LinkErrorId id, string message);

        IList<LinkerMessage> GetErrors();

        bool HasError { get; }
    }
}
