using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core.Collection
{
	/// <summary>
	/// Chip series texts for VALRATRA; other series fall back to resources or descriptions.
	/// </summary>
	class CollectionText_VALRATRA : CollectionText
	{
		public CollectionText_VALRATRA()
		{
			collection[typeof(ChipSeries)] = new TextTree_ChipSeries();
		}

		#region public class TextTree_...
		class TextTree_ChipSeries : TextTree<ChipSeries>
		{
			public TextTree_ChipSeries()
			{
				this[ChipSeries.NY7A] = "NY7A";
				this[ChipSeries.NY7B] = "NY7B";
				this[ChipSeries.NY7C] = "NY7C";
			}
		}
		#endregion public class TextTree_...
	}
}
