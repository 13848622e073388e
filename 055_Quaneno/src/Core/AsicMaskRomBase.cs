using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.Core
{
	/// <summary>
	/// Provides an abstract class to be derived from, servicing ASICs.
	/// </summary>
	public abstract class AsicMaskRomBase : IMaskRom
	{
		/// <summary>
		/// Zero means no separate program ROM size has been set, so ProgramRomSizeInWord reports
		/// RomSizeInWord instead.
		/// </summary>
		private int _programRomSizeInWord;

		/// <summary>
		/// Provides a readonly list of pins.
		/// </summary>
		public ReadOnlyCollection<AsicPin> Pins;

		#region Constructor(s)

		/// <summary>
		/// Creates a new instance of <see cref="AsicMaskRomBase"/> with given id, series and profile.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="series"></param>
		/// <param name="profile"></param>
		protected AsicMaskRomBase(MaskRomId id, ChipSeries series, IMaskRomProfile profile)
		{
			// Starting at zero also makes ProgramRomSizeInWord read zero until a size is set.
			RomSizeInWord = 0;
			Id = id;
			Profile = profile;
			Series = series;

			// The profile must derive from AsicMaskRomProfileBase, or this cast throws
			// InvalidCastException.
			var eP = (AsicMaskRomProfileBase)Profile;
			var array = new AsicPin[eP.Pins.Count];
			for (var v = 0; v < array.Length; v++)
			{
				// Each pin is cloned so that this ROM holds its own pin objects rather than the
				// profile's.
				array[v] = (AsicPin)eP.Pins[v].Clone();
			}

			// Only this wrapper holds the array, so the pin list cannot change after construction.
			Pins = new ReadOnlyCollection<AsicPin>(array);
		}

		#endregion

		/// <summary>
		/// Gets the mask option that provides the alignment of voice data.
		/// </summary>
		public int VoiceAlignment { get; internal set; }

		/// <summary>
		/// Gets the mask option that provides alignment of voice length (set for NY2 and NY3).
		/// </summary>
		public int VoiceLengthAlignment { get; internal set; }
		/// <summary>
		/// Gets the mask option that provides the version of checksum.
		/// </summary>
		public int CodeChecksumVersion { get; internal set; }

		/// <summary>
		/// Gets the <see cref="Series"/> of the mask ROM (read-only).
		/// </summary>
		public ChipSeries Series { get; }

		/// <summary>
		/// Gets the <see cref="Profile"/> of this mask ROM (read-only).
		/// </summary>
		private IMaskRomProfile Profile { get; }

		/// <summary>
		/// Gets the <see cref="MaskRomId"/> of this mask ROM (read-only).
		/// </summary>
		public MaskRomId Id { get; }

		/// <summary>
		/// Gets the <see cref="ChipFamily"/> of the mask ROM (read-only).
		/// </summary>
		public ChipFamily Family => Profile.Family;

		/// <summary>
		/// Gets or sets the size, as words, of this ROM (read-only).
		/// </summary>
		public int RomSizeInWord { get; internal set; }

		/// <summary>
		/// Gets or sets the size, as words, of program ROM (read-only).
		/// </summary>
		public int ProgramRomSizeInWord
		{
			// With no program size set and RomSizeInWord at 8192, this returns 8192. Setting zero
			// brings back that fallback.
			get => _programRomSizeInWord != 0 ? _programRomSizeInWord : RomSizeInWord;

			internal set => _programRomSizeInWord = value;
		}

		/// <summary>
		/// States whether the specified <see cref="HardwareFunction"/> is supported or not (read-only).
		/// </summary>
		public bool Supports(HardwareFunction function) => false;
		/// <summary>
		/// States whether the specified <see cref="HardwareBug"/> exists or not (read-only).
		/// </summary>
		public bool ContainsBug(HardwareBug bug) => false;

		/// <summary>
		/// Gets the mask ROM's <see cref="MaskRomId"/> in string format (read-only).
		/// </summary>
		/// <returns></returns>
		public override string ToString() => Id.ToString();

		/// <summary>
		/// Resets all mask options.
		/// </summary>
		public abstract void ResetMaskOptions();
	}
}
