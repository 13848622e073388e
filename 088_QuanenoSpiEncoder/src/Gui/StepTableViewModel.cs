/*
 * Holds the step table's editing state: the sentence and section combo boxes, the parameter text
 * box, and the last selection change of each combo box paired with its control. It also keeps
 * commit counters and the UndoStep entries recorded for the table. The five properties with
 * backing fields raise PropertyChanged through NotifyData on every set, even when the value is
 * unchanged. The row, the counters, the selected value and the record list are plain properties
 * that notify nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Gui
{
    #region 骸擰郪砃ㄛStepTableViewModel
    public class StepTableViewModel : NotifyData
    {
        internal Tuple<ComboBox, SelectionChangedEventArgs> SentenceSelectionChangedEventArgs { get => this._sentenceSelectionChangedEventArgs; set { this._sentenceSelectionChangedEventArgs = value; base.OnPropertyChanged(nameof(SentenceSelectionChangedEventArgs)); } }
        private Tuple<ComboBox, SelectionChangedEventArgs> _sentenceSelectionChangedEventArgs;
        internal ComboBox SentenceComboBox { get => this._sentenceComboBox; set { this._sentenceComboBox = value; base.OnPropertyChanged(nameof(SentenceComboBox)); } }
        private ComboBox _sentenceComboBox;
        internal TextBox ParameterTextBox { get => this._parameterTextBox; set { this._parameterTextBox = value; base.OnPropertyChanged(nameof(ParameterTextBox)); } }
        private TextBox _parameterTextBox;
        internal Tuple<ComboBox, SelectionChangedEventArgs> SectionSelectionChangedEventArgs { get => this._sectionSelectionChangedEventArgs; set { this._sectionSelectionChangedEventArgs = value; base.OnPropertyChanged(nameof(SectionSelectionChangedEventArgs)); } }
        private Tuple<ComboBox, SelectionChangedEventArgs> _sectionSelectionChangedEventArgs;
        internal ComboBox SectionComboBox { get => this._sectionComboBox; set { this._sectionComboBox = value; base.OnPropertyChanged(nameof(SectionComboBox)); } }
        private ComboBox _sectionComboBox;
        internal DataGridRow DataGridRow { get; set; }
        internal int PassCommitEditCount { get; set; } = 0;
        internal int NotPassCommitEditCount { get; set; } = 0;
        internal object SelectedValue { get; set; }
        internal List<UndoStep> StepTableRecord { get; set; } = new List<UndoStep>();
    }
    #endregion
}
