/*
 * Checks the configured body's support status through the body support checker service. It adds a
 * warning note with the body id when the body has warnings. It adds an error with the body id and
 * the text NYASM when the body is not supported.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class BodySupportValidateRule : IOptionValidateRule
    {
        private IServiceProvider provider;
        public BodySupportValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            var s = provider.GetService<IIcBodySupportChecker>();
            var body = option.Body;
            // A missing body skips the check, and any other support status adds nothing.
            if (body is null) {return;}
            var m = s.GetSupportStatus(body.Id);
            if (m == IcSupportType.HasWarnings)
            {
                ec.Add(option.Locations[OptionId.Body],QCodeWarningId.NoteQCodeBodyHasWarning,body.Id.ToString());
            }
            else if (m == IcSupportType.NotSupported)
            {
                ec.Add(option.Locations[OptionId.Body],QCodeErrorId.QBodyNotSupportedW1,body.Id.ToString(),"NYASM");
            }
        }
    }
}
