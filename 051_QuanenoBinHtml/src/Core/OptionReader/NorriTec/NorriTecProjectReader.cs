/*
 * Builds the project-info fields that the base project reader shows for a NorriTec binary. The
 * list is built once, in the constructor, and GetOptions hands back that same list on every call.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.NorriTec
{
    using System.Collections.Generic;

    internal class NorriTecProjectReader : AbstractProjectReader
    {
        private readonly List<IOptionField> _options;

        public NorriTecProjectReader(IConfigImp config, IOptionGetter opget)
            : base(config, opget)
        {
            _options = new List<IOptionField>();
            // A ConfirmTable omits the code number and null space fields; every other doc type
            // lists them first.
            if (config.DocType != DocType.ConfirmTable)
            {
                _options.Add(opget.Get(DP.PI_CodeNo));
                _options.Add(opget.Get(DP.PI_NullSpace));
            }
            _options.Add(opget.Get(DP.PI_Client));
            _options.Add(opget.Get(DP.PI_FileName));
            var op = opget.Get(DP.PI_ToolVersion);
            op.SetName("Q-Light Version");
            _options.Add(op);
            _options.Add(opget.Get(DP.PI_FileSize));
            _options.Add(opget.Get(DP.PI_BuildDate));
            _options.Add(opget.Get(DP.PI_CodeChecksum));
            // Only the internal confirm table adds the coder version, and it comes last in the
            // list.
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
