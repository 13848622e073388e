/*
 * Lets steps report errors, warnings and info through IErrorCollect, while the messages land in
 * the QCodeProgram they belong to.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    /// <summary>
    /// Adapts IErrorCollect to the program's message list. Every overload forwards unchanged to
    /// prog.Messages.
    /// </summary>
    class ProgramErrorCollect : IErrorCollect
    {
        /// <summary>
        /// Every Add writes to this program's Messages, so all steps that share one collector fill
        /// one list.
        /// </summary>
        private readonly QCodeProgram prog;

        public ProgramErrorCollect(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
        {
            prog.Messages.Add(loc, errorId, args);
        }

        public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
        {
            prog.Messages.Add(loc, warnId, args);
        }

        public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
        {
            prog.Messages.Add(loc, infoId, args);
        }
    }
}
