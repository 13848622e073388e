/*
 * Reads NY1CA bin files by running the whole NY1BA setting first, then applying NY1CA changes with
 * the NY1CA register maps. It rejects old files and swaps the LVR option for a pull resistor
 * option chosen by voltage. For V30 files it also rebuilds certain pin input type options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	internal class NY1CABinFileReader : NY1BABinFileReader
	{
		public NY1CABinFileReader(string fileName)
			: base(fileName)
		{
		}

		public NY1CABinFileReader(Stream stream, bool releaseStream)
			: base(stream, releaseStream)
		{
		}

		protected override void SpecialOptionSetting()
		{
			base.SpecialOptionSetting();
			// Info.Version is compared to 1.70, and a version equal to it or lower throws
			// BIN_FILE_OLD.
			if (((ProductVersion)base.Info.Version).CompareTo(1, 70) <= 0)
			{
				throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
			}
			if (BaseViewBinFile.Option.ContainsKey(OptionItem.LVR))
			{
				BaseViewBinFile.Option.Remove(OptionItem.LVR);
			}
			// V15 gives value 1 with digital 21; every other voltage gives 0 with digital 48.
			BaseViewBinFile.Option.Add(OptionItem.PullLowResistor, (PullHighResistorType)((NorriTecBinFile.NorriTecBinFileInfo.Voltage == VoltageType.V15) ? 1 : 0), (long)((NorriTecBinFile.NorriTecBinFileInfo.Voltage == VoltageType.V15) ? 21 : 48), (string)null);
			// Only V30 files go on to rebuild pin input types.
			if (NorriTecBinFile.NorriTecBinFileInfo.Voltage != VoltageType.V30)
			{
				return;
			}
			foreach (KeyValuePair<PinType, IOption> pin in BaseViewBinFile.Pins)
			{
				if (!pin.Value.TryGetOption<PinInputType>(OptionItem.PinInputType, out Option<PinInputType> option))
				{
					continue;
				}
				Pin currentPin = pin.Value as Pin;
				if (currentPin != null)
				{
					// CDS_K330 and K330 options are rebuilt with the same value and digital but no
					// text; other input types are left as they are.
					switch (option.Value)
					{
					case PinInputType.CDS_K330:
						currentPin.Option[OptionItem.PinInputType] = new Option<PinInputType>(PinInputType.CDS_K330, option.Digital, null, OptionItem.PinInputType);
						break;
					case PinInputType.K330:
						currentPin.Option[OptionItem.PinInputType] = new Option<PinInputType>(PinInputType.K330, option.Digital, null, OptionItem.PinInputType);
						break;
					}
				}
			}
		}

		protected override BaseOptionRegister OptionRegister
		{
			get
			{
				return new Map_NY1CA_OptionRegister();
			}
		}

		protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
		{
			get
			{
				return new Map_NY1CA_PinsOptionRegister();
			}
		}
	}
}
