/*
 * Pairs a success flag with the raw bytes of a converted config block.
 */
using System;

namespace Quaneno.QFan.Converter.Services
{
    internal class ConfigBlockConvertResult
    {
        public bool Success { get; }
        public byte[] RawData { get; }
    }
}
