/*
 * GroupModel adds a PathIndex, starting at 1, to the state editor view model; NX1GroupModel blocks
 * grid editing.
 */
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.ViewModel.QFID.NX1
{
    class GroupModel : StateEditorViewModel, IGroupModel
    {
        public GroupModel(IList<string> keys) : base(keys)
        {
        }

        public int PathIndex
        {
            get;
            set;
        } = 1;
    }
    class NX1GroupModel : GroupModel
    {
        public NX1GroupModel(IList<string> keys) : base(keys)
        {
        }

        protected override void CellBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            // Cancelling every edit start keeps all cells read-only.
            e.Cancel = true;
        }
    }
}
