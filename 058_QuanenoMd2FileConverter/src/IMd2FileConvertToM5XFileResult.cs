/*
 * The result type Convert.ToM5XFile returns, adding per-file M5X facts and export data to the
 * errors and status.
 */
using System.Collections.ObjectModel;

namespace Quaneno.Md2FileConverter {
	public interface IMd2FileConvertToM5XFileResult : IMd2FileConverterResult, IMd2FileConvertedInfoProvider {
		ReadOnlyCollection<IM5XFileInfo> M5XFileFacts { get; }

		Md2FileConverterExport Exported { get; }
	}
}
