/*
 * Extends NY2DataGrid into a grid of mute sections that reacts to committed edits and steps a
 * row's play tempo with Shift+Up/Down. OnCanExecuteBeginEdit stores the last row's mute value in
 * MuteLength. After a commit, OnSpecialCellEditEnding compares that stored value with the last
 * row: when they differ, AddMuteCommand runs and MuteLength takes the row's value. Committed edits
 * also clear step references to sections whose mute is zero.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Quaneno.QTone.Factory;
using Quaneno.QTone.Core;
using Quaneno.QTone.Command;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QTone.Gui {
    /// <summary>
    /// MuteDataGridPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class MuteDataGridPanel : NY2DataGrid, IMuteDataGrid {

        /// <summary>
        /// ミュートの長さ
        /// </summary>
        public int MuteLength { get; private set; }

        public MuteDataGridPanel() {
            this.InitializeComponent();
            this.ColumnHeaderHeight = 24;
            this.RowHeight = 24;
            this.DataContextChanged += this.DataContext_Changed;
            this.AllowDrop = true;
        }

        protected override void OnSpecialCellEditEnding(DataGridEditAction editAction, object config) {
            // 参照している Step の MidiFile オプションの値をクリアする
            if (editAction != DataGridEditAction.Commit) {
                return;
            }
            // Sections with Mute.Value of 0 count as removed. The lazy query casts Tag to
            // QToneProject only while the foreach runs, a null Tag yields nothing, and matching
            // steps across all tables in Sentences.Items have Section cleared by Label.
            var sections = this.ItemsSource as ObservableCollection<NY2Section>;
            if (sections != null) {
                var removedSection = sections
                    .OfType<NY2MuteSection>()
                    .Where(section => section.Mute.Value == 0)
                    .Select(section => new { section = section, qToneProject = (QToneProject)this.Tag })
                    .Where(d => d.qToneProject != null)
                    .SelectMany(d => d.qToneProject.Sentences.Items.SelectMany(table => table.Value.Where(step => step.Section.Value != null && step.Section.Value.Label == d.section.Label)), (d, step) => step);
                foreach (var step in removedSection) {
                    step.Section.Value = null;
                }
            }

            // ミュートの長さを設定する
            var config_ = config as CellEditEndingConfig;
            // Only a last row that is an NY2MuteSection is considered; sections is null when
            // ItemsSource is not an ObservableCollection<NY2Section>.
            var lastMuteSection = (sections != null && sections.Count > 0) ? sections[sections.Count - 1] as NY2MuteSection : null;
            if(lastMuteSection != null && sections.Count > 0) {
                // Example: MuteLength 4 was recorded before the edit and the last row reads 6
                // here, so AddMuteCommand runs and MuteLength becomes 6; a last row still reading
                // 4 changes nothing.
                if((config_?.MuteLength ?? this.MuteLength) != lastMuteSection.Mute.Value) {
                    new AddMuteCommand(this.ViewModel).Execute(this);
                    // Read from lastMuteSection captured above, even if the command has changed
                    // the collection.
                    this.MuteLength = lastMuteSection.Mute.Value;
                }
            }
        }
        /// <summary>
        /// Records the last row's mute value when beginning an edit is queried, giving
        /// OnSpecialCellEditEnding its pre-edit value; it is left unchanged when the last row is
        /// not a mute section.
        /// </summary>
        protected override void OnCanExecuteBeginEdit(CanExecuteRoutedEventArgs e) {
            base.OnCanExecuteBeginEdit(e);
            var sections = this.ItemsSource as ObservableCollection<NY2Section>;
            if(sections != null && sections.Count > 0) {
                var lastMuteSection = sections[sections.Count - 1] as NY2MuteSection;
                if(lastMuteSection != null) {
                    this.MuteLength = lastMuteSection.Mute.Value;
                }
            }
        }
        protected override void DataGridGotFocus(object sender, RoutedEventArgs e) {

            // Shift+Down moves PlayTempo to the next entry and Shift+Up to the previous one, and
            // both skip the edit handling below.
            if (this.keys.Contains(Key.LeftShift) || this.keys.Contains(Key.RightShift)) {
                if (this.keys.Contains(Key.Down)) {
                    this.OnPreviewKeyChange(false, sender, e);
                    return;
                }
            }

            if (this.keys.Contains(Key.LeftShift) || this.keys.Contains(Key.RightShift)) {
                if (this.keys.Contains(Key.Up)) {
                    this.OnPreviewKeyChange(true, sender, e);
                    return;
                }
            }


            // Only a focused DataGridCell itself starts or cancels an edit; columns without a
            // header cancel.
            if (e.OriginalSource.GetType() != typeof(DataGridCell)) {
                return;
            }
            var grid = (DataGrid)sender;
            var cell = (e.OriginalSource as DataGridCell);
            if (cell.Column.Header != null) {
                grid.BeginEdit(e);
            } else {
                this.CancelEdit();
            }

        }
        /// <summary>
        /// セルのキー入力の直前に呼ばれる
        /// </summary>
        /// <param name="up_down"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e) {
            // Closes any open editor before the checks, so this happens even when no tempo
            // changes.
            this.CancelEdit();

            // CellContent を取得
            var grid = (DataGrid)sender;
            var viewModel = (ViewModel)grid.DataContext;
            var header = ((DataGridCell)e.OriginalSource).Column.Header;
            if (viewModel == null || header == null) {
                return;
            }

            // プレイテンポのスライド
            if ((ColumnType)header == ColumnType.PlayTempo) {
                if (up_down) {
                    var values = new KeyValuePair<PlayTempo, BaseOption<PlayTempo>>[((NY2MuteSection)grid.SelectedCells[0].Item).PlayTempo.List.Count];
                    ((NY2MuteSection)grid.SelectedCells[0].Item).PlayTempo.List.CopyTo(values, 0);
                    var foundCurrent = false;
                    for (int i = values.Length - 1; i >= 0; i--) {
                        if (foundCurrent) {
                            ((NY2MuteSection)grid.SelectedCells[0].Item).PlayTempo.Value = values[i].Key;
                            return;
                        }

                        if (values[i].Key == ((NY2MuteSection)grid.SelectedCells[0].Item).PlayTempo.Value) {
                            foundCurrent = true;
                        }
                    }
                } else {
                    var foundCurrent = false;
                    var cell = grid.SelectedCells[0];
                    foreach (var item in ((NY2MuteSection)cell.Item).PlayTempo.List) {
                        if (foundCurrent) {
                            ((NY2MuteSection)grid.SelectedCells[0].Item).PlayTempo.Value = item.Key;
                            return;
                        }

                        if (item.Key == ((NY2MuteSection)grid.SelectedCells[0].Item).PlayTempo.Value) {
                            foundCurrent = true;
                        }
                    }
                }
                return;
            }
        }
    }
}
