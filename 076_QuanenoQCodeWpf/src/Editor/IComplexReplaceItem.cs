/*
 * One edit in a batch applied to an IDocument, exposing an Offset alongside Execute.
 */
using Quaneno.QCode.Refactor;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;

using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.Editor
{
    interface IComplexReplaceItem
    {
        int Offset { get; }

        void Execute(IDocument document);
    }
}
