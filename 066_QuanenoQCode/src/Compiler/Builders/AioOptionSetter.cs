using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Options;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Records the options of the action IO section into the program's action IO options; an
    /// option may be set only once.
    /// </summary>
    internal class AioOptionSetter : IQCodeOptionSetter
    {
        private readonly Dictionary<OptionId, QCodeAioOption> options;
        private readonly SectionId section;

        public AioOptionSetter(Dictionary<OptionId, QCodeAioOption> options, SectionId section)
        {
            this.options = options;
            this.section = section;
        }

        public void SetValue(IErrorCollect ec, ITextLocation nameLoc, ITextLocation valLoc, ITextLocation stmtLocation, string key, string value)
        {
            var manager = new OptionIdManager();
            var optId = manager.FindOptionId(key, section);
            if (optId == OptionId.UNKNOWN)
            {
                ec.Add(nameLoc, QCodeErrorId.CONFIG_UNKNOWN_OPTION, key);
                return;
            }

            // A repeated option keeps its first value.
            if (options.ContainsKey(optId))
            {
                ec.Add(stmtLocation, QCodeErrorId.REDEFINED_OPTION, key);
                return;
            }

            var converter = Activator.CreateInstance(manager.GetConverterType(optId)) as IOptionValueConverter;
            if (converter == null)
            {
                ec.Add(nameLoc, QCodeErrorId.UNKNOWN, "option converter error.");
                return;
            }

            object optValue;
            // On a failed conversion the converter reports the error itself and nothing is stored.
            if (converter.TryConvertFrom(value, valLoc, ec, out optValue))
            {
                options.Add(optId, new QCodeAioOption { Value = optValue, Location = valLoc });
            }
        }
    }
}
