/*
 * Read-only view of a pin: its type, I/O-mode option, two sentence ranges, two output-signal
 * flags, caption text and enabled state.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core
{
    public interface IPin
    {
        PinType PinType { get; }
        ListRuleOption_Pin<PinIoModeType> IO { get; }
        RuleOption_SentenceRange<int> Range { get; }
        RuleOption_SentenceRange<int> Range_2nd { get; }

        bool OutputSignalEnabled { get; }
        bool OutputSignalEnabled2 { get; }
        string Text { get; }
        bool Enabled { get; }
    }
}
