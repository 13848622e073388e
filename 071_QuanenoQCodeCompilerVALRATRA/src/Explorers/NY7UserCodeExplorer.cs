/*
 * Retrieve returns null for every tree and requested info type.
 */
using System;
using Quaneno.QCode.Explorer;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Explorers
{
    class NY7UserCodeExplorer : IUserCodeExplorer
    {
        public IUserCodeInfo Retrieve(Tree tree, Type userCodeInfoType)
        {
            return null;
        }
    }
}
