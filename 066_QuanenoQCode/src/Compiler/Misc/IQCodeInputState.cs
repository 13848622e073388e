/*
 * Input state: an Id, a NameModel name, its source location and its list of input paths.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeInputState
    {
        int Id { get; set; }
        ITextLocation Location { get; }
        NameModel Name { get; set; }
        List<IQCodeInputStatePath> Paths { get; }
    }
}
