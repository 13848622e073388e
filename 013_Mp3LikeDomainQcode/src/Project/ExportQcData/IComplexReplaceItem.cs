/*
 * Declares one queued document edit: its position and the action applying it.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Refactor;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    public interface IComplexReplaceItem
    {
        int Offset { get; }
        void Excute(IDocument document);
    }
}
