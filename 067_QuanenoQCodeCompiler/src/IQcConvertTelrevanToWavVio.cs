/*
 * Converts the file at a path, sending output through a stream provider, with no success value
 * returned.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IQcConvertTelrevanToWavVio
    {
        void Convert(string inputFilePath, Quaneno.Core.IOutputStreamProvider outputStreamProvider);
    }
}
