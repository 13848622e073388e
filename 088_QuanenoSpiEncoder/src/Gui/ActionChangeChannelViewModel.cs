/*
 * Models one row in a list of channel relabellings: a source label, a target label, add and delete
 * flags, and a selection flag, which together produce the display text in Result. All rows share
 * the Channels collection and the SelectAll option, so selecting or clearing one row updates the
 * shared select-all state. Each setter raises change notifications for the properties that read
 * its field (Result, Label, NewLabel, Preview), which keeps bindings current. The nested command
 * flips Select through the private SelectChange method.
 */
using Quaneno.Action.Core;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Quaneno.SpiEncoder.Gui
{
    public class ActionChangeChannelViewModel : NotifyData
    {
        /// <summary>
        /// ソースチャンネルリスト
        /// </summary>
        protected ObservableCollection<ActionChangeChannelViewModel> Channels { get; }
        /// <summary>
        /// 変換元チャンネルリスト
        /// </summary>
        protected List<IChannel> SourceChannels { get; }
        /// <summary>
        /// チャンネル選択状態
        /// </summary>
        public bool Select
        {
            get => _select;
            set
            {
                // Unchanged values return early, so re-setting the same value raises no
                // notifications and does not touch SelectAll.
                if (_select != value)
                {
                    _select = value;
                    if (value)
                    {
                        // Example: there are three rows and two are selected. Selecting the third
                        // makes every row pass the test, so SelectAll becomes true. If any other
                        // row is still cleared, SelectAll is left as it is.
                        if (Channels.All(localChannel => localChannel.Equals(this) || localChannel.Select))
                            SelectAll.Value = true;
                    }
                    else
                    {
                        // Clearing any single row means the rows are no longer all selected, so
                        // SelectAll is cleared without checking the other rows.
                        SelectAll.Value = false;
                    }
                    OnPropertyChanged(nameof(Select));
                    OnPropertyChanged(nameof(Result));
                }
            }
        }
        /// <summary>
        /// 変更元ラベル
        /// </summary>
        public string Label
        {
            // While IsAdd is set, the localized AddTitle text replaces the stored label. _label is
            // kept, so clearing IsAdd shows the stored label again.
            get => _isAdd ? GuiFactory.GetXmlDataProviderString("AddTitle") : _label;
            set
            {
                if (_label != value)
                {
                    _label = value;
                    OnPropertyChanged(nameof(Label));
                    OnPropertyChanged(nameof(Result));
                }
            }
        }
        /// <summary>
        /// 変更先ラベル
        /// </summary>
        public string NewLabel
        {
            get => _isDelete ? GuiFactory.GetXmlDataProviderString("DeleteTitle") : _newLabel;
            set
            {
                if (_newLabel != value)
                {
                    _newLabel = value;
                    OnPropertyChanged(nameof(NewLabel));
                    OnPropertyChanged(nameof(Result));
                    // Preview looks up a channel by NewLabel, so it must be re-evaluated whenever
                    // NewLabel changes.
                    OnPropertyChanged(nameof(Preview));
                }
            }
        }
        /// <summary>
        /// 変更結果
        /// </summary>
        public string Result
        {
            get
            {
                // The checks run in priority order: add and delete together, then delete, then
                // unselected, then add, then a plain rename. Example: Label "A", NewLabel "B",
                // selected, neither flag set gives "A => B".
                if(IsDelete&& IsAdd)
                    return GuiFactory.GetXmlDataProviderString("FailureTitle");
                // NewLabel already returns the localized DeleteTitle text here, so the result
                // reads as that text followed by the source label.
                if(IsDelete)
                    return NewLabel + " " + Label;
                if(!Select)
                {
                    if(IsAdd)
                        return GuiFactory.GetXmlDataProviderString("DontTitle") +Label + " " + NewLabel;
                    return GuiFactory.GetXmlDataProviderString("DeleteTitle") + " " + Label;
                }
                if(IsAdd)
                    return Label + " " + NewLabel;
                return Label+" => "+NewLabel;
            }
        }

        /// <summary>
        /// 削除フラグ
        /// </summary>
        public bool IsDelete
        {
            get => _isDelete;
            set
            {
                if (_isDelete != value)
                {
                    _isDelete = value;
                    OnPropertyChanged(nameof(NewLabel));
                    OnPropertyChanged(nameof(Result));
                }
            }
        }

        /// <summary>
        /// 追加フラグ
        /// </summary>
        public bool IsAdd
        {
            get => _isAdd;
            set
            {
                if (_isAdd != value)
                {
                    _isAdd = value;
                    OnPropertyChanged(nameof(Label));
                    OnPropertyChanged(nameof(Result));
                }
            }
        }
        /// <summary>
        /// 変更先チャンネル
        /// </summary>
        public IChannel Preview => SourceChannels?.FirstOrDefault(channel => channel.Label == NewLabel);
        /// <summary>
        /// チャンネル選択切り替え
        /// </summary>
        public ICommand SelectChangeCommand => new ActionChangeChannelSelectChangeCommand(this);

        /// <summary>
        /// 全選択オプション
        /// </summary>
        protected BaseOption<bool> SelectAll { get; }

        /// <summary>
        /// 変更時間オプション
        /// </summary>
        public BaseOption<long> Time { get; set; } = new BaseOption<long>(0, true);
        /// <summary>
        /// Both labels start empty so the concatenations in Result produce text before any label
        /// has been assigned.
        /// </summary>
        private string _label = string.Empty;
        private string _newLabel = string.Empty;
        /// <summary>
        /// 選択切り替え
        /// </summary>
        private void SelectChange()
        {
            Select = !Select;
        }
        /// <summary>
        /// インスタンスの作成
        /// </summary>
        /// <param name="selectAll">選択フラグ</param>
        /// <param name="sourceChannels">変更先チャンネルリスト</param>
        internal ActionChangeChannelViewModel(BaseOption<bool> selectAll, ObservableCollection<ActionChangeChannelViewModel> channels,List<IChannel> sourceChannels)
        {
            // The row must also be added to this shared collection, because Index and the
            // select-all check in Select both search it.
            Channels = channels;
            SourceChannels = sourceChannels;
            SelectAll = selectAll;
        }
        /// <summary>
        /// IndexOf returns -1 while the row is not yet, or no longer, in Channels.
        /// </summary>
        internal int Index => Channels.IndexOf(this);

        private bool _isDelete;
        private bool _isAdd;
        private bool _select;

        /// <summary>
        /// チャンネル選択切り替え命令
        /// </summary>
        public class ActionChangeChannelSelectChangeCommand : ICommands
        {
            /// <summary>
            /// 処理中のインスタンス
            /// </summary>
            protected ActionChangeChannelViewModel ViewModel { get; }
            public ActionChangeChannelSelectChangeCommand(ActionChangeChannelViewModel viewModel)
            {
                ViewModel = viewModel;
            }
            public override void Execute(object parameter)
            {
                // The null-conditional call makes a command built with a null view model do
                // nothing.
                ViewModel?.SelectChange();
            }
        }

    }
}
