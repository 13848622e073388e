/*
 * Lists, per chip series, the ordered pins that can be assigned, built once in the constructor.
 * Several series share one array through chained or copied indexer assignments, so those keys hold
 * the same instance and an edit to one shows under all of them. A series left out here, such as
 * NY1A or NY3AC, throws KeyNotFoundException on the indexer.
 */
namespace Quaneno.Bin.Map
{
	using Quaneno.Bin.Core.Options;
	using Quaneno.Core;
	using System.Collections.Generic;

	internal class Map_SeriesPinTypeList : Dictionary<ChipSeries, PinType[]>
	{
		internal Map_SeriesPinTypeList()
		{
			// The NY2D tone chips (Q-Tone) trigger on pin B.
			this[ChipSeries.NY2D] = new[] { PinType.B };
			// NY2A has pins P0 and P1, NY2B adds P2.
			this[ChipSeries.NY2A] = new[] { PinType.P0, PinType.P1 };
			this[ChipSeries.NY2B] = new[] { PinType.P0, PinType.P1, PinType.P2 };
			// NY2C's pins B to E (IO1 to IO4) each play one sentence.
			this[ChipSeries.NY2C] = new[] { PinType.B, PinType.C, PinType.D, PinType.E };
			this[ChipSeries.NY1A051] = new[]
			{
				PinType.IO1,
				PinType.IO2,
			};
			this[ChipSeries.NY1A051B] = new[]
			{
				PinType.IO1,
				PinType.IO2,
				PinType.IO3,
				PinType.IO4,
				PinType.IO5,
				PinType.IO6,
			};
			// These three copies read back arrays set just above, so moving them earlier would
			// throw KeyNotFoundException in the constructor.
			this[ChipSeries.NY51A] = this[ChipSeries.NY1A051];
			this[ChipSeries.NY51B] = this[ChipSeries.NY1A051B];
			this[ChipSeries.NY51B_TypeS] = this[ChipSeries.NY1A051B];
			// A chained assignment runs right to left: the new array goes to NY8A051D first, then
			// that same array to NY8A051B.
			this[ChipSeries.NY8A051B] = this[ChipSeries.NY8A051D] = new[]
			{
				PinType.IO1,
			};
			this[ChipSeries.NY8A051C] = this[ChipSeries.NY8A051H] = new[]
			{
				PinType.IO1,
				PinType.IO2,
			};
			this[ChipSeries.NY8A051H_TypeS] = new[]
			{
				PinType.IO1,
				PinType.IO2,
				PinType.IO3,
				PinType.IO4,
			};
			this[ChipSeries.SC92F73x1BH_TypeS] = new[]
			{
				PinType.IO1,
			};
			this[ChipSeries.N79F764_SM] = new[]
			{
				PinType.IO1,
				PinType.IO2,
			};
			this[ChipSeries.N79F764_SD] = new[]
			{
				PinType.IO1,
				PinType.IO2,
				PinType.IO3,
			};
			this[ChipSeries.NS51P_TypeSD] = this[ChipSeries.NS2P051A] = new[]
			{
				PinType.IO1,
				PinType.IO2,
			};
			this[ChipSeries.NS51P_TypeSM] = this[ChipSeries.NS51P_TypeSD];
			// Both SC92F73x ABC variants expose only IO2, not IO1; SC92F73x2BC below gets its own
			// array with the same single pin.
			this[ChipSeries.SC92F73x1ABC] = this[ChipSeries.SC92F73x2ABC] = new[]
			{
				PinType.IO2,
			};
			this[ChipSeries.NS1P051C] = this[ChipSeries.NS2P051B] = new[]
			{
				PinType.IO1,
				PinType.IO2,
				PinType.IO3,
			};
			this[ChipSeries.SC92F73x2BC] = new[]
			{
				PinType.IO2,
			};
			// NS51P_SM23 starts at IO3, unlike the other NS51P entries, which start at IO1.
			this[ChipSeries.NS51P_SM23] = new[]
			{
				PinType.IO3,
				PinType.IO4,
			};
			this[ChipSeries.NS51P_SD22] = this[ChipSeries.NS51P_SD23] = new[]
			{
				PinType.IO1,
				PinType.IO2,
			};
			this[ChipSeries.NS8P051B] = this[ChipSeries.NS8P051D] = new[]
			{
				PinType.IO1,
				PinType.IO2,
			};
			this[ChipSeries.NA1CF_TypeS] = this[ChipSeries.NA8C052F_TypeS] = new[]
			{
				PinType.PA0,
				PinType.PA1,
				PinType.PA2,
				PinType.PA3,
			};
			// Three keys take one eight-pin array, ports A and B with bits 0 to 3.
			this[ChipSeries.NA51C_TypeS] = this[ChipSeries.NA52C] = this[ChipSeries.NA2C054] = new[]
			{
				PinType.PA0,
				PinType.PA1,
				PinType.PA2,
				PinType.PA3,
				PinType.PB0,
				PinType.PB1,
				PinType.PB2,
				PinType.PB3,
			};
			this[ChipSeries.NA2C051] = this[ChipSeries.NA51C_TypeS];
			this[ChipSeries.NA2C052] = new[]
			{
				PinType.PA0,
				PinType.PA1,
				PinType.PA2,
				PinType.PA3,
				PinType.PB0,
				PinType.PB1,
				PinType.PB2,
				PinType.PB3,
				PinType.PC0,
				PinType.PC1,
				PinType.PC2,
				PinType.PC3,
				PinType.PD0,
				PinType.PD1,
				PinType.PD2,
				PinType.PD3,
				PinType.PE0,
				PinType.PE1,
				PinType.PE2,
				PinType.PE3,
			};
			// NA2C052's 20 pins, ports A to E, are shared by the three NS53 series.
			this[ChipSeries.NS53A] = this[ChipSeries.NA2C052];
			this[ChipSeries.NS53B] = this[ChipSeries.NA2C052];
			this[ChipSeries.NS53C] = this[ChipSeries.NA2C052];
		}
	}
}
