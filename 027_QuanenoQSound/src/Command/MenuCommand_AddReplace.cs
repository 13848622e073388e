/*
 * Makes one section play another section's content by pointing the target entry of the segment map
 * at the source index, pushing an undo entry first.
 */
using Quaneno.QSound.UndoRedo;

namespace Quaneno.QSound.Command
{
    internal class MenuCommand_AddReplace : MenuCommand
    {
        private readonly int source;
        private readonly int target;

        public MenuCommand_AddReplace()
        {
            // Both indexes are read when the command is built, from the drop-down and the first
            // selected item. The selection must therefore not be empty, and later UI changes do
            // not affect Run.
            target = FormSingleton.SplitPreviewComponent.DropDownIndex;
            source = FormSingleton.SplitPreviewComponent.SelectedIndex[0];
        }

        /// <summary>
        /// Both indexes must be non-negative and must not point at a Mute section.
        /// </summary>
        public bool Valid()
        {
            // Through the short-circuit, a negative index fails before Sections is indexed.
            if (source < 0 || Service.ProjectService.CurrentItem.Sections[source].SectionType == Audio.Nyw.SectionType.Mute)
            {
                return false;
            }
            if (target < 0 || Service.ProjectService.CurrentItem.Sections[target].SectionType == Audio.Nyw.SectionType.Mute)
            {
                return false;
            }
            return true;
        }

        public void AddReplace(int sourceIndex, int targetIndex)
        {

            // With source 2 and target 5, Segment[5] becomes 2.
            CurrentFile.Segment[targetIndex] = sourceIndex;
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);

            CurrentFile.IsFileChange = true;
        }

        public override void Run()
        {
            if (source != target)
            {
                Service.ProjectService.CurrentItem.UndoManager.Push(new UndoAddReplace(source, target) { Title = "Replace Sub Section" });
                AddReplace(source, target);
            }
        }
    }
}
