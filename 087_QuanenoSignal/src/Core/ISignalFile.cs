/*
 * Contract for a loaded signal file: its type, external chunks and data retrieval.
 */
namespace Quaneno.Signal.Core
{
	using System.Collections.Generic;
	using Quaneno.Core;

	public interface ISignalFile
	{
		FileType FileType { get; }

		List<IExternalRiffSerializable> ExternChunk { get; }

		DataResult GetData(IConfigData configData = null);
	}
}
