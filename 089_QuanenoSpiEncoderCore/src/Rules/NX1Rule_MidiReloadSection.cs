/*
 * A rule object for MIDI section reload whose Excuse body leaves the project unchanged, so
 * invoking it has no effect.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// MIDIセクションリロード規制クラスです。
    /// </summary>
    internal class NX1Rule_MidiReloadSection : AbstractRule<String>
    {
        public NX1Rule_MidiReloadSection(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
        }
    }
}
