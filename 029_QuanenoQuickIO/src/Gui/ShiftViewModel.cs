/*
 * Collects a shift length, in milliseconds or samples, and applies it as an undoable ShiftAction
 * on the shared ViewModel. Changing ViewType converts Length between the two units using the
 * file's sample rate. Iinitialization raises the flag that Cancel and Verify require, and in
 * sample view it clamps the restored length to one second in either direction. Cancel and Verify
 * clear the flag afterward. The commands get the dialog Window through CanExecute, which stores
 * it, and then cancel or verify and close the window.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class ShiftViewModel
    {
        protected bool IsIinitialization { get; private set; } = false;
        public UndoListOption<ViewType> ViewType { get; } = new UndoListOption<ViewType>
            (Core.ViewType.Time, true, new ViewType[] { Core.ViewType.Time, Core.ViewType.Sample });
        public UndoBaseOption<int> Length { get; } = new UndoBaseOption<int>(0, true);
        protected ViewModel ViewModel { get; }

        internal ShiftViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
            // At 48000 Hz, 20 ms becomes 20 × 48000 / 1000 = 960 samples, and going back, 960 ×
            // 1000 / 48000 = 20 ms. Negative lengths convert the same way, with halves rounded
            // away from zero.
            ViewType.ValueChanged += (value, newValue) =>
            {
                switch (newValue)
                {
                    case Core.ViewType.Sample:
                        Length.Value = Convert.ToInt32(Math.Round(Length.Value * (double)ViewModel.TelrevanFile.Format.SamplesPerSecond / 1000.0d, MidpointRounding.AwayFromZero));
                        break;
                    case Core.ViewType.Time:
                        Length.Value = Convert.ToInt32(Math.Round(Length.Value * 1000d / (double)ViewModel.TelrevanFile.Format.SamplesPerSecond, MidpointRounding.AwayFromZero));
                        break;
                }
            };
        }

        internal void Cancel()
        {
            if (!IsIinitialization)
                return;
            ViewType.Cancel();
            Length.Cancel();
            IsIinitialization = false;
        }

        internal void Verify()
        {
            if (!IsIinitialization)
                return;
            Length.Verify();
            ViewType.Verify();
            // The action reads its input from the shared ViewModel and is pushed to the undo stack
            // only when Execute succeeds.
            var action = new ShiftAction(ViewModel);
            if (action.Execute())
                ViewModel.UndoManager.Push(action);
            IsIinitialization = false;
        }

        internal void Iinitialization()
        {
            IsIinitialization = true;
            ViewType.Cancel();
            Length.Cancel();
            // Clamps Length to ±SamplesPerSecond samples, which is one second of audio. At 44100
            // Hz, a restored 50000 becomes 44100 and -60000 becomes -44100. Time view is left as
            // restored.
            if(ViewType.Value is Core.ViewType.Sample)
            {
                if (Length.Value > ViewModel.TelrevanFile.Format.SamplesPerSecond)
                    Length.Value = ViewModel.TelrevanFile.Format.SamplesPerSecond;
                if (Length.Value < -ViewModel.TelrevanFile.Format.SamplesPerSecond)
                    Length.Value = -ViewModel.TelrevanFile.Format.SamplesPerSecond;
            }
        }

        public ICommand CancelCommand => new ShiftCancelCommand(this);
        public ICommand VerifyCommand => new ShiftVerifyCommand(this);

        abstract class AbstractShiftCommand : ICommands
        {
            protected ShiftViewModel ViewModel { get; }
            protected Window Window { get; private set; }

            protected AbstractShiftCommand(ShiftViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            public override bool CanExecute(object parameter)
            {
                // Stores the parameter for Execute. A non-Window parameter stores null and
                // disables the command.
                Window = parameter as Window;
                return !(ViewModel is null) && !(Window is null);
            }
        }

        class ShiftCancelCommand : AbstractShiftCommand
        {
            public ShiftCancelCommand(ShiftViewModel viewModel) : base(viewModel)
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

        class ShiftVerifyCommand : AbstractShiftCommand
        {
            public ShiftVerifyCommand(ShiftViewModel viewModel) : base(viewModel)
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
                    // E0013 is shown when memory runs out, and once past the guard the window
                    // closes in every case.
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK);
                }
                Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // Needs a window, a non-zero Length of either sign, and Success set on Length.
                return base.CanExecute(parameter) && 0 != ViewModel.Length.Value && ViewModel.Length.Success;
            }
        }
    }
}
