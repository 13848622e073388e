/*
 * Collects a start and end level for a descend edit in a dialog and applies them as an undoable
 * DescendAction on the shared ViewModel. Iinitialization must run first, because it raises the
 * IsIinitialization flag. Cancel and Verify do nothing unless that flag is set, and both clear it
 * afterward, so a second call does nothing. The nested commands take the dialog Window as their
 * parameter, run Cancel or Verify and close the window. The default command resets the levels and
 * refreshes any text boxes whose bindings show validation errors.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class DescendViewModel
    {
        protected bool IsIinitialization { get; private set; } = false;
        /// <summary>
        /// Starts with Initial 100 and Final 0, the same pair that Default writes back.
        /// </summary>
        public Range<int> Level { get; } = new Range<int>(100, 0);
        protected ViewModel ViewModel { get; }

        internal DescendViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        internal void Cancel()
        {
            if (!IsIinitialization)
                return;
            Level.Cancel();
            IsIinitialization = false;
        }

        internal void Verify()
        {
            if (!IsIinitialization)
                return;
            Level.Verify();
            // The action reads its settings from the shared ViewModel rather than from Level. It
            // is pushed to the undo stack only when Execute reports success.
            var action = new DescendAction(ViewModel);
            if (action.Execute())
                ViewModel.UndoManager.Push(action);
            IsIinitialization = false;
        }

        internal void Default()
        {
            Level.Initial.Value = 100;
            Level.Final.Value = 0;
        }

        internal void Iinitialization()
        {
            IsIinitialization = true;
            Level.Cancel();
        }

        /// <summary>
        /// Each read builds a new command object, so a Window stored by one instance's CanExecute
        /// is not visible to another instance.
        /// </summary>
        public ICommand CancelCommand => new DescendCancelCommand(this);
        public ICommand VerifyCommand => new DescendVerifyCommand(this);
        public ICommand DefaultCommand => new DescendDefaultCommand(this);

        abstract class AbstractDescendCommand : ICommands
        {
            protected DescendViewModel ViewModel { get; }
            protected Window Window { get; private set; }

            protected AbstractDescendCommand(DescendViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            public override bool CanExecute(object parameter)
            {
                // CanExecute also sets Window. The derived Execute methods call it first, so
                // Window holds the current parameter, or null when the parameter is not a Window.
                Window = parameter as Window;
                return !(ViewModel is null) && !(Window is null);
            }
        }

        class DescendCancelCommand : AbstractDescendCommand
        {
            public DescendCancelCommand(DescendViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                    return;
                ViewModel.Cancel();
                Window.Close();
            }
        }

        class DescendVerifyCommand : AbstractDescendCommand
        {
            public DescendVerifyCommand(DescendViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                    return;
                try
                {
                    ViewModel.Verify();
                }
                catch (OutOfMemoryException)
                {
                    // Running out of memory during the edit is reported with E0013, and the dialog
                    // still closes below.
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK);
                }
                Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // Needs a window, and Success must be true on both Initial and Final.
                return base.CanExecute(parameter) && ViewModel.Level.Initial.Success && ViewModel.Level.Final.Success;
            }
        }

        class DescendDefaultCommand : AbstractDescendCommand
        {
            protected Tuple<Window, List<TextBox>> Elements { get; private set; } = new Tuple<Window, List<TextBox>>(null, new List<TextBox>());

            public DescendDefaultCommand(DescendViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                ViewModel?.Default();
                // The TextBox list is rebuilt only when the window differs from the cached one.
                // While both are null, the empty initial list is kept.
                if(!ReferenceEquals(Elements.Item1, Window))
                    Elements = new Tuple<Window, List<TextBox>>(Window, DependencyFactory.GetChildOfTypes<TextBox>(Window));
                // Only boxes with validation errors are refreshed from their source, so rejected
                // text is replaced by the bound values after the reset.
                foreach (var binder in Elements.Item2.Where(element => Validation.GetErrors(element).Count != 0).
                    Select(element => element.GetBindingExpression(TextBox.TextProperty)))
                    binder?.UpdateTarget();
            }
        }
    }
}
