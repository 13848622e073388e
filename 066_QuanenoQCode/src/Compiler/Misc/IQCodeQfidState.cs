/*
 * Qfid state: an Id, a NameModel name, a settable location and a list of input state paths.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeQfidState
    {
        int Id { get; set; }
        NameModel Name { get; set; }
        ITextLocation Location { get; set; }
        List<IQCodeInputStatePath> Paths { get; }
    }
}
