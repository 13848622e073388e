/*
 * Records a batch of added sections so the addition can be reversed: Undo removes that list from
 * the section manager, and Redo adds it back.
 */
using System.Collections.Generic;



using Quaneno.Action.Gui.ItemViewComponent.ItemView;

namespace Quaneno.NorriTec.Gui.SectionManager
{
    class AddDataUndo : AbstractDataUndo
    {
        private readonly SectionManagerControl sectionManager;

        /// <summary>
        /// Only a reference to the caller's list is kept, so later changes to that list change what
        /// Undo and Redo act on.
        /// </summary>
        private readonly List<IViewItem> sections;

        public AddDataUndo(SectionManagerControl SectionManager, List<IViewItem> Sections)
        {
            this.sectionManager = SectionManager;
            this.sections = Sections;
        }

        public override void Undo()
        {
            this.sectionManager.RemoveSection(sections);
        }

        public override void Redo()
        {
            this.sectionManager.AddSection(sections);
        }

    }

}
