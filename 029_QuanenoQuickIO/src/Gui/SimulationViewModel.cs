/*
 * View model for a simulation display of the Telrevan file's syncs at a playback position. It
 * keeps 32 level slots and 32 group color slots. Iinitialization fills them at the selection
 * start, or at position 0 when nothing is selected, and ChangeDemoPosition refills them on the UI
 * dispatcher for a time in milliseconds. A level is the sync's data at a sample position,
 * subtracted from 100 when InvertFlag is set. Group colors combine the levels of the syncs that
 * share a group name into the red, green and blue channels of one color.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Factory;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System;

namespace Quaneno.Quick_IO.Gui
{
    public class SimulationViewModel
    {
        protected ViewModel ViewModel { get; }
        public ObservableCollection<BaseOption<int>> DemoLevel { get; } = new ObservableCollection<BaseOption<int>>();
        public ObservableCollection<BaseOption<SolidColorBrush>> GroupColor { get; } = new ObservableCollection<BaseOption<SolidColorBrush>>();
        public SettingsViewModel SettingsViewModel
        {
            get { return ViewModel.SettingsViewModel; }
        }
        public SimulationViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
            
            // Thirty-two fixed slots, one per sync index; Iinitialization sets slots at or past
            // SyncCount to level 0.
            for(int i = 0; i < 32; ++i)
            {
                DemoLevel.Add(new BaseOption<int>(0, true));
                GroupColor.Add(new BaseOption<SolidColorBrush>(Brushes.Black, true));
            }
        }
        internal void Iinitialization()
        {
            // GetGroupColor below reads group and color from the settings rows, so the settings
            // are initialized first, with argument false.
            SettingsViewModel?.Iinitialization(false);
            for(int i = 0; i < DemoLevel.Count; ++i)
                DemoLevel[i].Value = i < ViewModel.TelrevanFile.FileInfo.SyncCount ? ViewModel.TelrevanFile.Syncs[i].InvertFlag ? 100 - AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[i].DataTurningPoints, ViewModel.Selected.Length == 0 ? 0 : ViewModel.Selected.StartAddress, true) : AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[i].DataTurningPoints, ViewModel.Selected.Length == 0 ? 0 : ViewModel.Selected.StartAddress, true) : 0;
            for(int i = 0; i < GroupColor.Count; ++i)
                GroupColor[i].Value = GetGroupColor(i, ViewModel.Selected.Length == 0 ? 0 : ViewModel.Selected.StartAddress);
        }
        internal void Cancel()
        {
            ViewModel?.Player?.Stop();
        }
        internal void ChangeDemoPosition(double position)
        {
            // Invoke with Send priority runs the update synchronously on the UI thread, and the
            // calling thread waits until the bound values are set; without a current application
            // nothing happens.
            Application.Current?.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(delegate{
                int selectedStart = ViewModel.Selected.Length == 0 ? 0 : ViewModel.Selected.StartAddress;
                // Turns milliseconds into a sample index offset by the selection start, rounding
                // half away from zero: 250 ms at 44100 per second with start 1000 gives 11025 +
                // 1000 = 12025. Indices past the end are clamped to the last sample.
                int samplePosition = Convert.ToInt32(Math.Round(position * ViewModel.TelrevanFile.Format.SamplesPerSecond / 1000.0 + selectedStart, MidpointRounding.AwayFromZero));
                if(samplePosition >= ViewModel.TelrevanFile.SampleDatas.Length)
                    samplePosition = ViewModel.TelrevanFile.SampleDatas.Length - 1;
    
                for(int i = 0; i < ViewModel.TelrevanFile.FileInfo.SyncCount; ++i)
                {
                    DemoLevel[i].Value = ViewModel.TelrevanFile.Syncs[i].InvertFlag ? 100 - AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[i].DataTurningPoints, samplePosition, true) : AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[i].DataTurningPoints, samplePosition, true);
                    GroupColor[i].Value = GetGroupColor(i, samplePosition);
                }
            }));
        }
        private SolidColorBrush GetGroupColor(int index, int position)
        {
            // A group value of "-" means no group, and such a sync is shown black.
            if(ViewModel.SettingsViewModel.Syncs[index].Group.Value != "-")
            {
                string groupName = ViewModel.SettingsViewModel.Syncs[index].Group.Value;
                var color = Colors.Black;

                // Every sync in the same group, including this one, writes its own channel: a Red
                // sync at level 40 sets R to round(0.4*255) = 102. Syncs with the same color
                // overwrite each other, with the last one kept, and colors other than Red, Lime
                // and Blue add nothing.
                for(int i = 0; i < ViewModel.TelrevanFile.FileInfo.SyncCount; ++i)
                    if(ViewModel.SettingsViewModel.Syncs[i].Group.Value == groupName)
                    {
                        int sgroup = ViewModel.TelrevanFile.Syncs[i].InvertFlag ? 100 - AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[i].DataTurningPoints, position, true) : AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[i].DataTurningPoints, position, true);

                        if(GuiFactory.SolidColorBrushCompare(ViewModel.SettingsViewModel.Syncs[i].Color.Value, Brushes.Red))
                            color.R = Convert.ToByte(Math.Round(sgroup / 100.0 * 255, MidpointRounding.AwayFromZero));
                        if(GuiFactory.SolidColorBrushCompare(ViewModel.SettingsViewModel.Syncs[i].Color.Value, Brushes.Lime))
                            color.G = Convert.ToByte(Math.Round(sgroup / 100.0 * 255, MidpointRounding.AwayFromZero));         
                        if(GuiFactory.SolidColorBrushCompare(ViewModel.SettingsViewModel.Syncs[i].Color.Value, Brushes.Blue))
                            color.B = Convert.ToByte(Math.Round(sgroup / 100.0 * 255, MidpointRounding.AwayFromZero));                          
                    }

                return new SolidColorBrush(color);
            }
            return Brushes.Black;
        }

        public ICommand CancelCommand
        {
            get
            {
                return new SimulationCancelCommand(this);
            }
        }

        /// <summary>
        /// Stops the player through SimulationViewModel.Cancel and does nothing when no view model
        /// was given.
        /// </summary>
        public class SimulationCancelCommand : Command.ICommands
        {
            protected SimulationViewModel SimulationViewModel { get; }
            public SimulationCancelCommand(SimulationViewModel simulationViewModel)
            {
                SimulationViewModel = simulationViewModel;
            }
            public override void Execute(object parameter)
            {
                SimulationViewModel?.Cancel();
            }
        }
    }
}
