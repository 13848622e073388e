/*
 * Pairs a project with the section to encode; the MIDI form adds a channel mode that defaults to
 * CombineAndIgnorePercussion.
 */
using System;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    internal abstract class EncodeSectionConfig
    {
        internal abstract EncodeSectionConfig Clone(Guid guid);
        internal EncodeSectionConfig(QToneProject project, NY2Section section)
        {
            Project = project;
            Section = section;
        }

        internal NY2Section Section { get; }
        internal QToneProject Project { get; }
    }

    internal class EncodeMidiSectionConfig : EncodeSectionConfig
    {
        public EncodeMidiSectionConfig(QToneProject project, NY2MidiSection section, ChannelModeType channel = ChannelModeType.CombineAndIgnorePercussion)
            : base(project, section)
        {
            this.Channel = channel;
        }

        /// <summary>
        /// Returns the section passed to the constructor, typed as NY2MidiSection, or null if null
        /// was passed.
        /// </summary>
        internal NY2MidiSection MidiSection => Section as NY2MidiSection;

        internal ChannelModeType Channel { get; }

        /// <summary>
        /// The guid argument is not used. The copy is a new config that shares the same project and
        /// section objects and keeps the channel.
        /// </summary>
        internal override EncodeSectionConfig Clone(Guid guid)
        {
            return new EncodeMidiSectionConfig(this.Project, this.MidiSection, this.Channel);
        }
    }
}
