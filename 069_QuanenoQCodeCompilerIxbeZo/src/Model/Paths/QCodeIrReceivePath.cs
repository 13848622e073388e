/*
 * Validates an IR receive path. Its name must begin with "code", its Id must fit the configured IR
 * resolution, and IR receiving must be enabled. It then validates the steps and marks IR reception
 * in the program config.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
	internal class QCodeIrReceivePath : QCodePath, IQCodeIrReceivePath
	{
		/// <summary>
		/// Starts at -1, which is outside every resolution range below.
		/// </summary>
		public int Id
		{
			get;
			set;
		} = -1;

		public override void validate(IServiceProvider provider)
		{
			var ec = provider.GetService<IErrorCollect>();
			var options = provider.GetService<Services.IOptionService>();
			var programConfigService = provider.GetService<Services.IProgramConfigService>();

			if (!Name.ToLower().StartsWith("code"))
			{
				ec.Add(Location, QCodeErrorId.InvalidIrCode, Name);
			}
			else
			{
				try
				{
					// Each resolution has an inclusive range and reports its upper bound. For
					// example, with 8 bits, Id 300 adds InvalidIrCode with "255". A resolution
					// that matches none of the four skips the range check.
					int irCode = Id;

					if (IrBit.Bits4.Equals(options.GetValue(OptionId.IR_RESOLUTION)))
					{
						if (!(irCode >= 0 && irCode <= 15))
						{
							ec.Add(Location, QCodeErrorId.InvalidIrCode, "15");
						}
					}
					if (IrBit.Bits8.Equals(options.GetValue(OptionId.IR_RESOLUTION)))
					{
						if (!(irCode >= 0 && irCode <= 255))
						{
							ec.Add(Location, QCodeErrorId.InvalidIrCode, "255");
						}
					}
					if (IrBit.Bits12.Equals(options.GetValue(OptionId.IR_RESOLUTION)))
					{
						if (!(irCode >= 0 && irCode <= 4095))
						{
							ec.Add(Location, QCodeErrorId.InvalidIrCode, "4095");
						}
					}
					if (IrBit.Bits16.Equals(options.GetValue(OptionId.IR_RESOLUTION)))
					{
						if (!(irCode >= 0 && irCode <= 65535))
						{
							ec.Add(Location, QCodeErrorId.InvalidIrCode, "65535");
						}
					}
				}
				catch (Exception)
				{
					ec.Add(Location, QCodeErrorId.InvalidIrCode, Name, "4095");
				}
			}

			if (QCode.IR.Unused.Equals(options.GetValue(OptionId.IR)) || QCode.IR.PlayOnly.Equals(options.GetValue(OptionId.IR)))
			{
				ec.Add(Location, QCodeErrorId.RequiresReceiveEnabled);
			}

			base.validate(provider);

			// Runs after base validation on every call, whether or not errors were added.
			programConfigService.Set(ConfigId.IR_RX);
		}
	}
}
