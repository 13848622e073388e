/*
 * Records a drag reorder in the sections view: the panel, the dragged items, and the positions
 * they moved from and to.
 */
using System.Collections.Generic;

using Quaneno.Action.Gui.ItemViewComponent.ItemView;

namespace Quaneno.NorriTec.Gui.SectionManager
{
    class DragDataUndo : AbstractDataUndo
    {
        private SectionsViewPanel sectionsView;

        private List<IViewItem> dragItems;

        /// <summary>
        /// Both indexes start at -1, but the constructor always replaces them with the given
        /// positions.
        /// </summary>
        private int oldIndex = -1;

        private int newIndex = -1;

        public DragDataUndo(SectionsViewPanel SectionsView, List<IViewItem> DragItems, int OldIndex, int NewIndex)
        {
            this.sectionsView = SectionsView;

            this.dragItems = DragItems;

            this.oldIndex = OldIndex;
            this.newIndex = NewIndex;
        }

        public override void Undo()
        {
        }

        public override void Redo()
        {
        }

    }

}
