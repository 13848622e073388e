/*
 * Implements IUserCodeExplorer for NY6 with a Retrieve that returns null for every tree and
 * requested info type.
 */
using Quaneno.QCode.Explorer;
using Quaneno.QCode.Syntax;
using System;

namespace Quaneno.QCode.Compiler.NY6.Explorers
{
    class NY6UserCodeExplorer : IUserCodeExplorer
    {
        public IUserCodeInfo Retrieve(Quaneno.QCode.Syntax.Tree tree, Type userCodeInfoType)
        {
            return null;
        }
    }
}
