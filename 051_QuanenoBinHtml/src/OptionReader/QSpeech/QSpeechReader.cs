/*
 * Supplies the project-information fields for a Q-Speech document. The list is built once in the
 * constructor in display order and returned unchanged by GetOptions. The code number and
 * null-space rows appear only outside General documents, the coder version only in internal
 * confirm tables, and the tool version row is renamed for Q-Speech.
 */
namespace Quaneno.Bin.Html.OptionReader.QSpeech
{
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using ConfigData = Quaneno.Bin.Html.ConfigData;

    internal class QSpeechReader : AbstractProjectReader
    {
        private readonly List<IOptionField> _options;

        public QSpeechReader(ConfigData config, IOptionGetter opget) : base(config, opget)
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
            // Renames the tool-version field as returned by the getter before it is added.
            version.SetName("Q-Speech Version");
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
