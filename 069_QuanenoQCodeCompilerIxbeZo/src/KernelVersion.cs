/*
 * Fixed kernel version text, exposed as a compile-time string constant.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    internal static class KernelVersion
    {
        public const string Version = "8.10 [Build 250519.00]";
    }
}
