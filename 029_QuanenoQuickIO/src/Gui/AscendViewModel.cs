/*
 * Backs a dialog that edits a lower and upper level, held in a Range created with 0 and 100, and
 * applies them to the shared ViewModel as an undoable AscendAction. Iinitialization arms it, and
 * Cancel or Verify act only while it is armed and then disarm it. The nested commands take the
 * dialog Window as their parameter, run the matching step and close that window. The default
 * command resets both bounds and refreshes text boxes that show validation errors.
 */
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Quaneno.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Undo;

namespace Quaneno.Quick_IO.Gui
{
    public class AscendViewModel
    {
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// Set by Iinitialization and cleared by Cancel or Verify; while it is false, both of those
        /// return without touching Level.
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        public Core.Range<int> Level { get; } = new Core.Range<int>(0, 100);

        internal AscendViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        internal void Cancel()
        {
            if (!IsIinitialization) return;
            Level.Cancel();
            IsIinitialization = default(bool);
        }

        internal void Verify()
        {
            if (!IsIinitialization) return;
            Level.Verify();
            var action = new AscendAction(ViewModel);
            // An undo entry is pushed only when Execute reports success.
            if (action.Execute()) ViewModel.UndoManager.Push(action);
            IsIinitialization = default(bool);
        }

        internal void Default()
        {
            // These are the same bounds the Range was constructed with.
            Level.Initial.Value = 0;
            Level.Final.Value = 100;
        }

        internal void Iinitialization()
        {
            IsIinitialization = true;
            Level.Cancel();
        }

        #region Command

        /// <summary>
        /// Each read builds a new command object.
        /// </summary>
        public ICommand CancelCommand { get { return new AscendCancelCommand(this); } }
        public ICommand VerifyCommand { get { return new AscendVerifyCommand(this); } }
        public ICommand DefaultCommand { get { return new AscendDefaultCommand(this); } }

        private abstract class AbstractAscendCommand : ICommands
        {
            protected AscendViewModel ViewModel { get; }
            protected Window Window { get; private set; }

            protected AbstractAscendCommand(AscendViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            public override bool CanExecute(object parameter)
            {
                // Besides answering, this stores the parameter as the Window that Execute closes,
                // so Execute has to call CanExecute first.
                Window = parameter as Window;
                return ViewModel != null && Window != null;
            }
        }

        private class AscendCancelCommand : AbstractAscendCommand
        {
            public AscendCancelCommand(AscendViewModel viewModel)
                : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;
                ViewModel.Cancel();
                Window.Close();
            }
        }

        private class AscendVerifyCommand : AbstractAscendCommand
        {
            public AscendVerifyCommand(AscendViewModel viewModel)
                : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;
                try
                {
                    ViewModel.Verify();
                }
                catch (OutOfMemoryException) { MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK); }
                // Reached whether Verify returned normally or E0013 was shown for an
                // OutOfMemoryException.
                Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // Verify is enabled only when both the lower and the upper bound report Success.
                return base.CanExecute(parameter) && ViewModel.Level.Initial.Success && ViewModel.Level.Final.Success;
            }
        }

        private class AscendDefaultCommand : AbstractAscendCommand
        {
            protected Tuple<Window, List<TextBox>> Elements { get; private set; } = new Tuple<Window, List<TextBox>>(null, new List<TextBox>());

            public AscendDefaultCommand(AscendViewModel viewModel)
                : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                ViewModel?.Default();
                // Execute does not call CanExecute, so Window is whatever the last CanExecute call
                // captured. The TextBox list is rebuilt only when that window differs from the
                // cached one; while both are null, the list stays empty.
                if (!ReferenceEquals(Elements.Item1, Window)) Elements = new Tuple<Window, List<TextBox>>(Window, DependencyFactory.GetChildOfTypes<TextBox>(Window));
                // Only boxes with validation errors are refreshed from their source, so rejected
                // text gives way to the reset values. Boxes without a Text binding give null and
                // are skipped.
                foreach (var item in Elements.Item2.Where(element => Validation.GetErrors(element).Count > 0).Select(element => BindingOperations.GetBindingExpression(element, TextBox.TextProperty))) item?.UpdateTarget();
            }
        }
        #endregion
    }
}
