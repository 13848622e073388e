/*
 * Carries extra inputs for the config-block file writer: the package test switch, its input and
 * output pins, and extra RIFF chunks.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.ThirdParty
{
    internal sealed class CbFileAdditionalInfo
    {
        public bool PackageTestEnable;
        public Quaneno.QCode.PinName PackageTestInput;
        public Quaneno.QCode.PinName PackageTestOutput;
        public List<RiffChunk> ExtraChunks = new List<RiffChunk>();
    }
}
