/*
 * Records a batch of removed sections: Undo adds that list back to the section manager, and Redo
 * removes it again.
 */
using System.Collections.Generic;

using Quaneno.Action.Gui.ItemViewComponent.ItemView;

namespace Quaneno.NorriTec.Gui.SectionManager
{
    class RemoveDataUndo : AbstractDataUndo
    {
        private readonly SectionManagerControl sectionManager;

        private readonly List<IViewItem> sections;

        public RemoveDataUndo(SectionManagerControl SectionManager, List<IViewItem> Sections)
        {
            this.sectionManager = SectionManager;
            this.sections = Sections;
        }

        /// <summary>
        /// Undo and Redo pass the same list each time, so every undo/redo cycle acts on the same
        /// set of items.
        /// </summary>
        public override void Undo()
        {
            this.sectionManager.AddSection(sections);
        }

        public override void Redo()
        {
            this.sectionManager.RemoveSection(sections);
        }
    }

}
