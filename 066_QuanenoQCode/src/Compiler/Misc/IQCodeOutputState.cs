/*
 * Referenceable output state: an Id, a name, its location and its list of output state values.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeOutputState : IReferenceable
    {
        int Id { get; set; }
        ITextLocation Location { get; }
        string Name { get; set; }
        List<QCodeOutputStateValue> Paths { get; }
    }
}
