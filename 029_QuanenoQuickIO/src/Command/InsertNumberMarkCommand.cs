/*
 * Inserts a numbered mark at the caret position as an undoable action. The mark number is the
 * index given at construction plus one. The class implements ICommands directly instead of the
 * menu base class, so its CanExecute keeps the owning window from its own parameter and reports
 * false until a window has been supplied.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System;
using System.Linq;
using System.Windows;

namespace Quaneno.Quick_IO.Command
{
    internal class InsertNumberMarkCommand : ICommands
    {
        public InsertNumberMarkCommand(ViewModel viewModel, int index)
        {
            Index = index;
            Window = null;
            ViewModel = viewModel;
        }

        protected ViewModel ViewModel { get; }

        protected Window Window { get; private set; }

        protected int Index { get; }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                // Index 0 gives mark number 1. The ushort cast wraps above 65535; for example,
                // index 65535 gives 0.
                var insertMarkAction = new InsertMarkAction(ViewModel, (ushort)(Index + 1), int.MinValue);
                if (insertMarkAction.Execute()) ViewModel.UndoManager.Push(insertMarkAction);
            }
            catch (OutOfMemoryException _)
            {
                MessageFactory.MessageBoxShow(ErrorCode.E0013, FormSingleton.MainForm, MessageBoxButton.OK);
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        public sealed override bool CanExecute(object parameter)
        {
            var iWindow = parameter as Window;
            // A Window parameter replaces the cached one; any other parameter keeps the last
            // window that was seen.
            if (iWindow is not null) Window = iWindow;
            if (Window is null && iWindow is null) return false;

            // Allowed only when the selection has zero length and a start other than -1 (a caret),
            // and when no existing mark sits at that start position.
            return ViewModel.TelrevanFile is not null &&
                ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
                ViewModel.Selected.Length == 0 &&
                ViewModel.Selected.StartAddress != -1 &&
                ViewModel.TelrevanFile.Marks.All(mark => mark.Position != (ulong)ViewModel.Selected.StartAddress);
        }
    }
}
