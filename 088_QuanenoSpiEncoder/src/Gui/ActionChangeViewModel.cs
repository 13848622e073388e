/*
 * Builds the channel rows that compare a list of source labels with a list of target channels,
 * marking each label as kept, deleted or added. It also keeps one select-all option in step with
 * the rows. Iinitialization fills Channels, and every row gets the same SelectAll option, Channels
 * collection and target list. SelectAllItemCommand toggles SelectAll, and its ValueChanged handler
 * pushes the choice down to the rows.
 */
using Quaneno.Action.Core;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Quaneno.SpiEncoder.Gui
{
    #region ActionChangeViewModel
    public class ActionChangeViewModel
    {
        protected bool IsIinitialization { get; private set; } = false;
        protected ViewModel ViewModel { get; }
        public IList SelectedItems { internal get; set; }
        public ObservableCollection<ActionChangeChannelViewModel> Channels { get; } = new ObservableCollection<ActionChangeChannelViewModel>();
        public BaseOption<bool> SelectAll { get; } = new BaseOption<bool>(true, true);
        protected List<string> SourceLabel { get; private set; } = new List<string>();
        protected List<IChannel> TargetLabel { get; private set; } = new List<IChannel>();
        public ActionChangeViewModel(ViewModel viewModel)
        {
            this.ViewModel = viewModel;
            // Turning the option on selects every row, but turning it off clears the rows only
            // when all are selected, so a false value set while some rows are already unselected
            // leaves every row as it is.
            SelectAll.ValueChanged += (value, newValue) =>
            {
                if (newValue)
                {
                    foreach (var channel in this.Channels)
                        channel.Select = true;
                }
                else if (this.Channels.All(channel => channel.Select))
                {
                    foreach (var channel in this.Channels)
                        channel.Select = false;
                }
            };
        }
        /// <summary>
        /// A null argument keeps the list from the previous call, so calling with no arguments
        /// rebuilds the rows from the same labels.
        /// </summary>
        internal void Iinitialization(List<string> sourceLabel = null, List<IChannel> targetLabel = null)
        {
            this.SourceLabel = sourceLabel ?? this.SourceLabel;
            this.TargetLabel = targetLabel ?? this.TargetLabel;
            this.Channels.Clear();
            // ToDictionary throws if two target channels share a label.
            var temp = this.TargetLabel.ToDictionary(label => label.Label);
            foreach (var label in this.SourceLabel)
            {
                // For source [A, B] and targets [B, C], A gets an empty NewLabel and IsDelete, B
                // keeps its name with its last node Time rounded half away from zero (2.5 becomes
                // 3), and C is added by the next loop.
                this.Channels.Add(new ActionChangeChannelViewModel(this.SelectAll, this.Channels, this.TargetLabel)
                {
                    Label = label,
                    NewLabel = temp.ContainsKey(label) ? label : string.Empty,
                    IsDelete = !temp.ContainsKey(label),
                    Select = true,
                    Time = { Value = temp.ContainsKey(label) ? (long)System.Math.Round(temp[label].Nodes[temp[label].Nodes.Count - 1].Time, System.MidpointRounding.AwayFromZero) : 0 }
                });
                // Removing the match leaves only unmatched targets for the second loop, and a
                // repeated source label then finds no match and is marked deleted.
                if (temp.ContainsKey(label))
                    temp.Remove(label);
            }
            foreach (var label in temp)
            {
                this.Channels.Add(new ActionChangeChannelViewModel(this.SelectAll, this.Channels, this.TargetLabel)
                {
                    IsAdd = true,
                    NewLabel = label.Key,
                    Select = false,
                    Time = { Value = (long)System.Math.Round(label.Value.Nodes[label.Value.Nodes.Count - 1].Time, System.MidpointRounding.AwayFromZero) }
                });
            }
            // Added rows start unselected, so any target missing from the source leaves SelectAll
            // off.
            this.SelectAll.Value = this.Channels.All(sync => sync.Select);
            this.IsIinitialization = true;
        }

        #region 命令
        public ICommand SelectAllItemCommand => new ActionChangeSelectAllItemCommand(this);
        #endregion

        #region ICommand
        public class ActionChangeSelectAllItemCommand : AbstractCommand
        {
            public ActionChangeSelectAllItemCommand(ActionChangeViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter) => this.ViewModel.SelectAll.Value = !this.ViewModel.SelectAll.Value;
        }
        public abstract class AbstractCommand : ICommands
        {
            protected ActionChangeViewModel ViewModel { get; }
            protected AbstractCommand(ActionChangeViewModel viewModel) => this.ViewModel = viewModel;
        }
        #endregion
    }
    #endregion
}
