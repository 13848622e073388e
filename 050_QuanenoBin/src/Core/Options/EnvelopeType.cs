/*
 * HasEnvelope is 0, and so the default; ToneOnly is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum EnvelopeType
    {
        [Description("Has Envelope")]
        HasEnvelope,
        [Description("Tone Only")]
        ToneOnly,
    }
}
