using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Caches converted voice, SPI and melody database results keyed by their source file objects.
	/// </summary>
	class ConvertedResultService : IConvertedResultService
	{
		/// <summary>
		/// Static, so one lock serializes access to the three dictionaries across every instance,
		/// not just this one.
		/// </summary>
		static readonly object lockObj = new object();

        internal Dictionary<IQCodeVoiceFile, IConvertedVoiceInfo> voiceResults = new Dictionary<IQCodeVoiceFile, IConvertedVoiceInfo>();
        internal Dictionary<QCodeSpiFlashFile, IConvertedSpiInfo> spiResults = new Dictionary<QCodeSpiFlashFile, IConvertedSpiInfo>();
        internal Dictionary<QCodeMd3File, IConvertedMdbInfo> mdbResults = new Dictionary<QCodeMd3File, IConvertedMdbInfo>();

		public IConvertedVoiceInfo this[IQCodeVoiceFile voice]
		{
			get
			{
				lock (lockObj)
				{
					IConvertedVoiceInfo info = null;
					if (!this.voiceResults.TryGetValue(voice, out info))
					{
						// A missing entry returns null rather than throwing, so callers test for
						// null to decide whether to convert.
						return null;
					}
					return info;
				}
			}
			set
			{
				lock (lockObj)
				{
					// Overwrites any earlier result for the same file.
					this.voiceResults[voice] = value;
				}
			}
		}
		public IConvertedSpiInfo this[QCodeSpiFlashFile spi]
		{
			get
			{
				lock (lockObj)
				{
					IConvertedSpiInfo info = null;
					if (!this.spiResults.TryGetValue(spi, out info))
					{
						return null;
					}
					return info;
				}
			}
			set
			{
				lock (lockObj)
				{
					this.spiResults[spi] = value;
				}
			}
		}
		public IConvertedMdbInfo this[QCodeMd3File mdb]
		{
			get
			{
				lock (lockObj)
				{
					IConvertedMdbInfo info = null;
					if (!this.mdbResults.TryGetValue(mdb, out info))
					{
						return null;
					}
					return info;
				}
			}
			set
			{
				lock (lockObj)
				{
					this.mdbResults[mdb] = value;
				}
			}
		}
	}
}
