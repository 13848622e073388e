/*
 * Declares maximum-mark bookkeeping keyed either by action file or by integer channel, plus an
 * overall MaxMark.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IVioMarkService
	{
		void SetMaxMark(QCodeActionFile file, int max);
		void SetMaxMark(int channel, int max);
		int GetMaxMark(QCodeActionFile file);
		int GetMaxMark(int channel);

		int MaxMark { get; }
	}
}
