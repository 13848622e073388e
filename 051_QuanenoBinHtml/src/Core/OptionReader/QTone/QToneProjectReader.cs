/*
 * Supplies the fixed list of project-info fields for the Q-Tone report. The constructor builds the
 * list once from the document type, and GetOptions hands that same list to AbstractProjectReader
 * on each call.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Html.Core.OptionReader.QTone
{
    class QToneProjectReader : AbstractProjectReader
    {
        private readonly List<IOptionField> _options;

        public QToneProjectReader(IConfigImp config, IOptionGetter opget)
            : base(config,opget)
        {
            _options = new List<IOptionField>();
            // Key-value tables leave out code number and null space, so their first row is the
            // client.
            if (config.DocType != DocType.KeyValueTable) {
                _options.Add(opget.Get(DP.PI_CodeNo));
                _options.Add(opget.Get(DP.PI_NullSpace));
            }
            _options.Add(opget.Get(DP.PI_Client));
            _options.Add(opget.Get(DP.PI_FileName));
            var field = opget.Get(DP.PI_ToolVersion);
            // The shared tool-version field is renamed so its row reads as the Q-Tone version.
            field.SetName("Q-Tone Version");
            _options.Add(field);
            _options.Add(opget.Get(DP.PI_FileSize));
            _options.Add(opget.Get(DP.PI_BuildDate));
            _options.Add(opget.Get(DP.PI_CodeChecksum));
            // Only the internal confirm table gets the coder version, and it is always the last
            // row.
            if (config.DocType == DocType.InternalConfirmTable) {
                _options.Add(opget.Get(DP.PI_NyCoderVersion));
            }
        }


        protected override IList<IOptionField> GetOptions()
        {
            return _options;
        }
    }
}
