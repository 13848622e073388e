using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Read access to the program's chip options.
	/// </summary>
	class OptionService : IOptionService
	{
		private QCodeProgram prog;

		/// <summary>
		/// Set by a build step that changes the timebase; until then the timebase option is read.
		/// </summary>
		private int? timebaseInUs;

		public OptionService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		public IMaskRom Body
		{
			get { return prog.Option.Body; }
		}

		public int Clock
		{
			get { return prog.Option.Clock; }
		}

		public IR IR
		{
			get { return prog.Option.IR; }
		}

		public bool PackageTestMode
		{
			get { return OptionSwitch.On.Equals(GetValue(OptionId.QOP_PACKAGE_READ_MODE)); }
		}

		/// <summary>
		/// The pin given in the script, or the chip's fixed package test pin.
		/// </summary>
		public PinName PackageTestInputPin
		{
			get
			{
				var value = this.GetValue(OptionId.QOP_INPUT_PACKAGE_READ_MODE) as PinName;
				return value ?? Info.PackageTestInputPin;
			}
		}

		public PinName PackageTestOutputPin
		{
			get
			{
				var value = this.GetValue(OptionId.QOP_OUTPUT_PACKAGE_READ_MODE) as PinName;
				return value ?? Info.PackageTestOutputPin;
			}
		}

		/// <summary>
		/// The Compatible option accepts NY5 only, so a set option means NY5 compatible.
		/// </summary>
		public bool NY5Compatible
		{
			get { return prog.Option.IsOptionSet(OptionId.COMPATIBLE); }
		}

		/// <summary>
		/// The timebase in microseconds; without a timebase option the firmware default of 256 us.
		/// </summary>
		public int TimebaseInUs
		{
			get
			{
				if (timebaseInUs.HasValue)
				{
					return timebaseInUs.Value;
				}
				var value = GetValue(OptionId.TIMEBASE_IN_US);
				return value is int ? (int)value : 256;
			}
			set
			{
				timebaseInUs = value;
			}
		}

		public object GetValue(OptionId id)
		{
			return this.prog.Option.GetValue(id);
		}

		public bool IsOptionSet(OptionId id)
		{
			return prog.Option.IsOptionSet(id);
		}

		public ITextLocation GetLocation(OptionId id)
		{
			if (prog.Option.Locations.ContainsKey(id))
				return prog.Option.Locations[id];
			// Options with no recorded source position report NO_LOCATION.
			return Quaneno.QCode.Syntax.Location.NO_LOCATION;
		}
	}
}
