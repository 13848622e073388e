/*
 * Mark state: an Id, a string name, its location and its list of QCodeStatePath entries.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeMarkState
    {
        int Id { get; set; }
        ITextLocation Location { get; }
        string Name { get; set; }
        List<QCodeStatePath> Paths { get; }
    }
}
