/*
 * Adapts the error-collecting interface to a program's message list. The three Add overloads
 * differ only in the id type (info, warning or error), and each forwards location, id and
 * arguments unchanged to prog.Messages.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45
{
    class ProgramErrorCollect : IErrorCollect
    {
        readonly QCodeProgramOld _prog;

        public ProgramErrorCollect(QCodeProgramOld prog)
        {
            _prog = prog;
        }

        public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
        {
            _prog.Messages.Add(loc, infoId, args);
        }

        public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
        {
            _prog.Messages.Add(loc, warnId, args);
        }

        public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
        {
            _prog.Messages.Add(loc, errorId, args);
        }
    }
}
