using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Backs the take-turn colour dialog: the colour points over the selection, the colour order
    /// of the three selected signals and their offsets. Cancel rolls the options back, Verify
    /// commits them and applies the take-turn action to the selection.
    /// </summary>
    public class ColorTakeTurnViewModel
    {
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// Set by Iinitialization and cleared by Cancel and Verify; while false they do nothing.
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        /// <summary>
        /// The sound of the selection, which the dialog draws under the colour points.
        /// </summary>
        public short[] SampleDatas { get; private set; } = new short[0];

        public UndoBaseOption<ObservableCollection<ColorPoint>> ColorPoints { get; } = new UndoBaseOption<ObservableCollection<ColorPoint>>(new ObservableCollection<ColorPoint>());

        public UndoBaseOption<ColorType> ColorType { get; } = new UndoBaseOption<ColorType>(Audio.Telrevan.ColorType.RGB);

        public UndoBaseOption<int> FirstOffset { get; } = new UndoBaseOption<int>(0);

        public UndoBaseOption<int> SecondOffset { get; } = new UndoBaseOption<int>(0);

        public UndoBaseOption<int> ThirdOffset { get; } = new UndoBaseOption<int>(0);

        internal ColorTakeTurnViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Starts a dialog session on the given sound; the options start from their committed
        /// values.
        /// </summary>
        internal void Iinitialization(short[] sampleDatas)
        {
            IsIinitialization = true;
            SampleDatas = sampleDatas ?? new short[0];
            ColorPoints.Value = new ObservableCollection<ColorPoint>(ColorPoints.UndoValue.Select(point => point.Clone()));
            ColorType.Cancel();
            FirstOffset.Cancel();
            SecondOffset.Cancel();
            ThirdOffset.Cancel();
        }

        internal void Cancel()
        {
            if (!IsIinitialization)
                return;

            ColorPoints.Cancel();
            ColorType.Cancel();
            FirstOffset.Cancel();
            SecondOffset.Cancel();
            ThirdOffset.Cancel();
            IsIinitialization = false;
        }

        internal void Verify()
        {
            if (!IsIinitialization)
                return;

            // The committed points are copies, so later edits in the dialog do not reach them.
            ColorPoints.UndoValue = new ObservableCollection<ColorPoint>(ColorPoints.Value.Select(point => point.Clone()));
            ColorType.Verify();
            FirstOffset.Verify();
            SecondOffset.Verify();
            ThirdOffset.Verify();
            IsIinitialization = false;

            var action = new QColorTakeTurnAction(ViewModel);
            if (action.Execute())
            {
                ViewModel.UndoManager.Push(action);
            }
        }

        public ICommand CancelCommand => new ColorTakeTurnCancelCommand(this);

        public ICommand VerifyCommand => new ColorTakeTurnVerifyCommand(this);

        /// <summary>
        /// Closes the dialog window given as parameter after the view model has handled it.
        /// </summary>
        private abstract class AbstractColorTakeTurnWindowCommand : ICommands
        {
            protected ColorTakeTurnViewModel ViewModel { get; }

            protected Window Window { get; private set; }

            protected AbstractColorTakeTurnWindowCommand(ColorTakeTurnViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            public override bool CanExecute(object parameter)
            {
                Window = parameter as Window;
                return ViewModel != null && Window != null;
            }
        }

        private class ColorTakeTurnCancelCommand : AbstractColorTakeTurnWindowCommand
        {
            public ColorTakeTurnCancelCommand(ColorTakeTurnViewModel viewModel) : base(viewModel) { }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                    return;
                ViewModel.Cancel();
                Window.Close();
            }
        }

        private class ColorTakeTurnVerifyCommand : AbstractColorTakeTurnWindowCommand
        {
            public ColorTakeTurnVerifyCommand(ColorTakeTurnViewModel viewModel) : base(viewModel) { }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                    return;
                ViewModel.Verify();
                Window.Close();
            }
        }

        /// <summary>
        /// A take-turn file dropped on the dialog. No reader of that file type is in this
        /// program, so after confirming that the file exists it is reported as not readable.
        /// </summary>
        internal class ColorTakeTurnOnDropCommand : ICommands
        {
            protected string FilePath { get; }

            protected ViewModel ViewModel { get; }

            internal ColorTakeTurnOnDropCommand(string filePath, ViewModel viewModel)
            {
                FilePath = filePath;
                ViewModel = viewModel;
            }

            public override bool CanExecute(object parameter) => parameter is Window && ViewModel != null;

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                    return;
                var window = (Window)parameter;
                if (!File.Exists(FilePath))
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0000, window, MessageBoxButton.OK, FilePath);
                    return;
                }
                MessageFactory.MessageBoxShow(ErrorCode.E0005, window, MessageBoxButton.OK, FilePath);
            }
        }
    }
}
