namespace Quaneno.Core
{
	/// <summary>
	/// Provides mask ROM for NY2 series Quaneno ADPCM ASICs.
	/// </summary>
	public class NY2MaskRom : AsicMaskRomBase
	{
		#region Public mask options

		/// <summary>
		/// Gets the mask option that provides how much mute can be fed.
		/// </summary>
		public int MaxMuteLength { get; internal set; }
		/// <summary>
		/// Gets the mask option that provides how much voice data can be fed.
		/// </summary>
		public int MaxVoiceLength { get; internal set; }

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Only this assembly can create one. VoiceLengthAlignment, MaxMuteLength and
		/// MaxVoiceLength stay zero until set internally.
		/// </summary>
		internal NY2MaskRom(MaskRomId id, ChipSeries series, IMaskRomProfile profile)
			: base(id, series, profile)
		{
		}

		#endregion

		public override void ResetMaskOptions()
		{
		}
	}
}
