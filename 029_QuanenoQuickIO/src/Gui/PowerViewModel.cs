/*
 * Backs a power-detection dialog over audio samples: it holds three undoable thresholds, the
 * sample buffer, a list of sync nodes and an optional media player that previews the current
 * selection. Iinitialization must run first; it resets the options, loads the samples, seeds Sync
 * with two nodes spanning the buffer and raises IsIinitialization so that Cancel and Verify take
 * effect. Capture recomputes Sync from the current thresholds. Verify commits the options and
 * records an undoable action, while Cancel calls Cancel on every option. Nested command classes
 * wrap these methods for the window, and several of them need the Window passed as the command
 * parameter.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WaveFormat = NAudio.Wave.WaveFormat;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// 功率视图模型
    /// </summary>
    public class PowerViewModel
    {
        /// <summary>
        /// 视图模型
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// 是否是在初始化
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        /// <summary>
        /// 阈值 取值范围1-255
        /// </summary>
        public UndoBaseOption<int> Sensitivity { get; } = new UndoBaseOption<int>(70);

        /// <summary>
        /// 机械延迟 取值不限
        /// </summary>
        public UndoBaseOption<int> MechanicalDelay { get; } = new UndoBaseOption<int>(0);

        /// <summary>
        /// 时长 取值为1-255
        /// </summary>
        public UndoBaseOption<int> Duration { get; } = new UndoBaseOption<int>(50);

        /// <summary>
        /// 功率FFT视图模型
        /// </summary>
        public PowerFFTViewModel PowerFFTViewModel { get; }

        /// <summary>
        /// 采样数据
        /// </summary>
        public BaseOption<short[]> SampleDatas { get; } = new BaseOption<short[]>(new short[0]);

        /// <summary>
        /// 没话时间序列
        /// 各序列值为0为时无话, 1为时有话
        /// </summary>
        public BaseOption<List<TelrevanNode>> Sync { get; } = new BaseOption<List<TelrevanNode>>(new List<TelrevanNode>());

        /// <summary>
        /// 播放器
        /// </summary>
        public MediaPlayer Player { get; }

        /// <summary>
        /// 播放时间
        /// </summary>
        public BaseOption<long> PlayTime { get; } = new BaseOption<long>(0, false);

        /// <summary>
        /// 功率视图模型
        /// </summary>
        /// <param name="viewModel">视图模型</param>
        internal PowerViewModel(ViewModel viewModel)
        {
            // If creating the player or subscribing to its events throws, Player is left null, and
            // the play, pause and stop commands stay disabled because their CanExecute checks
            // Player != null.
            try
            {
                Player = new MediaPlayer();
                // Player events are marshalled to the UI dispatcher synchronously, so PlayTime is
                // only written on the UI thread.
                Player.PositionChange += (position, newPosition) =>
                {
                    //必须使用 DispatcherPriority.Send 优先级调用
                    Application.Current?.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(() =>
                    {
                        // The player's new position is truncated to long and becomes the value the
                        // view shows as play time.
                        PlayTime.Value = (long)newPosition;
                    }));
                };
                Player.PlayStateChange += (state) =>
                {
                    //必须使用 DispatcherPriority.Send 优先级调用
                    Application.Current?.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(() =>
                    {
                        // Only the Stopped state disables PlayTime; paused playback leaves it
                        // enabled, so the FFT command stays unavailable while paused.
                        if (state == PlayState.Stopped) PlayTime.Enabled = false;
                    }));
                };
            }
            catch
            {
                // A null Player is the signal every later call checks, either with ?. or in
                // CanExecute.
                Player = null;
            }
            ViewModel = viewModel;
            // The FFT sub-view model shares the same parent view model, and Cancel, Verify and
            // Iinitialization forward to it.
            PowerFFTViewModel = new PowerFFTViewModel(viewModel);
        }
        #region Action Command
        /// <summary> 
        /// 取消命令
        /// </summary>
        public ICommand CancelCommand => new PowerCancelCommand(this);

        /// <summary>
        /// 直接命令
        /// </summary>
        public ICommand VerifyCommand => new PowerVerifyCommand(this);

        /// <summary>
        /// 捕获命令
        /// </summary>
        public ICommand CaptureCommand => new PowerCaptureCommand(this);

        /// <summary>
        /// FFT命令
        /// </summary>
        public ICommand FFTCommand => new PowerFFTCommand(this);

        /// <summary>
        /// 播放命令
        /// </summary>
        public ICommand PlayCommand => new PowerPlayCommand(this);

        /// <summary>
        /// 暂停命令
        /// </summary>
        public ICommand PauseCommand => new PowerPauseCommand(this);

        /// <summary>
        /// 停止命令
        /// </summary>
        public ICommand StopCommand => new PowerStopCommand(this);
        #endregion

        #region Action Command Abstract Class
        /// <summary>
        /// 抽象功率命令
        /// </summary>
        private abstract class AbstractPowerCommand : ICommands
        {
            /// <summary>
            /// 视图模型
            /// </summary>
            protected PowerViewModel ViewModel { get; }

            /// <summary>
            /// 功率命令
            /// </summary>
            /// <param name="viewModel">视图模型</param>
            protected AbstractPowerCommand(PowerViewModel viewModel)
            {
                // Stored so each derived command acts on the PowerViewModel that created it.
                ViewModel = viewModel;
            }

            /// <inheritdoc/>
            public override bool CanExecute(object parameter)
            {
                // The base rule only needs a view model; derived commands add their own conditions
                // on top of this.
                return ViewModel != null;
            }
        }

        /// <summary>
        /// 抽象功率窗口命令
        /// </summary>
        private abstract class AbstractPowerWindowCommand : AbstractPowerCommand
        {
            /// <summary>
            /// 窗口
            /// </summary>
            protected Window Window { get; private set; }

            /// <summary>
            /// 抽象功率命令
            /// </summary>
            /// <param name="viewModel">视图模型</param>
            protected AbstractPowerWindowCommand(PowerViewModel viewModel) : base(viewModel) { }

            /// <inheritdoc/>
            public override bool CanExecute(object parameter)
            {
                // CanExecute captures the parameter as the Window as a side effect; the Execute
                // methods call CanExecute first so that Window belongs to the same parameter they
                // then use.
                Window = parameter as Window;
                return base.CanExecute(parameter) && Window != null;
            }
        }
        #endregion

        #region Action Command Class
        /// <summary>
        /// 功率取消命令
        /// </summary>
        private class PowerCancelCommand : AbstractPowerWindowCommand
        {
            /// <summary>
            /// 功率取消命令
            /// </summary>
            public PowerCancelCommand(PowerViewModel viewModel) : base(viewModel) { }

            /// <inheritdoc/>
            public override void Execute(object parameter)
            {
                // Returns early unless the parameter is a Window, because Close below needs it.
                if (!CanExecute(parameter)) return;
                // Options are rolled back before the window closes, so the dialog never closes
                // with uncommitted edits still applied.
                ViewModel.Cancel();
                Window.Close();
            }
        }

        /// <summary>
        /// 功率直接命令
        /// </summary>
        private class PowerVerifyCommand : AbstractPowerWindowCommand
        {
            /// <summary>
            /// 功率直接命令
            /// </summary>
            public PowerVerifyCommand(PowerViewModel viewModel) : base(viewModel) { }

            /// <inheritdoc/>
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;
                try
                {
                    // Only OutOfMemoryException is caught here and reported as E0013; the window
                    // closes in that case too. Any other exception propagates, and the window
                    // stays open.
                    ViewModel.Verify();
                }
                catch (OutOfMemoryException)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK);
                }
                Window.Close();
            }
        }

        /// <summary>
        /// 功率捕获命令
        /// </summary>
        private class PowerCaptureCommand : AbstractPowerCommand
        {
            /// <summary>
            /// 功率捕获命令
            /// </summary>
            public PowerCaptureCommand(PowerViewModel viewModel) : base(viewModel) { }

            /// <inheritdoc/>
            public override void Execute(object parameter)
            {
                // Execute does not repeat the CanExecute check; it relies on the binding and on
                // the ?. for a null view model.
                ViewModel?.Capture();
            }

            /// <inheritdoc/>
            public override bool CanExecute(object parameter)
            {
                PowerViewModel viewModel = ViewModel;
                // Capture is enabled only while all three option values report Success.
                return base.CanExecute(parameter) &&
                       viewModel.Sensitivity.Success &&
                       viewModel.MechanicalDelay.Success &&
                       viewModel.Duration.Success;
            }
        }

        /// <summary>
        /// 功率FFT命令
        /// </summary>
        private class PowerFFTCommand : AbstractPowerWindowCommand
        {
            /// <summary>
            /// 功率FFT命令
            /// </summary>
            public PowerFFTCommand(PowerViewModel viewModel) : base(viewModel) { }

            /// <inheritdoc/>
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;
                // The FFT sub-view model is initialized before the modal dialog opens. The dialog
                // is bound to the parent ViewModel, not to this object.
                ViewModel.PowerFFTViewModel.Iinitialization();
                QActionPowerFFTWindow window = new QActionPowerFFTWindow()
                {
                    Owner = Window,
                    Title = GuiFactory.GetXmlDataProviderString("FFTFilterTitle"),
                    DataContext = ViewModel.ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize,
                };
                // ShowDialog blocks until the FFT window closes, with this window as its owner.
                window.ShowDialog();
            }

            /// <inheritdoc/>
            public override bool CanExecute(object parameter)
            {
                // FFT filtering is disabled while PlayTime is enabled, meaning playback is running
                // or paused.
                return base.CanExecute(parameter) && !ViewModel.PlayTime.Enabled;
            }
        }

        /// <summary>
        /// 功率播放命令
        /// </summary>
        private class PowerPlayCommand : AbstractPowerCommand
        {
            /// <summary>
            /// 功率播放命令
            /// </summary>
            public PowerPlayCommand(PowerViewModel viewModel) : base(viewModel) { }

            /// <inheritdoc/>
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;
                ViewModel.Play();
            }

            /// <inheritdoc/>
            public override bool CanExecute(object parameter)
            {
                // Play only needs a player; Play itself decides whether to resume or to start a
                // new file.
                return base.CanExecute(parameter) && ViewModel.Player != null;
            }
        }

        /// <summary>
        /// 功率暂停命令
        /// </summary>
        private class PowerPauseCommand : AbstractPowerCommand
        {
            /// <summary>
            /// 功率暂停命令
            /// </summary>
            public PowerPauseCommand(PowerViewModel viewModel) : base(viewModel) { }

            /// <inheritdoc/>
            public override void Execute(object parameter)
            {
                // Unlike Play and Stop, Execute does not call CanExecute here and relies on the ?.
                // inside Pause when the player is absent.
                ViewModel.Pause();
            }

            /// <inheritdoc/>
            public override bool CanExecute(object parameter)
            {
                // Pause needs at least one entry in the player's playlist, which exists only after
                // Play has added a file.
                return base.CanExecute(parameter) && ViewModel.Player != null && ViewModel.Player.PlaylistCount > 0;
            }
        }

        /// <summary>
        /// 功率停止命令
        /// </summary>
        private class PowerStopCommand : AbstractPowerCommand
        {
            /// <summary>
            /// 功率停止命令
            /// </summary>
            public PowerStopCommand(PowerViewModel viewModel) : base(viewModel) { }

            /// <inheritdoc/>
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter)) return;
                ViewModel.Stop();
            }

            /// <inheritdoc/>
            public override bool CanExecute(object parameter)
            {
                // Stop has the same playlist requirement as Pause.
                return base.CanExecute(parameter) && ViewModel.Player != null && ViewModel.Player.PlaylistCount > 0;
            }
        }
        #endregion

        #region Implementation Method
        /// <summary>
        /// 取消
        /// </summary>
        internal void Cancel()
        {
            // Playback stops even when the dialog was never initialized; the option rollback only
            // runs after Iinitialization.
            Player?.Stop();
            if (!IsIinitialization) return;
            Sensitivity.Cancel();
            MechanicalDelay.Cancel();
            Duration.Cancel();
            PowerFFTViewModel.Cancel();
            // Clearing the flag makes a second Cancel or Verify do nothing beyond stopping the
            // player.
            IsIinitialization = false;
        }

        /// <summary>
        /// 直接
        /// </summary>
        internal void Verify()
        {
            Player?.Stop();
            if (!IsIinitialization) return;
            // Options are committed before the action is built, so QActionPowerAction is created
            // after the new values are in place.
            Sensitivity.Verify();
            MechanicalDelay.Verify();
            Duration.Verify();
            PowerFFTViewModel.Verify();
            //--------------------------
            QActionPowerAction action = new QActionPowerAction(ViewModel);
            // The action reaches the undo stack only when Execute reports success; otherwise
            // nothing is recorded.
            if (action.Execute())
            {
                ViewModel.UndoManager.Push(action);
            }
            //--------------------------
            IsIinitialization = false;
        }

        /// <summary>
        /// 捕获
        /// </summary>
        internal void Capture()
        {
            // The detection runs on clones of the current nodes rather than on the list held by
            // Sync.
            List<TelrevanNode> telrevanNodes = Sync.Value.Select(node => node.Clone())
                                               .ToList();
            // Sensitivity and Duration are cast to byte, which fits their documented 1-255 range;
            // an unchecked cast wraps larger values, for example 256 becomes 0.
            AlgorithmUtil.CalculatePower(SampleDatas.Value,
                                         telrevanNodes,
                                         ViewModel.TelrevanFile.Format.SamplesPerSecond,
                                         (byte)Sensitivity.Value,
                                         MechanicalDelay.Value,
                                         (byte)Duration.Value,
                                         ViewModel.Selected);
            // A new list instance is assigned instead of changing the existing one in place.
            Sync.Value = telrevanNodes.ToList();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sampleDatas">采样数据</param>
        internal void Iinitialization(short[] sampleDatas)
        {
            // The flag is set before the options are reset, so a later Cancel or Verify knows
            // there is state to roll back or commit.
            IsIinitialization = true;
            Sensitivity.Cancel();
            MechanicalDelay.Cancel();
            Duration.Cancel();
            PowerFFTViewModel.Cancel();
            SampleDatas.Value = sampleDatas;
            // The seed list marks the whole buffer as silent. For 1000 samples the nodes sit at
            // indexes 0 and 999, both with value 0; for an empty array the second index is -1.
            Sync.Value = new List<TelrevanNode>()
            {
                new TelrevanNode(0, 0),
                new TelrevanNode(sampleDatas.Length - 1, 0)
            };
            // Resets the playback position and marks playback inactive, which also re-enables the
            // FFT command.
            PlayTime.Value = 0;
            PlayTime.Enabled = false;
        }

        /// <summary>
        /// 播放
        /// </summary>
        internal void Play()
        {
            try
            {
                // A paused player with a loaded playlist is resumed at its current position
                // instead of writing a new file.
                if (Player?.PlaylistCount > 0)
                {
                    if (Player?.State == PlayState.Paused)
                    {
                        Player?.Play(false);
                        return;
                    }
                }
                //写出MWAV文件
                string path = TempFileManager.RequestTempFilePath(FileType.MWAV.GetFileTypeExtension());
                // Each fresh play writes a new temporary mono file at the source sample rate
                // (NAudio's two-argument WaveFormat is 16-bit PCM). It holds only the selected
                // range: Selected.Length samples starting at Selected.StartAddress.
                using (WaveFileWriter writer = new WaveFileWriter(path, new WaveFormat(ViewModel.TelrevanFile.Format.SamplesPerSecond, 1)))
                {
                    writer.WriteData(SampleDatas.Value, ViewModel.Selected.StartAddress, ViewModel.Selected.Length);
                }
                // The player is switched to the new file only if it was actually written. It is
                // stopped, the path is added and playback starts with PlayTime enabled.
                if (File.Exists(path))
                {
                    PlayTime.Value = 0;
                    Player?.Stop();
                    Player?.AddPlayFilePath(path);
                    Player?.Play(false);
                    PlayTime.Enabled = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        internal void Pause()
        {
            try
            {
                // Pause does not touch PlayTime, so the position display keeps its last value and
                // the FFT command stays disabled.
                Player?.Pause();
            }
            catch { }
        }

        /// <summary>
        /// 停止
        /// </summary>
        internal void Stop()
        {
            try
            {
                // PlayTime is reset and disabled before the player is stopped, so the view returns
                // to zero even if Stop throws.
                PlayTime.Value = 0;
                PlayTime.Enabled = false;
                Player?.Stop();
            }
            catch { }
        }
        #endregion
    }
}
