/*
 * Describes a section with a mute-length option and its upper limit.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QTone.Core
{
    internal interface IMuteSection
    {
        RuleOption_Section<Int32> Mute { get; }
        int MaxMuteLength { get; }
    }
}
