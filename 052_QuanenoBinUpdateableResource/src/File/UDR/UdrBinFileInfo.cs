/*
 * Holds one UDR file's path, raw data, chip family and transfer-info objects; family defaults to
 * NX1EF, collection to an empty list.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Bin.UpdateableResource.File.UDR
{
	public class UdrBinFileInfo : IFileInfo
	{
		public string FilePath { get; set; }
		public byte[]? UdrData { get; set; }
		public ChipFamily ChipFamily { get; set; } = ChipFamily.NX1EF;
		public IEnumerable<IExternalRiffSerializable> TransferInfoCollection { get; set; } = new List<IExternalRiffSerializable>();
	}
}
