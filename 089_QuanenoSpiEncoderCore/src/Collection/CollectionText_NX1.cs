/*
 * Gives NX1 its own display strings for optimizer steps, gain percentages and mask ROM bodies,
 * layered on the base lookup rules.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core.Collection
{
	class CollectionText_NX1 : CollectionText
	{
		public CollectionText_NX1()
		{
			// Replaces the table registered by the base constructor, so NX1 shows "+1" rather than
			// "+1 Sharp".
			collection[typeof(NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
			collection[typeof(PercentageTypes)] = new TextTree_PercentageTypes();
			collection[typeof(MaskRomId)] = new TextTree_MaskRomId();
		}

		#region public class TextTree_...
		class TextTree_NoiseFilterEqOptimizerType : TextTree<NoiseFilterEqOptimizerType>
		{
			public TextTree_NoiseFilterEqOptimizerType()
			{
				this[NoiseFilterEqOptimizerType.Plus1Smooth] = "+1";
				this[NoiseFilterEqOptimizerType.Plus0] = "+0 Default";
				this[NoiseFilterEqOptimizerType.Minus1Sharp] = "-1";
			}
		}

		/// <summary>
		/// Only four gains have text here; the other gains in the NX1 option list fall back to
		/// their enum descriptions.
		/// </summary>
		class TextTree_PercentageTypes : TextTree<PercentageTypes>
		{
			public TextTree_PercentageTypes()
			{
				this[PercentageTypes.Percentage50] = "3 (50%)";
				this[PercentageTypes.Percentage66] = "6 (66%)";
				this[PercentageTypes.Percentage83] = "9 (83%)";
				this[PercentageTypes.Percentage100] = "12 (100%)";
			}
		}

		class TextTree_MaskRomId : TextTree<MaskRomId>
		{
			public TextTree_MaskRomId()
			{
				this[MaskRomId.NX1xx05] = "NX1 OTP";
				// This body is shown as NX11FS21, not by its enum name.
				this[MaskRomId.Nx108xM128A003R] = "NX11FS21";
				this[MaskRomId.NX11FS22] = "NX11FS22";
				this[MaskRomId.NX11Fs23] = "NX11FS23";
				this[MaskRomId.Nx108xM128F] = "NX12/13FS";
				this[MaskRomId.Nx109xM192F] = "NX12/13FM";
			}
		}
		#endregion public class TextTree_...
	}
}
