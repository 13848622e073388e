/*
 * Deletes the mark that the window's control panel is editing, as an undoable action. Availability
 * needs the panel to be found, a loaded file with samples, and an edit mark equal to one of the
 * file's marks. Execute wraps the delete in the usual guard (drop off, playback stopped) and
 * reports out-of-memory with a message box.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System.Linq;
using System.Windows;

namespace Quaneno.Quick_IO.Command
{
    internal class DeleteMarkCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// Filled by the first availability check that finds a panel. Execute reads EditMark from
        /// it without a null test, so that check has to have run first.
        /// </summary>
        protected CtrlPanel CtrlPanel { get; private set; }

        public DeleteMarkCommand(ViewModel viewModel) : base(viewModel, MenuItemType.DeleteMark, false) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                var deleteMarkAction = new DeleteMarkAction(ViewModel, CtrlPanel.EditMark);
                // A delete is pushed onto the undo stack only when it reports success.
                if (deleteMarkAction.Execute()) ViewModel.UndoManager.Push(deleteMarkAction);
            }
            catch (System.OutOfMemoryException _)
            {
                MessageFactory.MessageBoxShow(ErrorCode.E0013, FormSingleton.MainForm, MessageBoxButton.OK);
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// The `??` assignment searches the visual tree only until a panel is found; later checks
        /// reuse the cached one.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) =>
            (CtrlPanel ?? (CtrlPanel = DependencyFactory.GetFirstChildOfTypes<CtrlPanel>(Window))) is not null &&
            ViewModel.TelrevanFile is not null &&
            ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
            CtrlPanel.EditMark is not null &&
            ViewModel.TelrevanFile.Marks.Any(mark => mark.Equals(CtrlPanel.EditMark));
    }
}
