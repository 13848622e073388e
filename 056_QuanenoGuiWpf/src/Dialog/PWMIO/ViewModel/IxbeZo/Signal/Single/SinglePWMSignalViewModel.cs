/*
 * Connects a signal tree to a GridViewModel_Single: double-clicking a tree node passes the node to
 * the grid's ModifyValue, and the grid uses the tree's Contains check for its cells. Signals reads
 * the rows back as label and signal pairs.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem;
using System;
using System.Collections.Generic;
namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single
{
    public class SinglePWMSignal
    {
        public string Label { get; set; }
        public string Signal { get; set; }
    }
    public class SinglePWMSignalViewModel
    {
        public SinglePWMSignalViewModel()
        {
            this.SignalTree = new PWMSignalTreeViewModel();
            // The handler looks up SignalSetting only when the event fires, so it can be attached
            // before SignalSetting is assigned.
            this.SignalTree.MouseDoubleClick += (e) =>
            {
                this.SignalSetting.ModifyValue(e);
            };
            // The tree has to exist before the grid is built, because the grid receives the tree's
            // Contains method.
            this.SignalSetting = new GridViewModel_Single(this.SignalTree.Contains);
        }
        public PWMSignalTreeViewModel SignalTree { get; }
        public GridViewModel_Single SignalSetting { get; }
        public IList<SinglePWMSignal> Signals
        {
            get
            {
                IList<SinglePWMSignal> list = new List<SinglePWMSignal>();
                // Reads the first Count rows, pairing each label's Text with the same-index cell's
                // Text. Labels and Items are index-aligned.
                for (int index = 0; index < this.SignalSetting.Count; index++)
                {
                    list.Add(new SinglePWMSignal
                    {
                        Label = this.SignalSetting.Labels[index].Text,
                        Signal = this.SignalSetting.Items[index].Text
                    });
                }                
                return list;
            }
        }
        public void AddFile(string label, File.IPIOFile pio)
        {
            this.SignalTree.AddFile(label, pio);
        }
        public void AddSignal(string label, PWMSignal signal)
        {
            this.SignalSetting.Add(label, signal);
        }
        public void CheckDupicatedLabel()
        {
            this.SignalSetting.CheckDupicatedLabel();
        }
    }
}
