/*
 * Holds when the bin file chip's OTP part id is in the group that OtpManager.GetGroupEx returns
 * for the stored OTP id.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class OtpGroupIs : AbstractRuleCondition
    {
        private OtpId otpid;

        public OtpGroupIs(OtpId otpid)
        {
            this.otpid = otpid;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            return  OtpManager.GetGroupEx(this.otpid, false).Contains(binfile.GetChip().OtpPN);
        }
    }
}
