/*
 * Reports a run's success, its messages and the produced binary's path.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly{
	public interface IResult {
		bool Success { get; }
		IList<string> Messages { get; }
		string BinFilePath { get; }//temp or binFile
	}
}
