/*
 * Mask ROM type that adds no options of its own; the base constructor copies its pins from the
 * profile.
 */
namespace Quaneno.Core
{
	internal class NY1MaskRom : AsicMaskRomBase
	{
		#region Constructor(s)

		internal NY1MaskRom(MaskRomId id, ChipSeries series, IMaskRomProfile profile)
			: base(id, series, profile)
		{
		}

		#endregion

		/// <summary>
		/// Empty, since this type declares no mask options of its own to reset.
		/// </summary>
		public override void ResetMaskOptions()
		{
		}
	}
}
