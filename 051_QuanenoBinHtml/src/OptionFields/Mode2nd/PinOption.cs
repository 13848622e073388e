/*
 * Reads one option item from the bin file's pin that has a given type.
 */
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.OptionFields.Mode2nd
{
	internal class PinOption : AbstractOptionField
	{
		public PinOption(PinType pin, OptionItem option)
		{
			this._pin = pin;
			this._option = option;
		}

	   public PinOption(string name,PinType pin, OptionItem option):base(name)
	   {
		  this._pin = pin;
		  this._option = option;
	   }
		public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
		{
			// First throws when no pin has that type; otherwise the pin's own GetOption decides
			// the result, and any null it returns is passed through.
			return binfile.GetPins().First(p => p.GetPinType() == this._pin).GetOption(this._option);
		}

		readonly PinType _pin;
		readonly OptionItem _option;
	}

}
