/*
 * Supplies the project-information fields for a Q-Tone document, built once in display order and
 * returned as the same list on every GetOptions call. The code number and null space are listed
 * only for non-General documents and the coder version only for internal confirm tables.
 */
namespace Quaneno.Bin.Html.OptionReader.QTone
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using ConfigData = Quaneno.Bin.Html.ConfigData;

    internal class QToneProjectReader : AbstractProjectReader
    {
        private readonly List<IOptionField> _options;

        public QToneProjectReader(ConfigData config, IOptionGetter opget)
            : base(config, opget)
        {
            _options = new List<IOptionField>();

            if (config.DocType != DocType.General)
            {
                _options.Add(opget.Get(DP.PI_CodeNo));
                _options.Add(opget.Get(DP.PI_NullSpace));
            }

            _options.Add(opget.Get(DP.PI_Client));
            _options.Add(opget.Get(DP.PI_FileName));

            IOptionField version = opget.Get(DP.PI_ToolVersion);
            // Relabels the tool-version field before it joins the list.
            version.SetName("Q-Tone Version");
            _options.Add(version);

            _options.Add(opget.Get(DP.PI_FileSize));
            _options.Add(opget.Get(DP.PI_BuildDate));
            _options.Add(opget.Get(DP.PI_CodeChecksum));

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
