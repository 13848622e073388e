/*
 * Project reader that fixes, at construction, the ordered list of project fields to show for the
 * configured document type. Each field is fetched from the option getter by its DP key. Check
 * lists skip PI_CodeNo and PI_NullSpace, and internal confirm tables add PI_NyCoderVersion at the
 * end. GetOptions hands back that same list on every call.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.OptionFields.Spi;
using Quaneno.Bin.Html.Core.OptionFields.Section;

namespace Quaneno.Bin.Html.Core.OptionReader.Nyasm
{
    internal class MicronProjectReader : AbstractProjectReader
    {
        private readonly List<IOptionField> _options;

        public MicronProjectReader(IConfigImp config, IOptionGetter opget)
            : base(config, opget)
        {
            _options = new List<IOptionField>();

            // Only non-check-list documents get these two entries, and when present they come
            // first.
            if(config.DocType!=DocType.CheckList)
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
            _options.Add(opget.Get(DP.PI_BuildDate));
            _options.Add(opget.Get(DP.PI_SupportRollingCode));            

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
