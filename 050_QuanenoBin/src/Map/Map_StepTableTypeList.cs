/*
 * Lists, per chip series, the step tables a chip plays from, set once in the constructor. A new
 * StepTableType[1] holds one element with the enum's default value, whichever member equals zero,
 * and each such expression makes a separate array, while copied or chained assignments share one
 * instance among keys. Copies must come after the entry they read, or the constructor throws
 * KeyNotFoundException.
 */
namespace Quaneno.Bin.Map
{
	using Quaneno.Bin.Core.Options;
	using Quaneno.Core;
	using System.Collections.Generic;

	internal class Map_StepTableTypeList : Dictionary<ChipSeries, StepTableType[]>
	{
		internal Map_StepTableTypeList()
		{
			// The NY1 voice chips (NorriTec) play from the OKY step table only.
			this[ChipSeries.NY1A] = this[ChipSeries.NY1B] = this[ChipSeries.NY1C] = new StepTableType[1];
			// The NY2A, NY2B and NY2D tone chips (Q-Tone) play from their Main step table.
			this[ChipSeries.NY2A] = this[ChipSeries.NY2B] = this[ChipSeries.NY2D] = new[] { StepTableType.Main };
			// NY2C plays from two tables, OKY1 and OKY2.
			this[ChipSeries.NY2C] = new[] { StepTableType.OKY1, StepTableType.OKY2 };
			// The NY3A voice chips (Q-Speech) play from their OKY1 step table.
			this[ChipSeries.NY3AC] = this[ChipSeries.NY3AD] = this[ChipSeries.NY3AE] = this[ChipSeries.NY3AD1] = this[ChipSeries.NY3AE1] = new[] { StepTableType.OKY1 };
			// NY1A051 and NY51A get one default-valued array, which the next two lines hand on to
			// NY1A051B, NY51B and NY51B_TypeS, so all five keys share it.
			this[ChipSeries.NY1A051] = this[ChipSeries.NY51A] = new StepTableType[1];
			this[ChipSeries.NY1A051B] = this[ChipSeries.NY51B] = this[ChipSeries.NY1A051];
			this[ChipSeries.NY51B_TypeS] = this[ChipSeries.NY1A051];
			this[ChipSeries.NY8A051B] = this[ChipSeries.NY8A051D] = new StepTableType[1];
			// NY8A051C and NY8A051H reuse the NY8A051B array built one line up, and
			// SC92F73x1BH_TypeS reuses it too.
			this[ChipSeries.NY8A051C] = this[ChipSeries.NY8A051H] = this[ChipSeries.NY8A051B];
			this[ChipSeries.NY8A051H_TypeS] = new[]
			{
				StepTableType.OKY1,
				StepTableType.OKY2,
			};
			this[ChipSeries.SC92F73x1BH_TypeS] = this[ChipSeries.NY8A051B];
			this[ChipSeries.N79F615] = new StepTableType[1];
			// N79F765 pairs OKY1 with IO1; N79F764_SM shares this array, while N79F764_SD gets
			// OKY1 and OKY2 instead.
			this[ChipSeries.N79F765] = new[]
			{
				StepTableType.OKY1,
				StepTableType.IO1,
			};
			this[ChipSeries.N79F764_SM] = this[ChipSeries.N79F765];
			this[ChipSeries.N79F764_SD] = new[]
			{
				StepTableType.OKY1,
				StepTableType.OKY2,
			};
			// These two lines build two distinct one-element arrays with equal content, so the two
			// groups do not share an instance.
			this[ChipSeries.NS1P051A] = this[ChipSeries.NS1P051F] = this[ChipSeries.NS2P051E] = new StepTableType[1];
			this[ChipSeries.NS1P051D] = this[ChipSeries.NS1P051E] = this[ChipSeries.NS2P051D] = new StepTableType[1];
			this[ChipSeries.NS1P051B] = this[ChipSeries.NS1P051G] = this[ChipSeries.NS2P051C] = new[]
			{
				StepTableType.OKY1,
				StepTableType.IO1,
			};
			this[ChipSeries.NS51P_TypeSD] = this[ChipSeries.NS2P051A] = new StepTableType[1];
			this[ChipSeries.NS51P_TypeSM] = this[ChipSeries.NS51P_TypeSD];
			this[ChipSeries.SC92F73x1ABC] = this[ChipSeries.SC92F73x2ABC] = new[]
			{
				StepTableType.OKY1,
				StepTableType.OKY2,
			};
			this[ChipSeries.NS1P051C] = this[ChipSeries.NS2P051B] = new[]
			{
				StepTableType.OKY1,
				StepTableType.OKY2,
			};
			this[ChipSeries.SC92F73x2BC] = this[ChipSeries.NS1P051C];
			this[ChipSeries.NS51P_SM23] = new StepTableType[1];
			this[ChipSeries.NS51P_SD22] = this[ChipSeries.NS51P_SD23] = new StepTableType[1];
			this[ChipSeries.NS8P051B] = this[ChipSeries.NS8P051D] = new StepTableType[1];
			this[ChipSeries.NA1CF_TypeS] = this[ChipSeries.NA8C052F_TypeS] = new[]
			{
				StepTableType.OKY1,
				StepTableType.OKY2,
			};
			// Counting NA1CF_TypeS and NA8C052F_TypeS, ten series end up pointing at the one OKY1
			// and OKY2 array built above.
			this[ChipSeries.NA51C_TypeS] = this[ChipSeries.NA52C] = this[ChipSeries.NA2C054] = this[ChipSeries.NA1CF_TypeS];
			this[ChipSeries.NA2C051] = this[ChipSeries.NA1CF_TypeS];
			this[ChipSeries.NS53A] = this[ChipSeries.NA1CF_TypeS];
			this[ChipSeries.NS53B] = this[ChipSeries.NA1CF_TypeS];
			this[ChipSeries.NS53C] = this[ChipSeries.NA1CF_TypeS];
			this[ChipSeries.NA2C052] = this[ChipSeries.NA1CF_TypeS];
			// One default array is shared by the five NX1P series set here and in the next four
			// lines.
			this[ChipSeries.NX1P352] = new StepTableType[1];
			this[ChipSeries.NX1P354] = this[ChipSeries.NX1P352];
			this[ChipSeries.NX1P051] = this[ChipSeries.NX1P352];
			this[ChipSeries.NX1P356] = this[ChipSeries.NX1P352];
			this[ChipSeries.NX1P358] = this[ChipSeries.NX1P352];
		}
	}
}
