/*
 * Maps each channel mode to its number as a byte: 0 through 16 one by one, then 20, 24, 28 and 32.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core.Collection
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名樣式", Justification = "<暫止>")]
	class QIONumberCollection : Dictionary<ChModeTypes, Byte>
	{
		/// <summary>
		/// Reading any mode not added here throws KeyNotFoundException from the dictionary indexer.
		/// </summary>
		internal QIONumberCollection()
		{
			this[ChModeTypes.ChMode0] = 0;
			this[ChModeTypes.ChMode1] = 1;
			this[ChModeTypes.ChMode2] = 2;
			this[ChModeTypes.ChMode3] = 3;
			this[ChModeTypes.ChMode4] = 4;
			this[ChModeTypes.ChMode5] = 5;
			this[ChModeTypes.ChMode6] = 6;
			this[ChModeTypes.ChMode7] = 7;
			this[ChModeTypes.ChMode8] = 8;
			this[ChModeTypes.ChMode9] = 9;
			this[ChModeTypes.ChMode10] = 10;
			this[ChModeTypes.ChMode11] = 11;
			this[ChModeTypes.ChMode12] = 12;
			this[ChModeTypes.ChMode13] = 13;
			this[ChModeTypes.ChMode14] = 14;
			this[ChModeTypes.ChMode15] = 15;
			this[ChModeTypes.ChMode16] = 16;
			// Above 16 the values step by four.
			this[ChModeTypes.ChMode20] = 20;
			this[ChModeTypes.ChMode24] = 24;
			this[ChModeTypes.ChMode28] = 28;
			this[ChModeTypes.ChMode32] = 32;
		}
	}
}
