/*
 * On chips whose OTP or mask part number is one of four listed ids, shows "-" for analog (AN)
 * pins. Everything else passes to the base field.
 */
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.Rules.Ny8
{
    internal class Ny8APa5AnalogInputRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other)
                : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var quanenoBase = binfile.GetChip();
                OtpId otpPN = quanenoBase.OtpPN;
                var maskPN = quanenoBase.MaskPN;

                // Both part numbers are checked against the same four ids, compared as plain
                // integers. An OtpId and a MaskRomId with equal underlying values therefore match
                // each other.
                if (new int[] {(int) OtpId.Ny8A062C, (int) OtpId.Ny8A062D, (int) MaskRomId.Ny8A062C, (int) MaskRomId.Ny8A062D}.Contains((int) otpPN) || new int[] {(int) OtpId.Ny8A062C, (int) OtpId.Ny8A062D, (int) MaskRomId.Ny8A062C, (int) MaskRomId.Ny8A062D}.Contains((int) maskPN))
                {
                    var pinWarp = target as IPinWarp;
                    // Non-pin targets and pins of other types fall through to the base result. The
                    // "-" result carries value 0.
                    if (pinWarp != null && pinWarp.GetPinType() == PinType.AN)
                    {
                        return new OptionFields.GeneralResult("-", 0);
                    }   
                }

                return base.GetOption(target, binfile);
            }
        }
    }
}
