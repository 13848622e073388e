/*
 * Enables no command: the title is empty, every add and insert check returns false whatever the
 * project or grid, and both section counts report int.MaxValue. The project and dataGrid arguments
 * are never read, so null arguments are accepted, and any comparison of a returned count with an
 * int limit finds it at or above that limit.
 */
namespace Quaneno.QTone.Collection
{
    using System.Windows.Controls;

    using Quaneno.QTone.Core;

    internal class Null_Setting : AbstractSetting
    {
        #region Properties

        internal override string Title { get { return string.Empty; } }

        #endregion Properties

        #region ICanExecute and Count Its Section Items

        internal override bool CanExecute_Add_Midi_Command(QToneProject project)
        {
            return false;
        }

        internal override bool CanExecute_Insert_Midi_Command(QToneProject project, DataGrid dataGrid)
        {
            return false;
        }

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
            return false;
        }

        internal override bool CanExecute_Insert_Voice_Command(QToneProject project, DataGrid dataGrid)
        {
            return false;
        }

        internal override int MidiSectionCount(QToneProject project)
        {
            return int.MaxValue;
        }

        internal override int VoiceSectionCount(QToneProject project)
        {
            return int.MaxValue;
        }

        #endregion ICanExecute and Count Its Section Items
    }
}
