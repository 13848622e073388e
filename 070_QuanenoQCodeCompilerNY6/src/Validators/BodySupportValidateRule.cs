/*
 * Looks up the support status of the selected body id through an IIcBodySupportChecker taken from
 * the injected service provider. An unknown status is reported as a warning and an unsupported one
 * as an error. When no body is selected nothing is checked, and any other status passes silently.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// 支援型態檢查
    /// </summary>
    class BodySupportValidateRule : IOptionValidateRule
    {
        private System.IServiceProvider provider;

        public BodySupportValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // The checker is resolved from the provider again on every call rather than kept in a
            // field.
            IIcBodySupportChecker service = provider.GetService<IIcBodySupportChecker>();

            var body = option.Body;
            if (body == null) return;

            Quaneno.Core.IcSupportType supportStatus = service.GetSupportStatus(body.Id);
            if (supportStatus == Quaneno.Core.IcSupportType.Unknown)
            {
                ec.Add(option.GetOptionLocation(OptionId.Body), QCodeWarningId.NotApprovedBodyType, body.Id.ToString());
            }
            else if (supportStatus == Quaneno.Core.IcSupportType.NotSupport)
            {
                // The error carries the body id and the fixed text "NYASM" as its message
                // arguments.
                ec.Add(option.GetOptionLocation(OptionId.Body), QCodeErrorId.NotSupportedBodyType,
                    body.Id.ToString(), "NYASM");
            }
        }
    }
}
