/*
 * Restores a section to playing its own content by resetting its segment map entry to its own
 * index, pushing an undo entry first.
 */
using Quaneno.QSound.UndoRedo;

namespace Quaneno.QSound.Command
{
    internal class MenuCommand_RemoveReplace : MenuCommand
    {
        private readonly int sourceIndex;

        public MenuCommand_RemoveReplace()
        {
            sourceIndex = FormSingleton.SplitPreviewComponent.SelectedIndex[0];
        }


        public void RemoveReplace(int index)
        {

            CurrentFile.Segment[index] = index;
            FormSingleton.SplitPreviewComponent.UpdateItem(Service.ProjectService.CurrentItem);

            CurrentFile.IsFileChange = true;
        }

        public override void Run()
        {
            int source = Service.ProjectService.CurrentItem.Segment[sourceIndex];
            // An entry equal to its own index has no replacement, so nothing is done. If
            // Segment[3] is 1, Run resets it to 3.
            if (sourceIndex != source)
            {
                CurrentFile.UndoManager.Push(new UndoRemoveReplace(sourceIndex) { Title = "Remove Replace sub section" });
                RemoveReplace(sourceIndex);
            }
        }
    }
}
