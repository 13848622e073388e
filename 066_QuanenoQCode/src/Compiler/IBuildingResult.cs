/*
 * A finished build's messages, result code and extra results. GetExtraResult<T> picks one extra
 * result by its type.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
	public interface IBuildingResult
	{
		IEnumerable<QCodeMessage> Messages { get; }
		CompileResultCode Result { get; }
		T GetExtraResult<T> () where T : IExtraResult;
		IEnumerable<IExtraResult> ExtraResults { get; }
	}
}
