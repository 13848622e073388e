/*
 * Builds the multi-signal editor from a signal tree and a grid. Double-clicking a tree entry
 * writes it into the grid, and the grid uses the tree's Contains check to mark its cells. Pins and
 * signal rows pass in and out of the grid, whose signal cells form one flat list of rows, each
 * PinCount cells long.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem;
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi
{
    public class MultisignalViewModel : ViewModelBase
    {

        public MultisignalViewModel(IList<PWMPin> pins, int count)
        {
            // The tree must exist before the grid, because its Contains method is handed to the
            // grid's constructor. The double-click handler reads SignalSetting only when it fires,
            // which is after construction.
            SignalTree = new PWMSignalTreeViewModel();
            SignalTree.MouseDoubleClick += (e =>
            {
                SignalSetting.ModifyValue(e);
            });
            // At least two rows are requested: a count of 0 or 1 becomes 2, while 5 stays 5.
            SignalSetting = new GridViewModel(pins, count < 2 ? 2 : count, SignalTree.Contains);
        }

        public IList<PWMPin> GetPins()
        {
            List<PWMPin> result = new List<PWMPin>();
            foreach (PinCell item in SignalSetting.Pins)
            {
                result.Add(item.Pin);
            }
            return result;
        }


        public void SetPins(IList<PWMPin> pins, bool CanUndo = true)
        {
            // Stops at the shorter of the given list and the grid's pin columns, so extra pins are
            // ignored and missing ones leave their cells unchanged.
            for (int groupIndex = 0; groupIndex < pins.Count && groupIndex < SignalSetting.PinCount; groupIndex++)
            {
                // The Pin setter records an undo step. SetPin skips undo and ignores pins outside
                // that cell's choice list.
                if (CanUndo)
                    SignalSetting.Pins[groupIndex].Pin = pins[groupIndex];
                else
                    SignalSetting.Pins[groupIndex].SetPin(pins[groupIndex]);
            }
            SignalSetting.ModifyPinColor();
        }

        public IList<Multisignal> Signals
        {
            get
            {
                IList<Multisignal> signals = new List<Multisignal>();
                for (int groupIndex = 0; groupIndex < this.SignalSetting.Count; groupIndex++)
                {
                    Multisignal signal = new Multisignal
                    {
                        Label = this.SignalSetting.Labels[groupIndex].Text,
                    };
                    for (int fileIndex = 0; fileIndex < this.SignalSetting.PinCount; fileIndex++)
                    {
                        // Row-major index: with PinCount 4, row 2 and column 1 read Items[9]. An
                        // empty cell yields "X".
                        signal.Signals.Add(this.SignalSetting.Items[groupIndex * this.SignalSetting.PinCount + fileIndex].Text);
                    }
                    signals.Add(signal);
                }
                return signals;
            }
        }
        public void AddSignal(string label, IList<PWMSignal> signals)
        {
            SignalSetting.Add(label, signals);
        }
        public void CheckDupicatedLabel()
        {
            SignalSetting.CheckDupicatedLabel();
        }

        public void AddFile(string label,IPIOFile pio)
        {
            SignalTree.AddFile(label, pio);
        }

        public PWMSignalTreeViewModel SignalTree { get; }

        public GridViewModel SignalSetting { get; }
    }

}
