/*
 * Maps each bit rate option to the same number as an Int32, from 4500 to 32000.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core.Collection
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名樣式", Justification = "<暫止>")]
	class SubbandBitRateCollection : Dictionary<BitRateTypes, Int32>
	{
		internal SubbandBitRateCollection()
		{
			// Steps of 1000 up to 6500, then 700 to 7200.
			this[BitRateTypes.K4500] = 4500;
			this[BitRateTypes.K5500] = 5500;
			this[BitRateTypes.K6500] = 6500;
			// From 7200 to 16000 the rates rise in steps of 800.
			this[BitRateTypes.K7200] = 7200;
			this[BitRateTypes.K8000] = 8000;
			this[BitRateTypes.K8800] = 8800;
			this[BitRateTypes.K9600] = 9600;
			this[BitRateTypes.K10400] = 10400;
			this[BitRateTypes.K11200] = 11200;
			this[BitRateTypes.K12000] = 12000;
			this[BitRateTypes.K12800] = 12800;
			this[BitRateTypes.K13600] = 13600;
			this[BitRateTypes.K14400] = 14400;
			this[BitRateTypes.K15200] = 15200;
			this[BitRateTypes.K16000] = 16000;
			// Above 16000 they rise by 4000 up to 32000. A type not added here throws
			// KeyNotFoundException on read.
			this[BitRateTypes.K20000] = 20000;
			this[BitRateTypes.K24000] = 24000;
			this[BitRateTypes.K28000] = 28000;
			this[BitRateTypes.K32000] = 32000;
		}
	}
}
