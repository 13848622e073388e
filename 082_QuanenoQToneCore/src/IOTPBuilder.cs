/*
 * Builds a project's OTP byte array and computes its voice, total ROM and step sizes as ints.
 */
using Quaneno.QTone.Core;
using System;

namespace Quaneno.QTone.Core
{
    internal interface IOTPBuilder
    {
        Byte[] Build(QToneProject project);
        int CaculateVoiceSize(ICBody body, NY2Section section);
        int CaculateTotalROMSize(QToneProject project);
        int CaculateStepSize(QToneProject project);
    }
}
