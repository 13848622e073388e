/*
 * Contract that builds a byte array from a project, combines it with OTP bytes into an NY2BinFile,
 * sizes voices and ROM, and checks projects.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.QTone.Core
{
    internal interface IEVBuilder
    {
        Byte[] Build(QToneProject project);
        NY2BinFile GenerateBinFile(QToneProject project, Byte[] ev, Byte[] otp, IOTPBuilder iOtpBuilder);
        int CaculateVoiceSize(ICBody body, NY2Section section);
        int CaculateTotalROMSize(QToneProject project);
        void CheckProjectForBuild(QToneProject project);
    }
}
