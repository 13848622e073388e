/*
 * Reports how the conversion will treat each option the program sets. It gives an information
 * message when the transform setting maps the option to a different value, and a warning when the
 * setting removes it. The change check comes first, so an option that is both changed and listed
 * for removal is reported only as changed.
 */
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.QcConverter.Validators
{
    class OptionValidateRule : IQcConvertValidateRule
    {
        public void Validate(IQcConvertMessageCollector ec, Quaneno.Core.IMaskRom targetBody, System.IServiceProvider provider)
        {
            var service = provider.GetService<IOptionService>();
            var setting = provider.GetService<IOptionTransformSetting>();
            foreach (var id in Enum.GetValues(typeof(Quaneno.QCode.Compiler.OptionId)).OfType<Quaneno.QCode.Compiler.OptionId>())
            {
                // Options that are not set are skipped, even if the setting would change or remove
                // them.
                if (service.IsOptionSet(id))
                {
                    string newValue;
                    if (setting.CheckChange(id.QcText(), out newValue, SectionId.Option))
                    {
                        // The comparison ignores case, so a change to the same value in different
                        // letter case gives no message.
                        if (string.Compare(service.GetValue(id).QcText(), newValue, true) != 0)
                        {
                            ec.Add(service.GetOptionLocation(id), QcConvertMessageSeverity.Information, QCodeConvInfoId.OptionChanged, id.QcText(), newValue);
                        }
                    }
                    else if (setting.CheckRemove(id.QcText(), SectionId.Option))
                    {
                        ec.Add(service.GetOptionLocation(id), QcConvertMessageSeverity.Warning, QCodeConvInfoId.OptionRemoved, id.QcText());
                    }
                }
            }
        }
    }
}
