/*
 * Builds an SPI encoding setup that keeps its own copy of the Qio configuration. It fills a
 * missing used or mask channel list with defaults before checking it.
 */
using Quaneno.Core;
using System;
using System.Linq;
using System.Threading;

namespace Quaneno.Audio.Encode
{
	/// <summary>
	/// Encoding setup for IxbeZo serial flash; every used and mask I/O channel must lie in 0–31 or
	/// construction fails.
	/// </summary>
	public class IxbeZoSPIEncodingConfigure : AbstractSPIEncodingConfigure
	{
		public IxbeZoSPIEncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.高质量43KB, QioConfigure qioConfigure = null, CancellationToken cancellationToken = default) : base(filePath, factor, cancellationToken)
		{
			// Works on the result of Clone instead of the passed object, and a null argument gets
			// a new default configuration.
			QioConfigure = qioConfigure?.Clone() as QioConfigure ?? new QioConfigure();
			if (QioConfigure.IoUsedChannel == null)
			{
				QioConfigure.SetAllIoUsedChannel(32);
			}
			// Rechecks for null after the default setter runs; any ID outside 0–31, such as 32 or
			// -1, throws.
			if (QioConfigure.IoUsedChannel == null || QioConfigure.IoUsedChannel.Any(i => i < 0 || i > 31))
			{
				throw new Exception("IO channel ID should be between 0 and 31");
			}
			if (QioConfigure.IoMaskChannel == null)
			{
				QioConfigure.SetIoMaskChannel();
			}
			// The mask list gets the same null recheck and range test, after SetIoMaskChannel
			// supplies a default.
			if (QioConfigure.IoMaskChannel == null || QioConfigure.IoMaskChannel.Any(i => i < 0 || i > 31))
			{
				throw new Exception("IO channel ID should be between 0 and 31");
			}
		}
		public QioConfigure QioConfigure { get; }
	}
}
