/*
 * Carries the outcome of choosing a target OTP body and derives the id and revision to download
 * with. When a body was detected but fails the license compatibility check, both derived values
 * fall back to sentinel values instead of the target's own.
 */
using System;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.QWriter.Core;

public class OtpSelectResult
{
    public OtpSelectResult ( Boolean result , Boolean detectHasOtp , Otp target )
    {
        Result = result;
        TargetOtp = target;
        DetectHasOtp = detectHasOtp;
    }

    public Boolean Result { get; }

    public OtpId DownloadOtpId
    {
        get
        {
            // A detected, license-incompatible body yields the -1 id; on every other path
            // TargetOtp is dereferenced, so it must be set there.
            if( DetectHasOtp && !ChipInformationService.OtpLicenseCompatible ( TargetOtp ) )
                return unchecked ( (OtpId) (-1) );

            return TargetOtp.Id;
        }
    }

    public ChipRevision DownloadOtpRevision
    {
        get
        {
            // Uses the same condition as DownloadOtpId, so the id and the revision fall back
            // together.
            if( DetectHasOtp && !ChipInformationService.OtpLicenseCompatible ( TargetOtp ) )
                return ChipRevision.Other;

            return TargetOtp.Revision;

        }
    }

    public Boolean DetectHasOtp { get; }

    public Otp TargetOtp { get; }
}
