/*
 * Decides commands and counts for a series that pairs MIDI sections with mute sections and has no
 * voice sections. MIDI and mute rows share one limit: each check drops a trailing row of the other
 * list when it looks unset, adds one for the new row, and compares the result with the target
 * list's Max. Insert checks first need a current grid column. Voice commands are always refused,
 * and VoiceSectionCount reports int.MaxValue.
 */
namespace Quaneno.QTone.Collection
{
    using System.Windows.Controls;

    using Quaneno.QTone.Core;

    internal class NY2DA_Setting : AbstractSetting
    {
        #region Properties

        internal override string Title { get { return "NY2D"; } }

        #endregion Properties

        #region ICanExecute and Count Its Section Items

        internal override bool CanExecute_Add_Midi_Command(QToneProject project)
        {
            int midiCount = project.MidiSection.Items.Count;
            int muteCount = project.MuteSection.Items.Count;

            // A last mute row with Mute 0 is left out of the count, with no Path test as there is
            // for voice rows. Example: MidiSection.Max 4, 2 MIDI rows, 2 mute rows with the last
            // at Mute 0 gives 2 + 1 + 1 = 4, allowed; with a nonzero Mute, 2 + 2 + 1 = 5, refused.
            if (0 != muteCount && project.MuteSection.Items[muteCount - 1] is NY2MuteSection)
            {
                NY2MuteSection voiceSection = project.MuteSection.Items[muteCount - 1] as NY2MuteSection;

                if (null != voiceSection && voiceSection.Mute.Value == 0)
                {
                    muteCount--;
                }
            }

            // Both tests use MidiSection.Max, for the MIDI list alone and for the shared total.
            return (project.MidiSection.Items.Count + 1 > project.MidiSection.Max)
                    ? false
                        : (midiCount + muteCount + 1 > project.MidiSection.Max)
                            ? false
                                : true;
        }

        internal override bool CanExecute_Insert_Midi_Command(QToneProject project, DataGrid dataGrid)
        {
            int midiCount = project.MidiSection.Items.Count;
            int muteCount = project.MuteSection.Items.Count;

            if (0 != muteCount && project.MuteSection.Items[muteCount - 1] is NY2MuteSection)
            {
                NY2MuteSection voiceSection = project.MuteSection.Items[muteCount - 1] as NY2MuteSection;

                if (null != voiceSection && voiceSection.Mute.Value == 0)
                {
                    muteCount--;
                }
            }

            // No current column means no insert position, so the command is refused before the
            // limits are checked.
            return (null == dataGrid.CurrentCell.Column)
                    ? false
                        : (project.MidiSection.Items.Count + 1 > project.MidiSection.Max)
                            ? false
                                : (muteCount + midiCount + 1 > project.MidiSection.Max)
                                    ? false
                                        : true;
        }

        internal override bool CanExecute_Add_Mute_Command(QToneProject project)
        {
            int midiCount = project.MidiSection.Items.Count;

            // As in the voice checks of NY2AA_Setting, a trailing MIDI row with an empty Path is
            // dropped before the shared total is compared.
            if (0 != midiCount && project.MidiSection.Items[midiCount - 1] is NY2MidiSection)
            {
                NY2MidiSection midiSection = project.MidiSection.Items[midiCount - 1] as NY2MidiSection;

                if (null != midiSection && string.IsNullOrEmpty(midiSection.Path.Value))
                {
                    midiCount--;
                }
            }

            int muteCount = project.MuteSection.Items.Count;

            // The add check limits the shared total by the mute maximum, as does the insert check
            // below.
            return (project.MuteSection.Items.Count + 1 > project.MuteSection.Max)
                    ? false
                        : (midiCount + muteCount + 1 > project.MuteSection.Max)
                            ? false
                                : true;
        }

        internal override bool CanExecute_Insert_Mute_Command(QToneProject project, DataGrid dataGrid)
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

            int muteCount = project.MuteSection.Items.Count;

            return (null == dataGrid.CurrentCell.Column)
                    ? false
                        : (project.MuteSection.Items.Count + 1 > project.MuteSection.Max)
                            ? false
                                : (muteCount + midiCount + 1 > project.MuteSection.Max)
                                    ? false
                                        : true;
        }

        /// <summary>
        /// This series has no voice sections, so both voice checks refuse for any project.
        /// </summary>
        internal override bool CanExecute_Add_Voice_Command(QToneProject project)
        {
            return false;
        }

        internal override bool CanExecute_Insert_Voice_Command(QToneProject project, DataGrid dataGrid)
        {
            return false;
        }

        /// <summary>
        /// Gives the same total the MIDI checks use before adding one for the new row.
        /// </summary>
        internal override int MidiSectionCount(QToneProject project)
        {
            int midiCount = project.MidiSection.Items.Count;
            int muteCount = project.MuteSection.Items.Count;

            if (0 != muteCount && project.MuteSection.Items[muteCount - 1] is NY2MuteSection)
            {
                NY2MuteSection voiceSection = project.MuteSection.Items[muteCount - 1] as NY2MuteSection;

                if (null != voiceSection && voiceSection.Mute.Value == 0)
                {
                    muteCount--;
                }
            }

            return midiCount + muteCount;
        }

        /// <summary>
        /// Voice rows are not counted for this series; int.MaxValue is at or above any int limit,
        /// so a test of count &gt;= limit is true for every limit.
        /// </summary>
        internal override int VoiceSectionCount(QToneProject project)
        {
            return int.MaxValue;
        }

        #endregion ICanExecute and Count Its Section Items
    }
}
