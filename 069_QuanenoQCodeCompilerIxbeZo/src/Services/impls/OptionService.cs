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

		public OptionService(QCodeProgram prog)
		{
			this.prog = prog;
		}


		public IMaskRom Body
		{
			get { return prog.Option.Body; }
		}

		public ChipFamily ChipFamily
		{
			get { return prog.Option.ChipFamily; }
		}

		public QCode.ChipGroup ChipSeries
		{
			get { return prog.Option.ChipSeries; }
		}

		public QCode.PinName PackageTestInputPin
		{
			get
			{
				var value = this.GetValue(OptionId.MDF_TESTIN) as QCode.PinName;
				// An unset or non-pin value falls back to pin 0 of port P0.
				if (value == null)
					return QCode.PinName.Get(MicronPort.P0, 0);
				return value;
			}
		}

		public bool PackageTestMode
		{
			get
			{
				// The stored value is cast to OptionSwitch, so it must be an OptionSwitch; null
				// throws.
				return (OptionSwitch)GetValue(OptionId.MDF_TESTMODE) == OptionSwitch.YES;
			}
		}

		public QCode.PinName PackageTestOutputPin
		{
			get
			{
				var value = this.GetValue(OptionId.MDF_TESTOUT) as QCode.PinName;
				// Same P0 pin 0 fallback as the test input pin.
				if (value == null)
					return QCode.PinName.Get(MicronPort.P0, 0);
				return value;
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
