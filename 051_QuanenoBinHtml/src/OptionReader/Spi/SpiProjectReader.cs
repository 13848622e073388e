/*
 * Chooses the project information fields shown for SPI files, in display order, depending on the
 * document type. The base class reads them through GetOptions.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionReader.Spi
{
    class SpiProjectReader : AbstractProjectReader
    {
        private readonly List<IOptionField> _options;
        public SpiProjectReader(ConfigData config, IOptionGetter opget) : base(config, opget)
        {
            _options = new List<IOptionField>();

            // MMCInfo documents leave out the code number and null space rows; every other
            // document type lists them first.
            if (config.DocType != DocType.MMCInfo)
            {
                _options.Add(opget.Get(DP.PI_CodeNo));
                _options.Add(opget.Get(DP.PI_NullSpace));
            }
            _options.Add(opget.Get(DP.PI_FileName));
            IOptionField toolVersion = opget.Get(DP.PI_ToolVersion);
            // Relabels the tool version row for this file type.
            toolVersion.SetName("SPI_Encoder Version");
            _options.Add(toolVersion);
            _options.Add(opget.Get(DP.PI_FileSize));
            _options.Add(opget.Get(DP.PI_FileChecksum));
            _options.Add(opget.Get(DP.PI_RomUsage));
            _options.Add(opget.Get(DP.PI_BuildDate));
            _options.Add(opget.Get(DP.PI_CodeChecksum));
            // The NyCoder version row is added only for the internal confirm table.
            if (config.DocType == DocType.InternalConfirmTable)
            {
                _options.Add(opget.Get(DP.PI_NyCoderVersion));
            }
        }

        protected override IList<IOptionField> GetOptions()
        {
            return _options;
        }
    }
}
