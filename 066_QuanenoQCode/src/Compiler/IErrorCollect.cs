/*
 * Records errors, warnings and info items, each with a source location, an id and extra arguments.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler {
	internal interface IErrorCollect {
		void Add (ITextLocation loc, QCodeErrorId errorId, params object [] args);
		void Add (ITextLocation loc, QCodeWarningId warnId, params object [] args);
		void Add (ITextLocation loc, QCodeInfoId infoId, params object [] args);
	}
}
