/*
 * Converts an in-memory WavFile, writing the result through the given output stream provider.
 */
using System;
using Quaneno.Core;
using Quaneno.Audio.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IQcConvertToNyw
    {
        void Convert(WavFile wav, Quaneno.Core.IOutputStreamProvider provider);
    }
}
