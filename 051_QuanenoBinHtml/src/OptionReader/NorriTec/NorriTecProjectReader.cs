/*
 * Builds, once in the constructor, the ordered list of project-info fields for NorriTec files.
 * GetOptions returns that list for the base reader to render.
 */
using Quaneno.Bin.Html.OptionFields;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionReader.NorriTec
{
    internal class NorriTecProjectReader : AbstractProjectReader
    {
        private readonly List<IOptionField> _options;

        public NorriTecProjectReader(ConfigData config, IOptionGetter opget) : base(config, opget)
        {
            _options = new List<IOptionField>();
            // Combined documents leave out the code number and null-space rows, so the client row
            // comes first.
            if (config.DocType != DocType.FeCombined)
            {
                _options.Add(opget.Get(DP.PI_CodeNo));
                _options.Add(opget.Get(DP.PI_NullSpace));
            }

            _options.Add(opget.Get(DP.PI_Client));
            _options.Add(opget.Get(DP.PI_FileName));

            IOptionField version = opget.Get(DP.PI_ToolVersion);
            // Only the label changes. The field is still fetched as the tool-version item.
            version.SetName("Q-Light Version");

            _options.Add(version);
            _options.Add(opget.Get(DP.PI_FileSize));
            _options.Add(opget.Get(DP.PI_BuildDate));
            _options.Add(opget.Get(DP.PI_CodeChecksum));

            // Only the internal confirm table adds the coder version row, at the end.
            if (config.DocType == DocType.InternalConfirmTable)
                _options.Add(opget.Get(DP.PI_NyCoderVersion));
        }

        protected override IList<IOptionField> GetOptions()
        {
            return _options;
        }
    }
}
