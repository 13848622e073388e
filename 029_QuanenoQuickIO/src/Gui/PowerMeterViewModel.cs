/*
 * Edits 32 channel levels plus a release time and a mechanical delay in undo-backed options, and
 * applies them as an undoable PowerMeterAction. Iinitialization arms the view model and runs
 * Default. Verify copies the edited levels into the undo copy, commits the two times, and runs the
 * action. Cancel copies the undo copy back. Both return early unless armed, and the commands read
 * the dialog Window in CanExecute before calling them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    // Design - MVVM


    /// <summary>
    /// [MVVM 的 ViewModel]
    /// UI 模型
    /// </summary>
    public class PowerMeterViewModel
    {
        /// <summary> [MVVM 的 Model] 錄音檔、UI 資料庫、接受度、模型組、操作名稱、行動匯流排 </summary>
        protected ViewModel ViewModel { get; }

        /// <summary> 是否為初始化 </summary>
        protected bool IsIinitialization { get; private set; }

        /// <summary> 通道強度模擬值 default : { 0 }</summary>
        public UndoBaseOption<ObservableCollection<UndoBaseOption<int>>> Levels { get; }
        /// <summary> 通道強度釋放時間 default : 0 </summary>
        public UndoBaseOption<int> ReleaseTime { get; }
        /// <summary> 通道強度控制延時 default : 0 </summary>
        public UndoBaseOption<int> MechanicalDelay { get; }


        /// <summary>
        /// Starts with 32 levels of 0 and both times at 0. Every loop below hardcodes 32 when
        /// indexing Levels.Value and Levels.UndoValue.
        /// </summary>
        internal PowerMeterViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;

            ObservableCollection<UndoBaseOption<int>> levels = new ObservableCollection<UndoBaseOption<int>>();
            for (var i = 0; i < 32; i++)
            {
                levels.Add(new UndoBaseOption<int>(0, true));
            }
            Levels = new UndoBaseOption<ObservableCollection<UndoBaseOption<int>>>(levels, true);
            ReleaseTime = new UndoBaseOption<int>(0, true);
            MechanicalDelay = new UndoBaseOption<int>(0, true);
        }
        /// <summary> 取消資料，還原 UiUndoBase 資料 </summary>
        internal void Cancel()
        {
            if (IsIinitialization == false) { return; }

            // Values are copied element by element, so the collection and its option objects stay
            // the same instances. This needs Levels.UndoValue to hold 32 entries.
            for (var i = 0; i < 32; i++)
            {
                Levels.Value[i].Value = Levels.UndoValue[i].Value;
            }
            MechanicalDelay.Cancel();
            ReleaseTime.Cancel();

            IsIinitialization = false;
        }

        /// <summary>
        /// 確認資料，從 UiBaseOption 資料動態傳遞到 UiUndoBase
        /// 並執行資料驗證，以塞入 ValueChecking
        /// </summary>
        internal void Verify()
        {
            if (IsIinitialization == false) { return; }

            // On the first commit there is no undo copy yet, so one is built from fresh options.
            // Later commits overwrite its entries.
            if (Levels.UndoValue == null)
            {
                ObservableCollection<UndoBaseOption<int>> tmpLevels = new ObservableCollection<UndoBaseOption<int>>();
                for (var j = 0; j < 32; j++)
                {
                    tmpLevels.Add(new UndoBaseOption<int>(Levels.Value[j].Value, true));
                }
                Levels.UndoValue = tmpLevels;
            }
            else
            {
                for (var j = 0; j < 32; j++)
                {
                    Levels.UndoValue[j].Value = Levels.Value[j].Value;
                }
            }
            MechanicalDelay.Verify();
            ReleaseTime.Verify();


            // Runs with a default CancellationToken, which can never be canceled, and only a run
            // returning true is pushed to UndoManager.
            PowerMeterAction powerMeterAction = new PowerMeterAction(ViewModel);
            if (powerMeterAction.Execute(new CancellationToken(), null))
            {
                ViewModel.UndoManager.Push(powerMeterAction);
            }

            IsIinitialization = false;
        }

        /// <summary>，從 UiUndoBase 資料動態傳遞到 UiBaseOption。初始化時於此區段賦值 </summary>
        internal void Iinitialization()
        {
            IsIinitialization = true;

            Default();
        }

        /// <summary>
        /// Restores committed values, then spreads the selected channels over 0..100 in ascending
        /// index order: with n selected, the k-th gets ceiling(k*100/(n+1)). Three selections give
        /// 25, 50 and 75; two give 34 and 67. Like Cancel, it reads Levels.UndoValue.
        /// </summary>
        internal void Default()
        {
            for (var i = 0; i < 32; i++)
            {
                Levels.Value[i].Value = Levels.UndoValue[i].Value;
            }
            MechanicalDelay.Cancel();
            ReleaseTime.Cancel();

            int size = ViewModel.SelectSyncIndexs.Value.Count;
            double center = 100.0 / (size + 1);
            double tmp = center;

            foreach (var index in ViewModel.SelectSyncIndexs.Value.ToList().OrderBy(s => s))
            {
                // Indexes past the channel list are skipped but still advance tmp, so the other
                // channels keep their share of the spread.
                if (Levels.Value.Count > index)
                {
                    Levels.Value[index].Value = Convert.ToInt32(Math.Ceiling(tmp));
                }
                tmp += center;
            }
        }

        /// <summary> Command MVVM 模型的 Command - Cancel 的命令執行綁定類 </summary>
        public ICommand CancelCommand => new PowerMeterCancelCommand(this);
        /// <summary> Command MVVM 模型的 Command - Verify 的命令執行綁定類 </summary>
        public ICommand VerifyCommand => new PowerMeterVerifyCommand(this);
        /// <summary> Command MVVM 模型的 Command - Default 的命令執行綁定類 </summary>
        public ICommand DefaultCommand => new PowerMeterDefaultCommand(this);


        /// <summary> PowerMeter 的 Command - 抽象類別 </summary>
        private abstract class AbstractPowerMeterCommand : ICommands
        {
            /// <summary> 視界模型 </summary>
            protected PowerMeterViewModel ViewModel { get; }
            /// <summary> 視界 </summary>
            protected Window Window { get; private set; }


            protected AbstractPowerMeterCommand(PowerMeterViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            /// <inheritdoc />
            public override bool CanExecute(object parameter)
            {
                // Stores the parameter as Window as a side effect. Each Execute calls CanExecute
                // first, so Window is set before use.
                Window = parameter as Window;
                return (ViewModel != null) && (Window != null);
            }
        }

        /// <summary> PowerMeterViewModel 的 Command - Cancel，實現 Cancel 的命令執行綁定類 </summary>
        private class PowerMeterCancelCommand : AbstractPowerMeterCommand
        {
            public PowerMeterCancelCommand(PowerMeterViewModel viewModel) : base(viewModel) { }
            /// <inheritdoc />
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                ViewModel.Cancel();
                Window.Close();
            }
        }

        /// <summary> PowerMeterViewModel 的 Command - Verify，實現 Verify 的命令執行綁定類 </summary>
        private class PowerMeterVerifyCommand : AbstractPowerMeterCommand
        {
            public PowerMeterVerifyCommand(PowerMeterViewModel viewModel) : base(viewModel) { }
            /// <inheritdoc />
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                // An OutOfMemoryException is shown as E0013 over the dialog, and the dialog then
                // closes anyway.
                try
                {
                    ViewModel.Verify();
                }
                catch (OutOfMemoryException)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, Window);
                }
                Window.Close();
            }

            /// <inheritdoc />
            public override bool CanExecute(object parameter)
            {
                // Also refuses while either time or any channel level reports Success as false.
                return base.CanExecute(parameter) && ViewModel.MechanicalDelay.Success && ViewModel.ReleaseTime.Success &&
                       ViewModel.Levels.Value.All(item => item.Success);
            }
        }

        /// <summary> PowerMeterViewModel 的 Command - Default，實現 Default 的命令執行綁定類 </summary>
        private class PowerMeterDefaultCommand : AbstractPowerMeterCommand
        {
            /// <summary>
            /// Caches the TextBox children of the last window seen. DefaultCommand returns a new
            /// instance on each read, so the cache lasts only as long as that instance.
            /// </summary>
            protected Tuple<Window, System.Collections.Generic.List<TextBox>> Elements { get; private set; } = new Tuple<Window, System.Collections.Generic.List<TextBox>>(null, new System.Collections.Generic.List<TextBox>());
            public PowerMeterDefaultCommand(PowerMeterViewModel viewModel) : base(viewModel) { }
            /// <inheritdoc />
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }
                ViewModel.Default();

                if (!ReferenceEquals(Elements.Item1, Window)) // 先比較，再UI元件搜集
                {
                    Elements = new Tuple<Window, System.Collections.Generic.List<TextBox>>(Window, DependencyFactory.GetChildOfTypes<TextBox>(Window));
                }

                // A text box with a validation error shows text the binding did not take.
                // UpdateTarget rewrites that text from the values Default just set.
                foreach (BindingExpression bindingExpression in Elements.Item2
                    .Where(element => Validation.GetErrors(element).Count != 0)
                    .Select(element => BindingOperations.GetBindingExpression(element, TextBox.TextProperty)))
                {
                    bindingExpression?.UpdateTarget();
                }
            }
        }
    }
}
