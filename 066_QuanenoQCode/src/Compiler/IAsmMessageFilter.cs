/*
 * Produces QCodeMessage sequences either from raw text lines or from existing messages, given an
 * IServiceProvider.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
	internal interface IAsmMessageFilter {
		IEnumerable<QCodeMessage> Filter (IEnumerable<string> texts, System.IServiceProvider provider);
		IEnumerable<QCodeMessage> Filter (IEnumerable<QCodeMessage> texts, System.IServiceProvider provider);
	}
}
