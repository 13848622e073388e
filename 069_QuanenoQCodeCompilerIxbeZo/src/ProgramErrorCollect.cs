/*
 * Lets code that reports through IErrorCollect write info, warning and error messages straight
 * into a QCodeProgram's message list.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo
{
	/// <summary>
	/// Adapts IErrorCollect to the program's message list. Every overload forwards unchanged to
	/// prog.Messages.
	/// </summary>
	class ProgramErrorCollect : IErrorCollect
	{
        /// <summary>
        /// The program whose Messages receive every entry; nothing is buffered here.
        /// </summary>
        private readonly QCodeProgram _prog;

        public ProgramErrorCollect(QCodeProgram prog)
		{
			_prog = prog;
		}

        #region IErrorCollect 成员

        public void Add(Quaneno.Core.ITextLocation loc, QCodeInfoId infoId, params object[] args)
        {
            _prog.Messages.Add(loc, infoId, args);
        }

        public void Add(Quaneno.Core.ITextLocation loc, QCodeWarningId warnId, params object[] args)
        {
            _prog.Messages.Add(loc, warnId, args);
        }


        /// <summary>
        /// Errors take the same path as infos and warnings; only the id type chooses the overload.
        /// </summary>
        public void Add(Quaneno.Core.ITextLocation loc, QCodeErrorId errorId, params object[] args)
        {
            _prog.Messages.Add(loc, errorId, args);
        }

        #endregion
    }
}
