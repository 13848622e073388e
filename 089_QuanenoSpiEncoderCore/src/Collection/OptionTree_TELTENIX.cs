/*
 * Builds the TELTENIX option tree, which has no per-chip tree beneath it.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using System;

namespace Quaneno.SpiEncoder.Core.Collection
{
	/// <summary>
	/// TELTENIX sets only volumes; other items are left unset.
	/// </summary>
	class OptionTree_TELTENIX : OptionTree
	{
		internal OptionTree_TELTENIX()
		{
			// Chip series and body are present as empty arrays rather than absent keys.
			this[ItemType.DemoChipSeries] = new Object[] { };

			this[ItemType.DemoBody] = new Object[] { };

			// The same fifteen volume levels, 15 down to 1, as the other families.
			this[ItemType.DemoVolume] = new Object[]
			{
				VolumeTypes.Volume15,VolumeTypes.Volume14,VolumeTypes.Volume13,VolumeTypes.Volume12,VolumeTypes.Volume11,VolumeTypes.Volume10,VolumeTypes.Volume09,VolumeTypes.Volume08,VolumeTypes.Volume07,VolumeTypes.Volume06,VolumeTypes.Volume05,VolumeTypes.Volume04,VolumeTypes.Volume03,VolumeTypes.Volume02,VolumeTypes.Volume01
			};
		}
	}
}
