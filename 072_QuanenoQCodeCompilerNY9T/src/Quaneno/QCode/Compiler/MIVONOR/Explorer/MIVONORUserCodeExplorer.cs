/*
 * Returns null for every tree and requested info type.
 */
using Quaneno.QCode.Explorer;
using Quaneno.QCode.Syntax;
using System;

namespace Quaneno.QCode.Compiler.MIVONOR.Explorer
{
    internal class MIVONORUserCodeExplorer : IUserCodeExplorer
    {
        public IUserCodeInfo Retrieve(Tree tree, Type userInfoType)
        {
            return null;
        }
    }
}
