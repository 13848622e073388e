/*
 * Implements IUserCodeExplorer. Retrieve ignores both its arguments and returns null on every
 * call.
 */
namespace Quaneno.QCode.Compiler.NY45.Explorers
{
    using System;
    using Quaneno.QCode.Explorer;
    using Quaneno.QCode.Syntax;

    class NY5UserCodeExplorer : IUserCodeExplorer
    {
        #region IUserCodeExplorer メンバ

        public IUserCodeInfo Retrieve(Tree tree, Type userCodeInfoType)
        {
            return null;
        }

        #endregion
    }
}
