/*
 * Lets a step report whether it supports NY4plus.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    internal interface INY4plusStep
    {
        Boolean SupportsNY4plus { get; }
    }
}
