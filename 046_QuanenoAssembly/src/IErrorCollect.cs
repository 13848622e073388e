/*
 * Records assembler messages by MessageCode with string arguments, optionally tied to a source
 * location.
 */
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly {
	internal interface IErrorCollect {
		void AddMessage(MessageCode errorId, params string[] args);
		void AddMessage(ISrcLoc srcLoc, MessageCode errorId, params string[] args);
	}
}
