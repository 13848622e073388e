namespace Quaneno.Audio.Encode
{
	public class VolumeControlConfigure : AbstractSoundConfigure
	{

		internal VolumeControlConfigure(SoundConfigure config)
			: base(config)
		{
			// These writes go straight into the shared record, overwriting whatever it held:
			// volume 0, normalization range 100, both switches off.
			Volume = 0;
			NormalizeValue = 100;
			Normalize = false;
			Enabled = false;
		}

		/// <summary>
		/// Enable the sound volume control.
		/// </summary>
		public bool Enabled
		{
			get
			{
				// Any nonzero value in the record counts as enabled; the setter only ever writes 1
				// or 0.
				return SoundConfig.Configure.VolCtlEnable != 0;
			}
			set
			{
				SoundConfig.Configure.VolCtlEnable = value ? 1 : 0;
			}
		}

		/// <summary>
		/// Enable the normalization.
		/// </summary>
		public bool Normalize
		{
			get
			{
				return SoundConfig.Configure.NormalizeEnable != 0;
			}
			set
			{
				SoundConfig.Configure.NormalizeEnable = value ? 1 : 0;
			}
		}

		/// <summary>
		/// Specifies normalization range.
		/// </summary>
		public int NormalizeValue
		{
			get
			{
				return SoundConfig.Configure.NormalizeRange;
			}
			set
			{				
				SoundConfig.Configure.NormalizeRange = value;
			}
		}

		/// <summary>
		/// Specifies volume control range.
		/// </summary>
		public int Volume
		{
			get
			{
				return SoundConfig.Configure.Volume;
			}
			set
			{				
				SoundConfig.Configure.Volume = value;
			}
		}
	}

	public class NoiseConfigure : AbstractSoundConfigure
	{

		internal NoiseConfigure(SoundConfigure config)
			: base(config)
		{
			// Only the type and the switch are reset here; Reduction and Suspression keep the
			// values already in the record.
			ReductionType= NoiseReductionType.Type2;
			Enabled = false;
		}

		/// <summary>
		/// Enable noise suppressor.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return SoundConfig.Configure.NSEnable != 0;
			}
			set
			{
				// Both native flags take the same value, so noise reduction and suppression always
				// switch together through this setter; the getter reads only NSEnable.
				SoundConfig.Configure.NREnable = value ? 1 : 0;
				SoundConfig.Configure.NSEnable = SoundConfig.Configure.NREnable;
			}
		}

		/// <summary>
		/// Specifies noise suppressor type.
		/// </summary>
		public NoiseReductionType ReductionType
		{
			get
			{
				// The stored int is cast without a range check, so a value outside
				// NoiseReductionType comes back as an undefined enum member.
				return (NoiseReductionType)SoundConfig.Configure.NRType;
			}
			set
			{				
				SoundConfig.Configure.NRType = (int)value;
			}
		}

		/// <summary>
		/// Specifies noise suppressor reduction.
		/// </summary>
		public int Reduction
		{

			get
			{
				return SoundConfig.Configure.NRReduction;
			}
			set
			{				
				SoundConfig.Configure.NRReduction = value;
			}
		}

		/// <summary>
		/// Specifies noise suppression.
		/// </summary>
		public int Suspression
		{
			get
			{
				return SoundConfig.Configure.NSAdjust;
			}
			set
			{				
				SoundConfig.Configure.NSAdjust = value;
			}
		}
	}

	public class OptimizeConfigure : AbstractSoundConfigure
	{

		internal OptimizeConfigure(SoundConfigure config)
			: base(config)
		{
			Volume = 0;
			Enabled = false;
		}

		/// <summary>
		/// Enable sound optimizer.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return SoundConfig.Configure.OptEnable != 0;
			}
			set
			{
				SoundConfig.Configure.OptEnable = value ? 1 : 0;
			}
		}

		/// <summary>
		/// Specifies level of sound optimization.
		/// </summary>
		public int Volume
		{
			get
			{ 
				// This Volume is the optimizer level stored as OptAdjust, separate from the
				// volume-control setting.
				return SoundConfig.Configure.OptAdjust;
			}
			set
			{				
				SoundConfig.Configure.OptAdjust = value;
			}
		}
	}

	public class QBASSConfigure : AbstractSoundConfigure
	{
		internal QBASSConfigure(SoundConfigure config)
			: base(config)
		{			
			// Only the switch is reset; CenterFreq, OrigBass and QBASS keep whatever the record
			// already holds.
			Enabled = false;
		}

		/// <summary>
		/// Specifies center frequency.
		/// </summary>
		public int CenterFreq
		{
			get
			{ 
				return SoundConfig.Configure.CenterFreq;
			}
			set
			{
					SoundConfig.Configure.CenterFreq = value;
			}
		}

		/// <summary>
		/// Specifies original bass.
		/// </summary>
		public double OrigBass
		{
			get
			{ 
				return SoundConfig.Configure.OrigBass;
			}
			set
			{
				SoundConfig.Configure.OrigBass = value;
			}
		}

		/// <summary>
		/// Specifies QBASS.
		/// </summary>
		public double QBASS
		{
			get
			{ 
				return SoundConfig.Configure.QBass;
			}
			set
			{
					SoundConfig.Configure.QBass = value;
			}
		}

		/// <summary>
		/// Enable QBAss.
		/// </summary>
		public bool Enabled
		{
			get
			{ 
				return SoundConfig.Configure.QBassEnable != 0;
			}
			set
			{
				SoundConfig.Configure.QBassEnable = value ? 1 : 0;
			}
		}
	}
}
