/*
 * Supplies the IO section comment; every call returns null, whatever comment it receives.
 */
using Quaneno.QCode.Syntax.Transform;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class CommentSetting : ICommentSetting
    {
        public string GetIoSectionComment(string origComment)
        {
            return null;
        }
    }
}
