using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Infos;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Keeps the conversion results of one build: voice results by label (case ignored), plus the
	/// one melody database and the one SPI result.
	/// </summary>
	class ConvertedResultService : IConvertedResultService
	{
		private readonly object lockObj = new object();

		private readonly Dictionary<string, IConvertedVoiceInfo> voiceResults = new Dictionary<string, IConvertedVoiceInfo>();
		private IConvertedMdbInfo mdbResult;
		private IConvertedSpiInfo spiResult;

		public void Set(string label, IConvertedVoiceInfo info)
		{
			lock (lockObj)
			{
				// A later result for the same label replaces the earlier one.
				voiceResults[label.ToLower()] = info;
			}
		}

		public void Set(IConvertedMdbInfo info)
		{
			lock (lockObj)
			{
				mdbResult = info;
			}
		}

		public void Set(IConvertedSpiInfo info)
		{
			lock (lockObj)
			{
				spiResult = info;
			}
		}

		/// <summary>
		/// Null when the label has no result yet.
		/// </summary>
		public IConvertedVoiceInfo GetVoiceInfo(string label)
		{
			lock (lockObj)
			{
				IConvertedVoiceInfo info;
				voiceResults.TryGetValue(label.ToLower(), out info);
				return info;
			}
		}

		public IConvertedSpiInfo GetSpiInfo()
		{
			lock (lockObj)
			{
				return spiResult;
			}
		}

		public IConvertedMdbInfo GetMdbInfo()
		{
			lock (lockObj)
			{
				return mdbResult;
			}
		}
	}
}
