/*
 * Decides, for a series whose voice and MIDI sections share one row limit, whether add and insert
 * commands may run and how many rows count toward that limit. Each MIDI check counts the voice
 * rows minus a trailing voice row with Mute 0 and an empty Path; each voice check counts the MIDI
 * rows minus a trailing MIDI row with an empty Path. Insert checks also need a current grid
 * column, and mute commands are always refused. NY2BA_Setting and NY2CA_Setting inherit all of it.
 */
namespace Quaneno.QTone.Collection
{
    using System.Windows.Controls;

    using Quaneno.QTone.Core;

    internal class NY2AA_Setting : AbstractSetting
    {
        #region Properties

        internal override string Title { get { return "NY2A"; } }

        #endregion Properties

        #region ICanExecute and Count Its Section Items

        internal override bool CanExecute_Add_Midi_Command(QToneProject project)
        {
            int midiCount = project.MidiSection.Items.Count;
            int voiceCount = project.VoiceSection.Items.Count;

            // A trailing voice row with Mute 0 and no Path is left out, so a blank last row does
            // not use a MIDI slot. Example: MidiSection.Max 8, 3 MIDI rows, 5 voice rows with a
            // blank last one gives 3 + 4 + 1 = 8, not above 8, so true; if that row had a path, 3
            // + 5 + 1 = 9 gives false.
            if (0 != voiceCount && project.VoiceSection.Items[voiceCount - 1] is NY2VoiceSection)
            {
                NY2VoiceSection voiceSection = project.VoiceSection.Items[voiceCount - 1] as NY2VoiceSection;

                if (null != voiceSection && voiceSection.Mute.Value == 0 && string.IsNullOrEmpty(voiceSection.Path.Value))
                {
                    voiceCount--;
                }
            }

            // Both tests compare with MidiSection.Max: first the MIDI list alone plus the new row,
            // then the MIDI rows plus the counted voice rows plus the new row.
            return (project.MidiSection.Items.Count + 1 > project.MidiSection.Max)
                    ? false
                        : (midiCount + voiceCount + 1 > project.MidiSection.Max)
                            ? false
                                : true;
        }

        internal override bool CanExecute_Insert_Midi_Command(QToneProject project, DataGrid dataGrid)
        {
            int midiCount = project.MidiSection.Items.Count;
            int voiceCount = project.VoiceSection.Items.Count;

            if (0 != voiceCount && project.VoiceSection.Items[voiceCount - 1] is NY2VoiceSection)
            {
                NY2VoiceSection voiceSection = project.VoiceSection.Items[voiceCount - 1] as NY2VoiceSection;

                if (null != voiceSection && voiceSection.Mute.Value == 0 && string.IsNullOrEmpty(voiceSection.Path.Value))
                {
                    voiceCount--;
                }
            }

            // With no current column there is no insert position, so the command is refused before
            // either limit is checked.
            return (null == dataGrid.CurrentCell.Column)
                    ? false
                        : (project.MidiSection.Items.Count + 1 > project.MidiSection.Max)
                            ? false
                                : (voiceCount + midiCount + 1 > project.MidiSection.Max)
                                    ? false
                                        : true;
        }

        /// <summary>
        /// This series has no mute sections, so both mute checks refuse for any project.
        /// </summary>
        internal override bool CanExecute_Add_Mute_Command(QToneProject project)
        {
            return false;
        }

        internal override bool CanExecute_Insert_Mute_Command(QToneProject project, DataGrid dataGrid)
        {
            return false;
        }

        internal override bool CanExecute_Add_Voice_Command(QToneProject project)
        {
            int midiCount = project.MidiSection.Items.Count;

            // A trailing MIDI row counts as unset on an empty Path alone, with no Mute test; it is
            // dropped so that the shared total measured against VoiceSection.Max ignores it.
            if (0 != midiCount && project.MidiSection.Items[midiCount - 1] is NY2MidiSection)
            {
                NY2MidiSection midiSection = project.MidiSection.Items[midiCount - 1] as NY2MidiSection;

                if (null != midiSection && string.IsNullOrEmpty(midiSection.Path.Value))
                {
                    midiCount--;
                }
            }

            int voiceCount = project.VoiceSection.Items.Count;

            return (project.VoiceSection.Items.Count + 1 > project.VoiceSection.Max)
                    ? false
                        : (midiCount + voiceCount + 1 > project.VoiceSection.Max)
                            ? false
                                : true;
        }

        internal override bool CanExecute_Insert_Voice_Command(QToneProject project, DataGrid dataGrid)
        {
            int midiCount = project.MidiSection.Items.Count;

            if (0 != midiCount && project.MidiSection.Items[midiCount - 1] is NY2MidiSection)
            {
                NY2MidiSection midiSection = project.MidiSection.Items[midiCount - 1] as NY2MidiSection;

                if (null != midiSection && string.IsNullOrEmpty(midiSection.Path.Value))
                {
                    midiCount--;
                }
            }

            int voiceCount = project.VoiceSection.Items.Count;

            // Same order as the MIDI insert check: grid column first, then the voice list alone,
            // then the shared total.
            return (null == dataGrid.CurrentCell.Column)
                    ? false
                        : (project.VoiceSection.Items.Count + 1 > project.VoiceSection.Max)
                            ? false
                                : (voiceCount + midiCount + 1 > project.VoiceSection.Max)
                                    ? false
                                        : true;
        }

        /// <summary>
        /// Returns the total that the MIDI checks compare after adding one, so
        /// MidiSectionCount(project) + 1 &gt; MidiSection.Max matches their second test.
        /// </summary>
        internal override int MidiSectionCount(QToneProject project)
        {
            int midiCount = project.MidiSection.Items.Count;
            int voiceCount = project.VoiceSection.Items.Count;

            if (0 != voiceCount && project.VoiceSection.Items[voiceCount - 1] is NY2VoiceSection)
            {
                NY2VoiceSection voiceSection = project.VoiceSection.Items[voiceCount - 1] as NY2VoiceSection;

                if (null != voiceSection && voiceSection.Mute.Value == 0 && string.IsNullOrEmpty(voiceSection.Path.Value))
                {
                    voiceCount--;
                }
            }

            return midiCount + voiceCount;
        }

        /// <summary>
        /// Counts the MIDI rows minus a trailing one with an empty Path, plus every voice row,
        /// matching the total used in the voice checks.
        /// </summary>
        internal override int VoiceSectionCount(QToneProject project)
        {
            int midiCount = project.MidiSection.Items.Count;

            if (0 != midiCount && project.MidiSection.Items[midiCount - 1] is NY2MidiSection)
            {
                NY2MidiSection midiSection = project.MidiSection.Items[midiCount - 1] as NY2MidiSection;

                if (null != midiSection && string.IsNullOrEmpty(midiSection.Path.Value))
                {
                    midiCount--;
                }
            }

            int voiceCount = project.VoiceSection.Items.Count;

            return midiCount + voiceCount;
        }

        #endregion ICanExecute and Count Its Section Items
    }
}
