/*
 * Supplies a CancellationToken. ICompiler.Build takes one of these.
 */
using System.Threading;

namespace Quaneno.QCode.Compiler
{
	public interface ICancellationTokenSource {
		CancellationToken Token { get; }
	}
}
