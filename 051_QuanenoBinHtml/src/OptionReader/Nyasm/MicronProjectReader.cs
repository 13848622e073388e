/*
 * Builds, in the constructor, the ordered list of project-info fields for Micron assembler files.
 * The list adds the assembler tool version, file checksum and ROM usage rows, and GetOptions
 * returns it to the base reader.
 */
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.Xmls;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionReader.Nyasm
{
	internal class MicronProjectReader : AbstractProjectReader
	{
		private readonly List<IOptionField> _options;


		public MicronProjectReader(ConfigData config, IOptionGetter opget) : base(config, opget)
		{
			_options = new List<IOptionField>();
			// Combined documents leave out the code number and null-space rows.
			if (config.DocType != DocType.FeCombined)
			{
				_options.Add(opget.Get(DP.PI_CodeNo));
				_options.Add(opget.Get(DP.PI_NullSpace));
			}

			_options.Add(opget.Get(DP.PI_Client));
			_options.Add(opget.Get(DP.PI_FileName));
			_options.Add(opget.Get(DP.PI_ToolVersion));
			_options.Add(opget.Get(DP.PI_FileSize));
			_options.Add(opget.Get(DP.PI_AsmToolVersion));
			_options.Add(opget.Get(DP.PI_FileChecksum));
			_options.Add(opget.Get(DP.PI_RomUsage));
			_options.Add(opget.Get(DP.PI_CodeChecksum));
			// The build date comes after the code checksum here, unlike the NorriTec order.
			_options.Add(opget.Get(DP.PI_BuildDate));

			// The coder version row is added only for the internal confirm table.
			if (config.DocType == DocType.InternalConfirmTable)
				_options.Add(opget.Get(DP.PI_NyCoderVersion));
		}

		protected override IList<IOptionField> GetOptions()
		{
			return _options;
		}
	}
}
