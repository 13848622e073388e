/*
 * Writes a config-block file for a mask ROM id and a conversion result, adding a chunk that holds
 * each IO pin's direction and initial output level. The pin data and the body id both come from
 * services on the supplied provider.
 */
using System;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;

using BIN = Quaneno.Bin.Core.Options;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
	internal class CbFileWriter : ICbFileWriter
	{
		private IServiceProvider provider;

		public CbFileWriter(IServiceProvider provider)
		{
			this.provider = provider;
		}

		public void WriteTo(string cb_filename, MaskRomId mask_id, ConfigBlockConvertResult cb_data)
		{
			Configure.Core.NY9TConfigureFile cb_file = new Configure.Core.NY9TConfigureFile(mask_id, cb_data, null);
			INY9TIoInfo io_info = provider.GetService<INY9TIoInfo>();
			IOptionService soc_info = provider.GetService<IOptionService>();

			var qcode_info = new Bin.Core.QuanenoRiffNY9TQCodeInformation(soc_info.Body.Id);
			var option_info = new Configure.Core.QuanenoRiffNY9TConfigBlockInfo(soc_info.Body.Id);

			// Each pin is matched to the BIN.PinType member whose name equals its Port text
			// followed by its Feet text, ignoring case; First() throws InvalidOperationException
			// when no member matches.
			foreach(NY9TPin pin in io_info.Pins)
			{
				BIN.PinType pin_io = (from o in Enum.GetValues(typeof(BIN.PinType)).Cast<BIN.PinType>()
										where string.Compare(o.ToString(), 
											string.Format("{0}{1}", pin.Port, pin.Feet), true) == 0
									select o).First();

				// Direct and PWM output pins become outputs with a Low or High initial level;
				// every other pin becomes an input with no initial level set.
				if(pin.Usage == NY9TSpecialUsage.DIRECT_OUTPUT
					|| pin.Usage == NY9TSpecialUsage.PWM_OUTPUT)
				{
					qcode_info.OutputInitial[pin_io] = pin.OutputInitState == OutputInitial.Low
						? BIN.OutputInitialType.Low : BIN.OutputInitialType.High;
					qcode_info.Direction[pin_io] = BIN.PinIoModeType.Output;
				}
				else
				{
					qcode_info.Direction[pin_io] = BIN.PinIoModeType.Input;
				}

				// cbt file information
				switch(pin.OutputMode)
				{
					// CMOS and CNode pins get NoDropCode; every other output mode gets QCode.
					case PinOutputMode.CMOS:
					case PinOutputMode.CNode:
						option_info.OutputSinkType[pin_io] = BIN.SinkCurrentType.NoDropCode;
						break;

					default:
						option_info.OutputSinkType[pin_io] = BIN.SinkCurrentType.QCode;
						break;
				}
			}

			// The pin data reaches the written file only through this chunk.
			cb_file.ExternalChunkList.Add(qcode_info);

			Configure.ConfigureFileManager.Write(cb_filename, cb_file);
		}
	}
}
