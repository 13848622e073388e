/*
 * Edits an ordered list of sentences in a grid, where each sentence is an ordered list of steps.
 * Two views are kept in step with each other: a DataTable with one row per step, and the
 * List<ISentence> model held in sentences. The table columns are Number, Sentence, Order, Section,
 * Extension and Length, followed by one column per output pin. LoadSentences must run before
 * anything else, because it builds the table, its columns and the binding source that the handlers
 * read. Cell edits, Ctrl+X and Ctrl+V, and the context-menu add, insert, remove and clear handlers
 * update both views; AdjustStepSentenceOrder, ShiftSentenceNumber, AdjustSentenceName and
 * AdjustIsEndStep then restore consecutive numbering. Most edits end by raising ContentChanged,
 * and the Sentences property rebuilds a separate model from the table rows on each read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaneno.NorriTec.Core;
using System.Data;
using Quaneno.Action.Core;
using Quaneno.Bin;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Utility;
using Quaneno.NorriTec.Services.Project;
using System.IO;

namespace Quaneno.NorriTec.Gui
{
    /// <summary>
    /// The handlers rely on grid column indexes equalling table column indexes: 0 Number, 1
    /// Sentence, 2 Order, 3 Section, 4 Extension, 5 Length, and 6 onward the output pins. They also
    /// treat a grid row index as the same index in sentencesDataTable.Rows, which is why every
    /// column is made unsortable in the ColumnAdded handler.
    /// </summary>
    public class EditSentenceDataGridView : DataGridView
    {
        /// <summary>
        /// 取得序列編輯結果。
        /// </summary>
        public List<ISentence> Sentences
        {
            get
            {
                // Each read builds a new list from the table rows through GenerateSentences. Two
                // reads therefore return different objects, and changing the returned list or its
                // steps does not reach the grid or the model held in sentences.
                return GenerateSentences();
            }
        }
        /// <summary>
        /// 序列的數量限制。
        /// </summary>
        public int SentencesLimit { get; set; }
        /// <summary>
        /// 步驟的數量限制。
        /// </summary>
        public int StepsLimit { get; set; }
        /// <summary>
        /// The model edited alongside the table. LoadSentences stores the caller's list here
        /// without copying, so every edit made through the grid also changes that caller's list;
        /// sentence names are expected to be "1", "2", ... in list order.
        /// </summary>
        private List<ISentence> sentences;
        /// <summary>
        /// Sections that the Section column offers. A step's section is looked up here by exact
        /// name to find its length and whether it is mute.
        /// </summary>
        private List<ISection> sections;
        /// <summary>
        /// One table column and one grid combo column is created per pin, both named by pin.Name,
        /// in this list's order from column index 6 onward.
        /// </summary>
        private List<Pin> outputPins;
        /// <summary>
        /// One row per step in display order; after the numbering helpers run, Number counts rows,
        /// Sentence counts sentences and Order restarts at 1 in each sentence.
        /// </summary>
        private DataTable sentencesDataTable;
        /// <summary>
        /// Holds the row position as a three-digit string; AdjustStepSentenceOrder rewrites it so
        /// that it runs "000", "001", ... from the first row.
        /// </summary>
        private DataColumn numberColumn;
        /// <summary>
        /// Holds the sentence number as a string. The handlers find the model sentence by comparing
        /// this value with ISentence.Name, so the two must stay equal for every row.
        /// </summary>
        private DataColumn sentenceNameColumn;
        /// <summary>
        /// Int32 column with the 1-based position of the step inside its sentence; the handlers use
        /// Order - 1 as the index into that model sentence's Steps.
        /// </summary>
        private DataColumn stepNumberColumn;
        private DataColumn sectionColumn;
        private DataColumn extensionColumn;
        /// <summary>
        /// String column with the section length; the grid column bound to it is read-only and only
        /// the handlers fill it.
        /// </summary>
        private DataColumn lengthColumn;
        /// <summary>
        /// Created only in LoadSentences; the handlers call ResetBindings on it after they change
        /// sentence numbering, so LoadSentences must have run before those edits.
        /// </summary>
        private BindingSource bindingSrc;
        private DataGridViewComboBoxColumn sentenceComboBoxColumn;
        private DataGridViewComboBoxColumn sectionComboBoxColumn;
        /// <summary>
        /// Choices for the Sentence combo column, "1" up to the number of sentences or one past the
        /// last. The add, insert and remove handlers add or drop entries at its end as sentences
        /// appear or vanish.
        /// </summary>
        private List<string> sentenceNumberList;
        /// <summary>
        /// Filled from sections in the same order, so sectionNameList[0] names sections[0]; the
        /// insert and add handlers depend on that when they pick the first section as a default.
        /// </summary>
        private readonly List<string> sectionNameList;
        /// <summary>
        /// Filled in the constructor with "x1", "x2", "x4", "x8" in that order; it is the Extension
        /// column's choice list and the paste filter's set of valid extension texts.
        /// </summary>
        private readonly List<string> extensionStringList;
        /// <summary>
        /// Filled in the constructor with "On" followed by "-"; it is the full choice list of every
        /// pin column.
        /// </summary>
        private readonly List<string> outputPinStatusList;
        /// <summary>
        /// The context menu and its items are kept as fields so that popMenu_Opening can enable or
        /// disable them against SentencesLimit and StepsLimit each time the menu opens.
        /// </summary>
        private ContextMenuStrip popMenu;
        private ToolStripMenuItem addSentenceToolStripMenuItem;
        private ToolStripMenuItem addStepToolStripMenuItem;
        private ToolStripMenuItem insertSentenceToolStripMenuItem;
        private ToolStripMenuItem insertStepToolStripMenuItem;
        private ToolStripMenuItem removeSentenceToolStripMenuItem;
        private ToolStripMenuItem removeStepToolStripMenuItem;
        private ToolStripMenuItem clearToolStripMenuItem;
        /// <summary>
        /// 使用端輸出埠啟用。
        /// </summary>
        private const string outputPinEnableString = "On";
        /// <summary>
        /// 使用端輸出埠關閉。
        /// </summary>
        private const string outputPinDisableString = "-";
        /// <summary>
        /// 調整序列命名的數值。
        /// </summary>
        private void AdjustSentenceName()
        {
            // Each sentence's name becomes its 1-based position in the list; for example,
            // sentences named "1", "3", "4" become "1", "2", "3". Callers run this after inserting
            // or removing model sentences so that names match the table's Sentence values again.
            for (int i = 0; i < this.sentences.Count; i++)
            {
                ISentence sentenceTable = this.sentences[i];
                string expectedName = (i + 1).ToString();
                if (sentenceTable.Name != expectedName)
                {
                    sentenceTable.Name = expectedName;
                }
            }
        }
        /// <summary>
        /// 調整最後步驟标记。
        /// </summary>
        private void AdjustIsEndStep()
        {
            // Only the last step of every sentence is marked as the end; for a three-step sentence
            // the flags become false, false, true. A sentence with no steps is left as it is.
            foreach (ISentence sentenceTable in this.sentences)
            {
                for (int i = 0; i < sentenceTable.Steps.Count; i++)
                {
                    IStep stepTable = sentenceTable.Steps[i];
                    if (i != (sentenceTable.Steps.Count - 1))
                    {
                        stepTable.IsEnd = false;
                    }
                    else
                    {
                        stepTable.IsEnd = true;
                    }
                }
            }
        }
        /// <summary>
        /// 偏移序列標記。
        /// </summary>
        /// <param name="startIndex">開始偏移的列索引。</param>
        /// <param name="offset">偏移量。</param>
        private void ShiftSentenceNumber(int startIndex, int offset)
        {
            // A start index outside the rows does nothing. Example: Sentence values 2, 2, 3 from
            // startIndex with an offset of +1 become 3, 3, 4, while Number and Order are left as
            // they are.
            if (startIndex >= 0 && startIndex < this.sentencesDataTable.Rows.Count)
            {
                int sentenceIndex = this.sentencesDataTable.Columns.IndexOf(this.sentenceNameColumn);
                for (int i = startIndex; i < this.sentencesDataTable.Rows.Count; i++)
                {
                    DataRow row = this.sentencesDataTable.Rows[i];
                    // The Sentence text is parsed as an integer, so every row from startIndex
                    // onward must hold a number there.
                    string shiftedName = (Convert.ToInt32(row[this.sentenceNameColumn]) + offset).ToString();
                    // Each row from startIndex onward is replaced by a new DataRow that carries
                    // the shifted value, so a DataRow reference taken earlier for one of these
                    // positions no longer points into the table.
                    DataRow newRow = this.sentencesDataTable.NewRow();
                    object[] values = (object[])row.ItemArray.Clone();
                    values[sentenceIndex] = shiftedName;
                    newRow.ItemArray = values;
                    // RemoveAt followed by InsertAt at the same index keeps both the row order and
                    // the row count unchanged while the loop walks forward.
                    this.sentencesDataTable.Rows.RemoveAt(i);
                    this.sentencesDataTable.Rows.InsertAt(newRow, i);
                }
            }
        }
        /// <summary>
        /// 調整步驟和序列的順序。
        /// 檢查目前的階層關係是否正確；如果有問題則調整至正確。
        /// </summary>
        /// <param name="startAdjustRowIndex">開始調整的列索引。</param>
        private void AdjustStepSentenceOrder(int startAdjustRowIndex)
        {
            // An out-of-range start does nothing. The start row is the anchor: its Number,
            // Sentence and Order seed the running counters, and for row 0 they are first forced to
            // "000", "1" and 1.
            if (startAdjustRowIndex < 0 || startAdjustRowIndex >= this.sentencesDataTable.Rows.Count)
            {
                return;
            }
            DataRow row = this.sentencesDataTable.Rows[startAdjustRowIndex];
            int number = Convert.ToInt32(row[this.numberColumn]);
            int sentenceNumber = Convert.ToInt32(row[this.sentenceNameColumn]);
            int stepNumber = Convert.ToInt32(row[this.stepNumberColumn]);
            if (startAdjustRowIndex == 0)
            {
                if (number != 0)
                {
                    number = 0;
                    row[this.numberColumn] = number.ToString("D3");
                }
                if (sentenceNumber != 1)
                {
                    sentenceNumber = 1;
                    row[this.sentenceNameColumn] = sentenceNumber.ToString();
                }
                if (stepNumber != 1)
                {
                    stepNumber = 1;
                    row[this.stepNumberColumn] = stepNumber.ToString();
                }
            }
            // Each later row gets Number equal to the previous row's Number plus 1, in D3 form.
            // Example: rows (000,1,1), (004,1,3), (002,2,2) from start 0 become (000,1,1),
            // (001,1,2), (002,2,1). Row 1 stays in sentence 1, so its Order becomes 2; row 2
            // starts the next sentence, so its Order becomes 1.
            for (int i = startAdjustRowIndex + 1; i < this.sentencesDataTable.Rows.Count; i++)
            {
                DataRow nextRow = this.sentencesDataTable.Rows[i];
                int nextNumber = Convert.ToInt32(nextRow[this.numberColumn]);
                int nextSentenceNumber = Convert.ToInt32(nextRow[this.sentenceNameColumn]);
                int nextStepNumber = Convert.ToInt32(nextRow[this.stepNumberColumn]);
                if (nextNumber != (number + 1))
                {
                    nextRow[this.numberColumn] = (number + 1).ToString("D3");
                }
                number++;
                // A jump of more than one sentence is closed by renaming this row to the next
                // sentence number, and the step counter restarts at 1 for the rows that follow.
                if ((nextSentenceNumber - sentenceNumber) > 1)
                {
                    nextRow[this.sentenceNameColumn] = (sentenceNumber + 1).ToString();
                    sentenceNumber++;
                    stepNumber = 1;
                    continue;
                }
                // The row begins the next sentence, so its Order is set to 1 and the counters move
                // to that sentence.
                if ((nextSentenceNumber - sentenceNumber) == 1)
                {
                    nextRow[this.stepNumberColumn] = 1.ToString();
                    sentenceNumber++;
                    stepNumber = 1;
                    continue;
                }
                // A row whose Sentence is lower than the running number only gets its Number
                // renewed; it does not move the sentence or step counters.
                if ((nextSentenceNumber - sentenceNumber) != 0)
                {
                    continue;
                }
                // Within the same sentence, Order must be the previous step's Order plus 1; for
                // example, after Order 2 a row holding 5 is set to 3.
                if ((nextStepNumber - stepNumber) != 1)
                {
                    nextRow[this.stepNumberColumn] = (stepNumber + 1).ToString();
                }
                stepNumber++;
            }
        }
        /// <summary>
        /// 將字串轉換為Extensions。
        /// </summary>
        /// <param name="str">Extension字串。</param>
        /// <returns>對應的Extensions。</returns>
        private Extensions ConvertStringToExtension(string str)
        {
            // Any text other than "x2", "x4" or "x8" maps to Extension1; that includes "x1", an
            // empty cell and unknown text.
            if (str == "x2")
            {
                return Extensions.Extension2;
            }
            if (str == "x4")
            {
                return Extensions.Extension4;
            }
            if (str == "x8")
            {
                return Extensions.Extension8;
            }
            return Extensions.Extension1;
        }
        /// <summary>
        /// 將輸出啟用字串轉換為布林值。
        /// </summary>
        /// <param name="str">輸出啟用字串。</param>
        /// <returns>轉換的布林值。</returns>
        private bool ConvertOutputPinEnable(string str)
        {
            // Only "-" means disabled; "On", an empty cell and any other text all count as
            // enabled.
            if (str == "-")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 將輸出啟用布林值轉換為字串。
        /// </summary>
        /// <param name="enable">輸出啟用。</param>
        /// <returns>轉換到的字串。</returns>
        private string ConvertOutputPinEnableToString(bool enable)
        {
            // Gives one of the two values in outputPinStatusList, "On" for true and "-" for false.
            if (enable)
            {
                return "On";
            }
            return "-";
        }
        /// <summary>
        /// 判斷區段名稱是否為靜音型。
        /// </summary>
        /// <param name="sectionName">區段名稱。</param>
        /// <param name="length">靜音區間長度。</param>
        /// <returns>是否為靜音型區段。</returns>
        private bool IsMuteSection(string sectionName, out double length)
        {
            // The first section with a matching name decides the result. With no match the result
            // is false with a length of 0; a non-mute match also leaves the length at 0, because
            // the length is copied only for a mute section.
            bool isMute = false;
            length = 0.0;
            foreach (ISection section in this.sections)
            {
                if (section.Name == sectionName)
                {
                    isMute = section.IsMute;
                    if (section.IsMute)
                    {
                        length = section.Length;
                        break;
                    }
                    break;
                }
            }
            return isMute;
        }
        /// <summary>
        /// 判斷是否為輸出啟用字串。
        /// </summary>
        /// <param name="str">輸出啟用字串。</param>
        /// <returns>輸出啟用字串判斷結果。</returns>
        private bool IsOutputEnableString(string str)
        {
            // Accepts exactly "-" or "On", compared case-sensitively; the Ctrl+V filter uses this
            // to reject other clipboard text.
            bool isOutputString = false;
            if ((str == outputPinDisableString) || (str == outputPinEnableString))
            {
                isOutputString = true;
            }
            return isOutputString;
        }
        /// <summary>
        /// 判斷信號延展字串長度是否符合規定。
        /// </summary>
        /// <param name="str">信號延展字串。</param>
        /// <returns>信號延展判斷結果。</returns>
        private bool IsExtensionString(string str)
        {
            // Exact, case-sensitive match against extensionStringList, so "x4" is accepted and
            // "X4" is not.
            bool found = false;
            foreach (string extensionString in this.extensionStringList)
            {
                if (extensionString == str)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// 判斷是否為區段名稱。
        /// </summary>
        /// <param name="name">區段名稱。</param>
        /// <returns>區段名稱判斷結果。</returns>
        private bool IsSectionName(string name)
        {
            // Exact name match against the current sections list; the Ctrl+V filter uses it to
            // accept a section name from the clipboard.
            bool found = false;
            foreach (ISection section in this.sections)
            {
                if (section.Name == name)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// 使用資料集來初始化編輯項目的DataGridView。
        /// </summary>
        /// <param name="Sentences">序列集合。</param>
        /// <param name="OutputPins">輸出接腳集合。</param>
        /// <param name="Sections">區段集合。</param>
        private void InitializeDataGridViewContent(List<ISentence> Sentences, List<Pin> OutputPins, List<ISection> Sections)
        {
            // All grid columns are removed and rebuilt in the same order as the table columns, so
            // each grid column index equals the table column index that the handlers compare
            // against.
            this.Columns.Clear();
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = "Step";
            column.HeaderText = "Step";
            column.ReadOnly = true;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.Width = 40;
            // DataPropertyName binds this column to the DataTable column of that name. It is set
            // before the column is added, so that the rows already bound take their values (Mono
            // fills bound cells only for columns that have it when added).
            column.DataPropertyName = this.numberColumn.ColumnName;
            base.Columns.Add(column);
            // DisplayStyle Nothing draws the combo cells without a drop-down button until they are
            // edited.
            this.sentenceComboBoxColumn = new DataGridViewComboBoxColumn();
            this.sentenceComboBoxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            this.sentenceComboBoxColumn.Name = "Sentence";
            this.sentenceComboBoxColumn.HeaderText = "Sentence";
            this.sentenceComboBoxColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.sentenceComboBoxColumn.Width = 67;
            this.sentenceComboBoxColumn.DataPropertyName = this.sentenceNameColumn.ColumnName;
            base.Columns.Add(this.sentenceComboBoxColumn);
            // The initial sentence choices run from "1" to the number of sentences passed in;
            // three sentences give "1", "2", "3".
            this.sentenceNumberList.Clear();
            for (int i = 1; i <= Sentences.Count; i++)
            {
                this.sentenceNumberList.Add(i.ToString());
            }
            this.sentenceComboBoxColumn.DataSource = this.sentenceNumberList;

            // Order is read-only in the grid: it is changed only by the handlers when steps move,
            // and is never typed in.
            DataGridViewTextBoxColumn column2 = new DataGridViewTextBoxColumn();
            column2.Name = "Order";
            column2.HeaderText = "Order";
            column2.ReadOnly = true;
            column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            column2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column2.Width = 44;
            column2.DataPropertyName = this.stepNumberColumn.ColumnName;
            base.Columns.Add(column2);
            this.sectionComboBoxColumn = new DataGridViewComboBoxColumn();
            this.sectionComboBoxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            this.sectionComboBoxColumn.Name = "Section";
            this.sectionComboBoxColumn.HeaderText = "Section";
            this.sectionComboBoxColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.sectionComboBoxColumn.DataPropertyName = this.sectionColumn.ColumnName;
            base.Columns.Add(this.sectionComboBoxColumn);
            // Section choices are the section names in list order, the same order that sections
            // holds.
            this.sectionNameList.Clear();
            foreach (ISection section in Sections)
            {
                this.sectionNameList.Add(section.Name);
            }
            this.sectionComboBoxColumn.DataSource = this.sectionNameList;

            DataGridViewComboBoxColumn column4 = new DataGridViewComboBoxColumn();
            column4.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            column4.Name = "Extension";
            column4.HeaderText = "Extension";
            column4.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column4.Width = 68;
            column4.DataPropertyName = this.extensionColumn.ColumnName;
            base.Columns.Add(column4);
            column4.DataSource = this.extensionStringList;

            // Length is read-only in the grid; the handlers fill it from the chosen section's
            // length.
            DataGridViewTextBoxColumn column5 = new DataGridViewTextBoxColumn();
            column5.Name = "Length";
            column5.HeaderText = "Length (ms)";
            column5.ReadOnly = true;
            column5.SortMode = DataGridViewColumnSortMode.NotSortable;
            column5.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column5.MaxInputLength = 11;
            column5.Width = 81;
            column5.DataPropertyName = this.lengthColumn.ColumnName;
            base.Columns.Add(column5);
            // One combo column per pin, named pin.Name so that it binds to the table column of the
            // same name. The paste and edit code also reads the pin name from the column's Name;
            // the header shows pin.Text.
            foreach (Pin pin in OutputPins)
            {
                DataGridViewComboBoxColumn column6 = new DataGridViewComboBoxColumn();
                column6.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                column6.Name = pin.Name;
                column6.HeaderText = pin.Text;
                column6.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                column6.Width = 49;
                column6.DataPropertyName = pin.Name;
                base.Columns.Add(column6);
                column6.DataSource = this.outputPinStatusList;
            }
        }
        /// <summary>
        /// 產生編輯結果的序列集合。
        /// </summary>
        /// <returns>編輯結果的序列集合。</returns>
        private List<ISentence> GenerateSentences()
        {
            // Builds a new model from the table rows alone, without reading this.sentences. Each
            // row becomes a DefaultStep: its mute flag and mute length come from IsMuteSection,
            // and its outputs come from the pin cells through ConvertOutputPinEnable.
            List<ISentence> list = new List<ISentence>();
            foreach (DataRow row in this.sentencesDataTable.Rows)
            {
                string sentenceName = row[this.sentenceNameColumn].ToString();
                int sentenceNum = Convert.ToInt32(sentenceName);
                string sectionName = row[this.sectionColumn].ToString();
                Extensions extension = this.ConvertStringToExtension(row[this.extensionColumn].ToString());
                DefaultStep item = new DefaultStep();
                item.SectionName = sectionName;
                item.Extension = extension;

                double length;
                item.IsMute = this.IsMuteSection(sectionName, out length);
                item.MuteLength = length;
                foreach (Pin pin in this.outputPins)
                {
                    bool enable = this.ConvertOutputPinEnable(row[pin.Name].ToString());
                    if (item.EnableOutputs.ContainsKey(pin.Name))
                    {
                        item.EnableOutputs[pin.Name] = enable;
                    }
                    else
                    {
                        item.EnableOutputs.Add(pin.Name, enable);
                    }
                }
                // The sentence is looked up from the end of the list being built, so rows with the
                // same Sentence value join one sentence even when they are not adjacent. Example:
                // Sentence values 1, 1, 2 give sentence "1" with two steps and sentence "2" with
                // one.
                bool found = false;
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    ISentence existingSentence = list[i];
                    if (existingSentence.Name == sentenceName)
                    {
                        found = true;
                        existingSentence.Steps.Add(item);
                        break;
                    }
                }
                if (!found)
                {
                    DefaultSentence sentence = new DefaultSentence(sentenceName);
                    sentence.Steps.Add(item);
                    list.Add(sentence);
                }
            }
            // Only the last step of each built sentence gets IsEnd set here.
            foreach (ISentence builtSentence in list)
            {
                if (builtSentence.Steps.Count > 0)
                {
                    builtSentence.Steps[builtSentence.Steps.Count - 1].IsEnd = true;
                }
            }
            // A full garbage collection is forced on every call, which means on every read of the
            // Sentences property.
            GC.Collect();
            return list;
        }
        /// <summary>
        /// KeyDown事件 - 快捷鍵。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">鍵盤事件參數。</param>
        private void EditSentenceDataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl combinations are handled. sectionIndex and extensionIndex are table column
            // indexes, compared directly with grid column indexes because both follow the same
            // order.
            if (e.Control)
            {
                int sectionIndex = this.sentencesDataTable.Columns.IndexOf(this.sectionColumn);
                int extensionIndex = this.sentencesDataTable.Columns.IndexOf(this.extensionColumn);
                // Ctrl+C is not handled in this method.
                if (e.KeyCode == Keys.C)
                {
                    return;
                }
                else if (e.KeyCode == Keys.X)
                {
                    // Cut works only in the Section column. The row's section and length are
                    // emptied in the table, the old section name goes to the clipboard, and
                    // ContentChanged is raised.
                    if (this.CurrentCellAddress.X == sectionIndex)
                    {
                        int rowIndex = this.CurrentCellAddress.Y;
                        DataRow row = this.sentencesDataTable.Rows[rowIndex];
                        string txt = row[this.sectionColumn].ToString();
                        row[this.sectionColumn] = string.Empty;
                        row[this.lengthColumn] = string.Empty;
                        Clipboard.SetText(txt);
                        if (ContentChanged != null)
                        {
                            ContentChanged(this, null);
                        }
                    }
                    else
                    {
                        // In any other column, Ctrl+X empties the clipboard.
                        Clipboard.Clear();
                    }
                    return;
                }
                else if (e.KeyCode == Keys.V)
                {
                    // The text is rejected when it is empty, when it holds a line break or a tab
                    // (as copying several cells produces), or when it is none of a section name,
                    // an extension text, "On" or "-".
                    string txt = Clipboard.GetText();
                    if ((txt == string.Empty) || (txt == ""))
                    {
                        return;
                    }
                    else if ((txt.Contains("\r\n")) || (txt.Contains("\t")))
                    {
                        return;
                    }
                    else if ((!this.IsSectionName(txt)) && (!this.IsExtensionString(txt)) && (!this.IsOutputEnableString(txt)))
                    {
                        return;
                    }
                    // Section names are tested first, then extension texts, then pin states; a
                    // section named "x2", for instance, is pasted only into Section cells. Each
                    // kind is written only into selected cells of its own column, and other
                    // selected cells are skipped.
                    if (this.sectionNameList.Contains(txt))
                    {
                        foreach (DataGridViewCell cell in this.SelectedCells)
                        {
                            if (cell.ColumnIndex == sectionIndex)
                            {
                                DataRow row = this.sentencesDataTable.Rows[cell.RowIndex];
                                row[this.sectionColumn] = txt;
                                // The row's Length gets the section's unrounded length text.
                                double length = 0.0;
                                foreach (ISection section in this.sections)
                                {
                                    if (section.Name == txt)
                                    {
                                        row[this.lengthColumn] = section.Length.ToString();
                                        length = section.Length;
                                        break;
                                    }
                                }
                                // The model step is found by the row's Sentence text and Order -
                                // 1; a step index beyond that sentence's steps leaves the model
                                // unchanged.
                                string sentenceName = row[this.sentenceNameColumn].ToString();
                                int sentenceNum = Convert.ToInt32(sentenceName);
                                int stepIndex = Convert.ToInt32(row[this.stepNumberColumn].ToString()) - 1;
                                foreach (ISentence sentence in this.sentences)
                                {
                                    if (sentence.Name == sentenceName)
                                    {
                                        if (stepIndex >= sentence.Steps.Count)
                                        {
                                            break;
                                        }
                                        IStep step = sentence.Steps[stepIndex];
                                        step.SectionName = txt;
                                        // Only a step that is already mute gets the new mute
                                        // length; a paste does not change IsMute itself.
                                        if (step.IsMute)
                                        {
                                            step.MuteLength = length;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (this.extensionStringList.Contains(txt))
                    {
                        // Extension texts are written only into selected Extension cells, and the
                        // matching model step receives the converted Extensions value.
                        foreach (DataGridViewCell cell in this.SelectedCells)
                        {
                            if (cell.ColumnIndex == extensionIndex)
                            {
                                DataRow row = this.sentencesDataTable.Rows[cell.RowIndex];
                                row[this.extensionColumn] = txt;
                                string sentenceName = row[this.sentenceNameColumn].ToString();
                                int sentenceNum = Convert.ToInt32(sentenceName);
                                int stepIndex = Convert.ToInt32(row[this.stepNumberColumn].ToString()) - 1;
                                foreach (ISentence sentence in this.sentences)
                                {
                                    if (sentence.Name == sentenceName)
                                    {
                                        if (stepIndex >= sentence.Steps.Count)
                                        {
                                            break;
                                        }
                                        sentence.Steps[stepIndex].Extension = this.ConvertStringToExtension(txt);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if ((txt == outputPinEnableString) || (txt == outputPinDisableString))
                    {
                        foreach (DataGridViewCell cell in this.SelectedCells)
                        {
                            // Columns from index 6 onward are the pin columns, so the column's
                            // Name is both the pin name and the table column name.
                            if (cell.ColumnIndex >= 6)
                            {
                                DataRow row = this.sentencesDataTable.Rows[cell.RowIndex];
                                row[cell.OwningColumn.Name] = txt;
                                string sentenceName = row[this.sentenceNameColumn].ToString();
                                int sentenceNum = Convert.ToInt32(sentenceName);
                                int stepIndex = Convert.ToInt32(row[this.stepNumberColumn].ToString()) - 1;
                                foreach (ISentence sentence in this.sentences)
                                {
                                    if (sentence.Name == sentenceName)
                                    {
                                        if (stepIndex >= sentence.Steps.Count)
                                        {
                                            break;
                                        }
                                        IStep step = sentence.Steps[stepIndex];
                                        string pinName = this.Columns[cell.ColumnIndex].Name;
                                        bool enable = this.ConvertOutputPinEnable(txt);
                                        if (step.EnableOutputs.ContainsKey(pinName))
                                        {
                                            step.EnableOutputs[pinName] = enable;
                                        }
                                        else
                                        {
                                            step.EnableOutputs.Add(pinName, enable);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                    // ContentChanged is raised once per paste, however many cells were written.
                    if (ContentChanged != null)
                    {
                        ContentChanged(this, null);
                    }
                    return;
                }
                else
                {
                    return;
                }
            }
        }
        /// <summary>
        /// CellBeginEdit事件 - 儲存格開始編輯時。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">儲存格開始編輯事件參數。</param>
        private void EditSentenceDataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Column 1 is Sentence. The cell's own choices are narrowed to the moves that
            // GetSentenceNumberList allows for this row, while the column's list becomes "1" up to
            // one past the last sentence; with four sentences that is "1" to "5".
            if (this.CurrentCell.ColumnIndex == 1)
            {
                DataGridViewComboBoxCell cell = this.CurrentRow.Cells[1] as DataGridViewComboBoxCell;
                if (cell != null)
                {
                    // DataSource is cleared before Items is changed, because a combo cell does not
                    // allow its Items to be modified while a DataSource is set.
                    cell.DataSource = null;
                    cell.Items.Clear();
                    DataRowCollection rows = this.sentencesDataTable.Rows;
                    Point cur = this.CurrentCellAddress;
                    List<string> sentenceNumberList = this.GetSentenceNumberList(rows[cur.Y]);
                    foreach (object sentenceNumber in sentenceNumberList)
                    {
                        cell.Items.Add(sentenceNumber);
                    }
                    cell.DataSource = sentenceNumberList;
                    int count = this.GetLastSentenceNumber() + 1;
                    List<string> list = new List<string>();
                    for (int i = 1; i <= count; i++)
                    {
                        list.Add(i.ToString());
                    }
                    this.sentenceComboBoxColumn.DataSource = list;
                }
            }
            else if (this.CurrentCell.ColumnIndex == 3)
            {
                // Editing a Section cell is cancelled when there are no sections to choose from.
                if (this.sectionNameList.Count == 0)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else if (this.CurrentCell.ColumnIndex == 4)
            {
                if ((this.sentencesDataTable.Rows[this.CurrentCell.RowIndex][this.sectionColumn].ToString() == "") || (this.sentencesDataTable.Rows[this.CurrentCell.RowIndex][this.sectionColumn].ToString() == string.Empty))
                {
                    // The Extension cell cannot be edited while its row has no section.
                    e.Cancel = true;
                }
            }
            else if ((this.CurrentCell.ColumnIndex >= 6) && 
                     (((this.sentencesDataTable.Rows[this.CurrentCell.RowIndex][this.sectionColumn].ToString() == "") || 
                       (this.sentencesDataTable.Rows[this.CurrentCell.RowIndex][this.sectionColumn].ToString() == string.Empty))))
            {
                // Pin cells on a row without a section cannot be edited either.
                e.Cancel = true;
            }
            else
            {
                // The remaining cases reach here, including pin cells on rows that have a section;
                // text cells give null from the cast and are left alone. For a mute section the
                // only choice offered is "-", otherwise "On" and "-".
                DataGridViewComboBoxCell pinCell = this.CurrentRow.Cells[this.CurrentCell.ColumnIndex] as DataGridViewComboBoxCell;
                if (pinCell != null)
                {
                    string sectionName = this.sentencesDataTable.Rows[this.CurrentCell.RowIndex][this.sectionColumn].ToString();
                    // A section name that matches no section counts as not mute, so both choices
                    // are offered.
                    bool IsMute = false;
                    foreach (ISection section in this.sections)
                    {
                        if (section.Name == sectionName)
                        {
                            IsMute = section.IsMute;
                            break;
                        }
                    }
                    pinCell.DataSource = null;
                    pinCell.Items.Clear();
                    List<string> statusChoices = new List<string>();
                    if (IsMute)
                    {
                        statusChoices.Add(outputPinDisableString);
                    }
                    else
                    {
                        foreach (object status in this.outputPinStatusList)
                        {
                            statusChoices.Add(status.ToString());
                        }
                    }
                    foreach (string choice in statusChoices)
                    {
                        pinCell.Items.Add(choice);
                    }
                }
            }
        }
        /// <summary>
        /// CellEndEdit事件 - 儲存格結束編輯時。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">儲存格結束編輯事件參數。</param>
        private void EditSentenceDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // After a Sentence edit, sentenceNumberList is refilled with "1" up to one past the
            // last row's sentence. It is then set on both the cell and the column, replacing the
            // narrowed list from CellBeginEdit.
            if (this.CurrentCell.ColumnIndex == 1)
            {
                DataGridViewComboBoxCell cell = this.CurrentRow.Cells[1] as DataGridViewComboBoxCell;
                if (cell != null)
                {
                    int count = this.GetLastSentenceNumber() + 1;
                    this.sentenceNumberList.Clear();
                    for (int i = 1; i <= count; i++)
                    {
                        this.sentenceNumberList.Add(i.ToString());
                    }
                    cell.DataSource = null;
                    cell.Items.Clear();
                    foreach (object sentenceNumber in this.sentenceNumberList)
                    {
                        cell.Items.Add(sentenceNumber);
                    }
                    cell.DataSource = this.sentenceNumberList;
                    this.sentenceComboBoxColumn.DataSource = this.sentenceNumberList;
                }
            }
            else if (this.CurrentCell.ColumnIndex >= 6)
            {
                // Pin cells get the full status list back as their DataSource. Every column from
                // index 6 onward is a combo column, so the cast yields a combo cell there.
                DataGridViewComboBoxCell pinCell = this.CurrentRow.Cells[this.CurrentCell.ColumnIndex] as DataGridViewComboBoxCell;
                pinCell.DataSource = null;
                pinCell.Items.Clear();
                foreach (object status in this.outputPinStatusList)
                {
                    pinCell.Items.Add(status);
                }
                pinCell.DataSource = this.outputPinStatusList;
            }
        }
        /// <summary>
        /// DataError事件 - 儲存格編輯的資料有錯誤時。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">資料錯誤事件參數。</param>
        private void EditSentenceDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling DataError keeps the grid from showing its default error dialog; the
            // exception message is read and the error is otherwise dropped.
            string message = e.Exception.Message;
        }
        /// <summary>
        /// 取得最後一個序列標記的數值。
        /// </summary>
        /// <returns>最後一個序列標記的數值。</returns>
        private int GetLastSentenceNumber()
        {
            // Uses the Sentence value of the last table row, which is the highest number when
            // numbering is consecutive; an empty table gives 0.
            int lastSentenceNumber = 0;
            if (this.sentencesDataTable.Rows.Count > 0)
            {
                lastSentenceNumber = Convert.ToInt32(this.sentencesDataTable.Rows[this.sentencesDataTable.Rows.Count - 1][this.sentenceNameColumn].ToString());
            }
            return lastSentenceNumber;
        }
        /// <summary>
        /// 取得序列的數字集合。
        /// </summary>
        /// <param name="stepRow">步驟對應的資料列。</param>
        /// <returns>可選擇的序列數字集合。</returns>
        private List<string> GetSentenceNumberList(DataRow stepRow)
        {
            // A first step may stay where it is or join the sentence before it; a later step may
            // stay or start the following sentence, capped by SentencesLimit. Examples: sentence 3
            // step 1 gives "2", "3"; sentence 1 step 1 gives only "1"; sentence 3 step 2 with a
            // limit of 5 gives "3", "4"; sentence 5 step 2 with a limit of 5 gives only "5".
            List<string> list = new List<string>();
            int sentenceNum = Convert.ToInt32(stepRow[this.sentenceNameColumn].ToString());
            int stepNum = Convert.ToInt32(stepRow[this.stepNumberColumn].ToString());
            if (stepNum == 1)
            {
                if ((sentenceNum - 1) > 0)
                {
                    list.Add((sentenceNum - 1).ToString());
                }
                list.Add(sentenceNum.ToString());
            }
            else
            {
                list.Add(sentenceNum.ToString());
                if ((sentenceNum + 1) <= this.SentencesLimit)
                {
                    list.Add((sentenceNum + 1).ToString());
                }
            }
            return list;
        }
        /// <summary>
        /// CellMouseClick事件 - 點擊儲存格時。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">儲存格滑鼠事件參數。</param>
        private void EditSentenceDataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            { 
                int rowIndex = e.RowIndex;
                int rowCount = this.sentencesDataTable.Rows.Count;
            }

        }
        /// <summary>
        /// CellValueChanged事件 - 儲存格的值變更時。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">儲存格事件參數。</param>
        private void EditSentenceDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Rows outside the table are ignored. The row's values are read after the edit, so for
            // a Sentence edit sentenceNum is the newly chosen number and stepNum is still the old
            // Order.
            if ((e.RowIndex < 0) || (e.RowIndex >= this.sentencesDataTable.Rows.Count))
            {
                return;
            }
            DataRow row = this.sentencesDataTable.Rows[e.RowIndex];
            string txtSentenceName = row[this.sentenceNameColumn].ToString();
            int sentenceNum = Convert.ToInt32(txtSentenceName);
            int stepNum = Convert.ToInt32(row[this.stepNumberColumn].ToString());
            int stepIndex = stepNum - 1;
            int sentenceIndex = this.sentencesDataTable.Columns.IndexOf(this.sentenceNameColumn);
            int rowIndex;
            // A Sentence edit moves steps between neighbouring sentences in both the table and the
            // model. The choices from CellBeginEdit allow only the previous sentence for a first
            // step and only the next sentence for a later step.
            if (e.ColumnIndex == sentenceIndex)
            {
                // The scroll position is saved because ResetBindings below rebinds the grid; both
                // it and the current cell are set back afterwards.
                int firstDisIndex = this.FirstDisplayedScrollingRowIndex;
                // The row was the first step of its sentence and now belongs to the sentence
                // before it. Example: with 1:[A] and 2:[B,C], setting B to 1 gives B Order 1+1 = 2
                // and lowers C's Order from 2 to 1. In the model, B moves from sentence 2 to the
                // end of sentence 1, giving 1:[A,B] and 2:[C].
                if (stepNum == 1)
                {
                    // Here rowIndex holds the Order of the row above, which is the last step of
                    // the sentence being joined. A row above always exists, because the first row
                    // is offered no other sentence.
                    rowIndex = Convert.ToInt32(this.sentencesDataTable.Rows[e.RowIndex - 1][this.stepNumberColumn].ToString());
                    row[this.stepNumberColumn] = (rowIndex + 1).ToString();
                    bool oldSentenceGone = true;
                    // Rows that still carry the old number, sentenceNum + 1, each move down one in
                    // Order. If there are none, the old sentence has vanished from the table.
                    for (int i = e.RowIndex + 1; i < this.sentencesDataTable.Rows.Count; i++)
                    {
                        DataRow nextRow = this.sentencesDataTable.Rows[i];
                        if (Convert.ToInt32(nextRow[this.sentenceNameColumn].ToString()) != (sentenceNum + 1))
                        {
                            break;
                        }
                        int stepNumber = Convert.ToInt32(nextRow[this.stepNumberColumn].ToString());
                        nextRow[this.stepNumberColumn] = (stepNumber - 1).ToString();
                        oldSentenceGone = false;
                    }
                    // When the old sentence vanished, every later row's Sentence drops by 1, and
                    // the last choice is removed from sentenceNumberList.
                    if (oldSentenceGone)
                    {
                        this.ShiftSentenceNumber(e.RowIndex + 1, -1);
                        if (this.sentenceNumberList.Count > 0)
                        {
                            this.sentenceNumberList.RemoveAt(this.sentenceNumberList.Count - 1);
                        }
                    }
                    // AdjustStepSentenceOrder repairs Number and Order from the edited row onward
                    // before the binding is reset.
                    this.AdjustStepSentenceOrder(e.RowIndex);
                    this.bindingSrc.ResetBindings(true);
                    // The model's old sentence still has the name sentenceNum + 1 at this point,
                    // because renaming happens only in AdjustSentenceName after the move.
                    string oldSentenceName = (sentenceNum + 1).ToString();
                    foreach (ISentence sentence in this.sentences)
                    {
                        if (sentence.Name == oldSentenceName)
                        {
                            IStep step = null;
                            if (sentence.Steps.Count > 0)
                            {
                                step = sentence.Steps[0];
                                sentence.Steps.RemoveAt(0);
                            }
                            if (step != null)
                            {
                                // The moved step is appended to the model sentence just before the
                                // old one, which is the sentence the row joined. If the old
                                // sentence is left empty it is removed, and names and IsEnd flags
                                // are then rebuilt.
                                int sentencePosition = this.sentences.IndexOf(sentence);
                                if ((sentencePosition - 1) >= 0)
                                {
                                    this.sentences[sentencePosition - 1].Steps.Add(step);
                                }
                            }
                            if (sentence.Steps.Count <= 0)
                            {
                                this.sentences.Remove(sentence);
                            }
                            break;
                        }
                    }
                    this.AdjustSentenceName();
                    this.AdjustIsEndStep();
                }
                else
                {
                    // The row was a later step and now starts the next sentence, so its Order
                    // becomes 1. The rows after it that still carry the old number, sentenceNum -
                    // 1, move with it and receive Orders 2, 3 and so on.
                    int newStepNum = 1;
                    row[this.stepNumberColumn] = newStepNum.ToString();
                    newStepNum++;
                    this.sentencesDataTable.Columns.IndexOf(this.sentenceNameColumn);
                    this.sentencesDataTable.Columns.IndexOf(this.stepNumberColumn);
                    for (int j = e.RowIndex + 1; j < this.sentencesDataTable.Rows.Count; j++)
                    {
                        DataRow nextRow = this.sentencesDataTable.Rows[j];
                        if (Convert.ToInt32(nextRow[this.sentenceNameColumn].ToString()) != (sentenceNum - 1))
                        {
                            break;
                        }
                        nextRow[this.sentenceNameColumn] = txtSentenceName;
                        nextRow[this.stepNumberColumn] = newStepNum.ToString();
                        newStepNum++;
                    }
                    // Rows of the sentence that already followed keep their number, so
                    // AdjustStepSentenceOrder continues their Order after the moved rows. Example:
                    // 1:[A,B,C] and 2:[D] with B set to 2 become 1:[A] and 2:[B,C,D].
                    this.AdjustStepSentenceOrder(e.RowIndex);
                    this.bindingSrc.ResetBindings(true);
                    string oldSentenceName = (sentenceNum - 1).ToString();
                    foreach (ISentence oldSentence in this.sentences)
                    {
                        if (oldSentence.Name == oldSentenceName)
                        {
                            // In the model, the steps from index stepNum - 1 onward are cut from
                            // the old sentence. They are placed before the steps of the sentence
                            // that follows it, or into a new last sentence when none follows,
                            // matching the table.
                            List<IStep> movedSteps = new List<IStep>();
                            int index = stepNum - 1;
                            for (int k = index; k < oldSentence.Steps.Count; k++)
                            {
                                movedSteps.Add(oldSentence.Steps[k]);
                            }
                            oldSentence.Steps.RemoveRange(index, oldSentence.Steps.Count - index);
                            int oldSentenceIndex = this.sentences.IndexOf(oldSentence);
                            if ((oldSentenceIndex + 1) < this.sentences.Count)
                            {
                                this.sentences[oldSentenceIndex + 1].Steps.InsertRange(0, movedSteps);
                            }
                            else
                            {
                                // oldSentenceIndex is zero-based, so the new last sentence is named oldSentenceIndex +
                                // 2. For example, splitting the second sentence gives "3".
                                // AdjustSentenceName renames it afterward anyway.
                                DefaultSentence sentence = new DefaultSentence((oldSentenceIndex + 1 + 1).ToString());
                                sentence.Steps.AddRange(movedSteps);
                                this.sentences.Add(sentence);
                            }
                            if (oldSentence.Steps.Count <= 0)
                            {
                                this.sentences.Remove(oldSentence);
                            }
                            this.AdjustSentenceName();
                            this.AdjustIsEndStep();
                            break;
                        }
                    }
                }
                // The current cell returns to the Sentence column of the edited row, if that row
                // still exists.
                if ((e.RowIndex >= 0) && (e.RowIndex < this.Rows.Count))
                {
                    this.CurrentCell = this.Rows[e.RowIndex].Cells[1];
                }
                if ((firstDisIndex >= 0) && (firstDisIndex < this.Rows.Count))
                {
                    this.FirstDisplayedScrollingRowIndex = firstDisIndex;
                }
                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
            // rowIndex is reused to hold the Section column's index; a Sentence edit falls through
            // these checks without matching any of them.
            rowIndex = this.sentencesDataTable.Columns.IndexOf(this.sectionColumn);
            if (e.ColumnIndex == rowIndex)
            {
                // A Section edit copies the new section name and the row's extension to the model
                // step. When the row's Length text differs from the section's unrounded length,
                // Length is set to it.
                string sectionName = row[this.sectionColumn].ToString();
                foreach (ISentence sentence in this.sentences)
                {
                    if (sentence.Name == txtSentenceName)
                    {
                        if (stepIndex >= sentence.Steps.Count)
                        {
                            break;
                        }
                        sentence.Steps[stepIndex].SectionName = sectionName;
                        string extensionText = row[this.extensionColumn].ToString();
                        sentence.Steps[stepIndex].Extension = this.ConvertStringToExtension(extensionText);
                        foreach (ISection section in this.sections)
                        {
                            if (section.Name == sectionName)
                            {
                                string lengthText = row[this.lengthColumn].ToString();
                                if (lengthText != section.Length.ToString())
                                {
                                    row[this.lengthColumn] = section.Length.ToString();
                                }
                                // A mute section turns every pin cell of the row to "-" and every
                                // EnableOutputs entry of the step to false.
                                if (section.IsMute)
                                {
                                    if (!sentence.Steps[stepIndex].IsMute)
                                    {
                                        sentence.Steps[stepIndex].IsMute = true;
                                    }
                                    foreach (Pin pin in this.outputPins)
                                    {
                                        row[pin.Name] = outputPinDisableString;
                                    }
                                    IStep muteStep = sentence.Steps[stepIndex];
                                    // The keys are copied to an array first, so the entries are
                                    // written without enumerating the live key collection of
                                    // EnableOutputs.
                                    string[] mutedOutputNames = new string[muteStep.EnableOutputs.Keys.Count];
                                    muteStep.EnableOutputs.Keys.CopyTo(mutedOutputNames, 0);
                                    foreach (string mutedOutputName in mutedOutputNames)
                                    {
                                        muteStep.EnableOutputs[mutedOutputName] = false;
                                    }
                                    break;
                                }
                                // For a non-mute section every pin cell becomes "On". Entries for
                                // current pins become true, and entries whose names are not
                                // current pins become false.
                                if (sentence.Steps[stepIndex].IsMute)
                                {
                                    sentence.Steps[stepIndex].IsMute = false;
                                }
                                foreach (Pin pin in this.outputPins)
                                {
                                    row[pin.Name] = outputPinEnableString;
                                }
                                IStep step = sentence.Steps[stepIndex];
                                string[] outputNames = new string[step.EnableOutputs.Keys.Count];
                                step.EnableOutputs.Keys.CopyTo(outputNames, 0);
                                foreach (string outputName in outputNames)
                                {
                                    bool isCurrentPin = false;
                                    foreach (Pin outputPin in this.outputPins)
                                    {
                                        if (outputPin.Name == outputName)
                                        {
                                            isCurrentPin = true;
                                            break;
                                        }
                                    }
                                    if (isCurrentPin)
                                    {
                                        step.EnableOutputs[outputName] = true;
                                    }
                                    else
                                    {
                                        step.EnableOutputs[outputName] = false;
                                    }
                                }
                                break;
                            }
                        }
                        // ContentChanged is raised once the row's model sentence is found, even
                        // when no section matches the name.
                        if (this.ContentChanged != null)
                        {
                            this.ContentChanged(this, null);
                        }
                        break;
                    }
                }
            }
            rowIndex = this.sentencesDataTable.Columns.IndexOf(this.extensionColumn);
            if (e.ColumnIndex == rowIndex)
            {
                // An Extension edit converts the cell text through ConvertStringToExtension and
                // stores it on the matching model step.
                string extensionText = row[this.extensionColumn].ToString();
                Extensions extension = this.ConvertStringToExtension(extensionText);
                foreach (ISentence sentence in this.sentences)
                {
                    if (sentence.Name == txtSentenceName)
                    {
                        if (stepIndex >= sentence.Steps.Count)
                        {
                            break;
                        }
                        sentence.Steps[stepIndex].Extension = extension;
                        if (this.ContentChanged != null)
                        {
                            this.ContentChanged(this, null);
                        }
                        break;
                    }
                }
            }
            // Each pin's column is located in the table by the pin name. An edit there sets the
            // step's entry for that pin, and the method ends after the first matching pin whether
            // or not a model step was found.
            foreach (Pin pin in this.outputPins)
            {
                int columnIndex = this.sentencesDataTable.Columns.IndexOf(pin.Name);
                if ((columnIndex != -1) && (e.ColumnIndex == columnIndex))
                {
                    string enableText = row[pin.Name].ToString();
                    bool enable = this.ConvertOutputPinEnable(enableText);
                    foreach (ISentence sentence in this.sentences)
                    {
                        if (sentence.Name == txtSentenceName)
                        {
                            if (stepIndex >= sentence.Steps.Count)
                            {
                                break;
                            }
                            sentence.Steps[stepIndex].EnableOutputs[pin.Name] = enable;
                            if (this.ContentChanged != null)
                            {
                                this.ContentChanged(this, null);
                            }
                            return;
                        }
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// ColumnAdded事件 - 資料行新增時。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">資料行事件參數。</param>
        private void EditSentenceDataGridView_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            // Every column, including any the grid generates itself, is made unsortable. A sort
            // would reorder the grid rows, while the handlers treat a grid row index as the same
            // table row and its position as step order.
            e.Column.SortMode = DataGridViewColumnSortMode.NotSortable;
        }
        /// <summary>
        /// 清除所有步驟。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Table rows, sentence choices and the model are all emptied; the columns and the
            // binding stay in place, so new steps or sentences can be added straight away.
            this.sentencesDataTable.Rows.Clear();
            this.sentenceNumberList.Clear();
            this.sentences.Clear();
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }
        /// <summary>
        /// 移除選取步驟。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void removeStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Selected cells are reduced to distinct row indexes, which are handled from the
            // bottom up. Each removal then only shifts and renumbers rows below it, so the
            // Sentence and Order of rows still to be handled keep matching the model.
            List<int> list = new List<int>();
            foreach (DataGridViewCell cell in this.SelectedCells)
            {
                if (!list.Contains(cell.RowIndex))
                {
                    list.Add(cell.RowIndex);
                }
            }
            if (list.Count > 0)
            {
                list.Sort();
                list.Reverse();
                foreach (int rowIndex in list)
                {
                    DataRow row = this.sentencesDataTable.Rows[rowIndex];
                    string txtSentenceName = row[this.sentenceNameColumn].ToString();
                    int sentenceNum = Convert.ToInt32(txtSentenceName);
                    int stepIndex = Convert.ToInt32(row[this.stepNumberColumn]) - 1;
                    // The model step at Order - 1 is removed first. If its sentence still has
                    // steps, its new last step is marked as the end; otherwise the sentence is
                    // removed and the ones after it are renamed down by one.
                    foreach (ISentence sentence in this.sentences)
                    {
                        if (sentence.Name == txtSentenceName)
                        {
                            if (stepIndex >= sentence.Steps.Count)
                            {
                                break;
                            }
                            sentence.Steps.RemoveAt(stepIndex);
                            if (sentence.Steps.Count > 0)
                            {
                                sentence.Steps[sentence.Steps.Count - 1].IsEnd = true;
                                break;
                            }
                            int sentencePosition = this.sentences.IndexOf(sentence);
                            this.sentences.RemoveAt(sentencePosition);
                            for (int j = sentencePosition; j < this.sentences.Count; j++)
                            {
                                string expectedName = (j + 1).ToString();
                                if (this.sentences[j].Name != expectedName)
                                {
                                    this.sentences[j].Name = expectedName;
                                }
                            }
                            break;
                        }
                    }
                    // The table row is removed next. Example: with 1:[A], 2:[B], 3:[C] and B
                    // removed, C follows A with Sentence 3, a gap of 2. So rows from C onward
                    // shift down to 2, one choice is dropped from sentenceNumberList, and
                    // renumbering from A gives C Number "001" and Order 1.
                    this.sentencesDataTable.Rows.RemoveAt(rowIndex);
                    if ((this.sentencesDataTable.Rows.Count > 0) && (rowIndex < this.sentencesDataTable.Rows.Count))
                    {
                        DataRow nextRow = this.sentencesDataTable.Rows[rowIndex];
                        // At row 0, a following row with Order 1 means the removed row was the
                        // whole of sentence 1, so all remaining rows move down one sentence.
                        if ((Convert.ToInt32(nextRow[this.stepNumberColumn].ToString()) == 1) && (rowIndex == 0))
                        {
                            this.ShiftSentenceNumber(rowIndex, -1);
                            if (this.sentenceNumberList.Count > 0)
                            {
                                this.sentenceNumberList.RemoveAt(this.sentenceNumberList.Count - 1);
                            }
                        }
                        if ((rowIndex - 1) >= 0)
                        {
                            int nextSentenceNum = Convert.ToInt32(nextRow[this.sentenceNameColumn].ToString());
                            int previousSentenceNum = Convert.ToInt32(this.sentencesDataTable.Rows[rowIndex - 1][this.sentenceNameColumn].ToString());
                            if ((nextSentenceNum - previousSentenceNum) > 1)
                            {
                                this.ShiftSentenceNumber(rowIndex, -1);
                                if (this.sentenceNumberList.Count > 0)
                                {
                                    this.sentenceNumberList.RemoveAt(this.sentenceNumberList.Count - 1);
                                }
                            }
                        }
                    }
                    // Renumbering starts one row above the removed position, or at row 0, so that
                    // the row now filling the gap is checked against its predecessor.
                    if (rowIndex < this.sentencesDataTable.Rows.Count)
                    {
                        if ((rowIndex - 1) >= 0)
                        {
                            this.AdjustStepSentenceOrder(rowIndex - 1);
                        }
                        else
                        {
                            this.AdjustStepSentenceOrder(rowIndex);
                        }
                    }
                }
                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }
        /// <summary>
        /// 移除選取序列。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void RemoveSentenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Every sentence touched by the selection is removed whole. The selected rows give the
            // set of sentence numbers; every row that carries one of them is then collected and
            // deleted from the bottom up.
            List<int> rowIndexes = new List<int>();
            foreach (DataGridViewCell cell in this.SelectedCells)
            {
                if (!rowIndexes.Contains(cell.RowIndex))
                {
                    rowIndexes.Add(cell.RowIndex);
                }
            }
            rowIndexes.Sort();
            List<int> removedSentenceNums = new List<int>();
            foreach (int rowIndex in rowIndexes)
            {
                int item = Convert.ToInt32(this.sentencesDataTable.Rows[rowIndex][this.sentenceNameColumn]);
                if (!removedSentenceNums.Contains(item))
                {
                    removedSentenceNums.Add(item);
                }
            }
            rowIndexes.Clear();
            for (int i = 0; i < this.sentencesDataTable.Rows.Count; i++)
            {
                int sentenceNum = Convert.ToInt32(this.sentencesDataTable.Rows[i][this.sentenceNameColumn]);
                if (removedSentenceNums.Contains(sentenceNum))
                {
                    rowIndexes.Add(i);
                }
            }
            rowIndexes.Sort();
            rowIndexes.Reverse();
            foreach (int index in rowIndexes)
            {
                this.sentencesDataTable.Rows.RemoveAt(index);
            }
            // The remaining rows get Number from their position, and each run that starts at an
            // Order 1 row gets the next sentence number. Example: 1:[A,B], 2:[C], 3:[D] with B and
            // D selected removes sentences 1 and 3, and C becomes row "000" of sentence 1.
            List<int> sentenceStartRows = new List<int>();
            foreach (DataRow row in this.sentencesDataTable.Rows)
            {
                if (Convert.ToInt32(row[this.stepNumberColumn]) == 1)
                {
                    sentenceStartRows.Add(this.sentencesDataTable.Rows.IndexOf(row));
                }
                row[this.numberColumn] = this.sentencesDataTable.Rows.IndexOf(row).ToString("D3");
            }
            int newSentenceNum = 1;
            for (int j = 0; j < sentenceStartRows.Count; j++)
            {
                int firstRow = sentenceStartRows[j];
                int lastRow = this.sentencesDataTable.Rows.Count - 1;
                if ((j + 1) < sentenceStartRows.Count)
                {
                    lastRow = sentenceStartRows[j + 1] - 1;
                }
                for (int k = firstRow; k <= lastRow; k++)
                {
                    this.sentencesDataTable.Rows[k][this.sentenceNameColumn] = newSentenceNum.ToString();
                }
                newSentenceNum++;
            }
            // One entry is dropped from the end of sentenceNumberList per removed sentence, then
            // ResetBindings refreshes the grid.
            if (removedSentenceNums.Count > 0)
            {
                for (int m = 0; m < removedSentenceNums.Count; m++)
                {
                    this.sentenceNumberList.RemoveAt(this.sentenceNumberList.Count - 1);
                }
                this.bindingSrc.ResetBindings(true);
            }
            // The model sentences still have their old names here, so they are removed by the old
            // numbers before being renamed 1, 2, ... below.
            foreach (int removedSentenceNum in removedSentenceNums)
            {
                foreach (ISentence sentence in this.sentences)
                {
                    if (sentence.Name == removedSentenceNum.ToString())
                    {
                        int index = this.sentences.IndexOf(sentence);
                        this.sentences.RemoveAt(index);
                        break;
                    }
                }
            }
            for (int n = 0; n < this.sentences.Count; n++)
            {
                string expectedName = (n + 1).ToString();
                if (this.sentences[n].Name != expectedName)
                {
                    this.sentences[n].Name = expectedName;
                }
            }
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, null);
            }
        }
        /// <summary>
        /// 插入一個步驟。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void insertStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // When the total step count has reached StepsLimit, a MessageBook message with the
            // limit as its argument is shown and nothing is inserted.
            if (this.GetTotalStepCount() >= this.StepsLimit)
            {
                string[] vals = new string[] { Convert.ToString(StepsLimit) };
                string errMsg = MessageBook.GetMessage(104, vals);
                MessageBoxEx.Show(FormSingleton.MainForm, errMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                if (this.sentencesDataTable.Rows.Count <= 0)
                {
                    // On an empty table there is no current row to insert before, so the step is
                    // appended through addStepToolStripMenuItem_Click.
                    this.addStepToolStripMenuItem_Click(sender, e);
                }
                else
                {
                    DataRowCollection rows = this.sentencesDataTable.Rows;
                    Point currentCellAddress = this.CurrentCellAddress;
                    DataRow row = rows[currentCellAddress.Y];
                    string txtSentenceName = row[this.sentenceNameColumn].ToString();
                    int sentenceNum = Convert.ToInt32(txtSentenceName);

                    int stepIndex = Convert.ToInt32(row[this.stepNumberColumn]) - 1;
                    // The new step takes the first section and that section's mute flag, with
                    // every pin enabled unless the section is mute. It is inserted into the model
                    // just before the current row's step.
                    DefaultStep newStep = new DefaultStep();
                    if (this.sectionNameList.Count > 0)
                    {
                        newStep.SectionName = this.sectionNameList[0];
                        foreach (ISection section in this.sections)
                        {
                            if (section.Name == newStep.SectionName)
                            {
                                newStep.IsMute = section.IsMute;
                                break;
                            }
                        }
                    }
                    newStep.IsEnd = true;
                    foreach (Pin pin in this.outputPins)
                    {
                        if (newStep.EnableOutputs.ContainsKey(pin.Name))
                        {
                            newStep.EnableOutputs[pin.Name] = !newStep.IsMute;
                        }
                        else
                        {
                            newStep.EnableOutputs.Add(pin.Name, !newStep.IsMute);
                        }
                    }
                    foreach (ISentence sentence in this.sentences)
                    {
                        if (sentence.Name == txtSentenceName)
                        {
                            sentence.Steps.Insert(stepIndex, newStep);
                            break;
                        }
                    }
                    // All sentences are renamed to their positions and their IsEnd flags
                    // recomputed. This clears the IsEnd set above, since the current step always
                    // follows the new one.
                    for (int i = 0; i < this.sentences.Count; i++)
                    {
                        ISentence renamedSentence = this.sentences[i];
                        string newName = (i + 1).ToString();
                        renamedSentence.Name = newName;
                        for (int j = 0; j < renamedSentence.Steps.Count; j++)
                        {
                            if (j == (renamedSentence.Steps.Count - 1))
                            {
                                renamedSentence.Steps[j].IsEnd = true;
                            }
                            else
                            {
                                renamedSentence.Steps[j].IsEnd = false;
                            }
                        }
                    }
                    // The table row goes in front of the current row, in the same sentence, and
                    // AdjustStepSentenceOrder corrects its Order afterwards. Example: with rows A
                    // (Order 1) and B (Order 2) and B current, the new row is inserted at index 1
                    // with Order 3. Renumbering from row 0 then gives the new row Order 2 and B
                    // Order 3.
                    DataRow newRow = this.sentencesDataTable.NewRow();
                    int rowIndex = -1;
                    if (this.sentencesDataTable.Rows.Count > 0)
                    {
                        currentCellAddress = this.CurrentCellAddress;
                        rowIndex = currentCellAddress.Y;
                        DataRow currentRow = this.sentencesDataTable.Rows[rowIndex];
                        int sentenceName = Convert.ToInt32(currentRow[this.sentenceNameColumn.ColumnName]);
                        int stepNum = Convert.ToInt32(currentRow[this.stepNumberColumn.ColumnName]);
                        newRow[this.numberColumn] = (rowIndex + 1).ToString("D3");
                        newRow[this.sentenceNameColumn] = sentenceName.ToString();
                        if (stepNum == 1)
                        {
                            newRow[this.stepNumberColumn] = 1.ToString();
                        }
                        else
                        {
                            newRow[this.stepNumberColumn] = (stepNum + 1).ToString();
                        }
                    }
                    else
                    {
                        rowIndex = 0;
                        newRow[this.numberColumn.ColumnName] = "000";
                        newRow[this.sentenceNameColumn.ColumnName] = 1.ToString();
                        newRow[this.stepNumberColumn.ColumnName] = 1.ToString();
                    }
                    bool isMute = false;
                    if (this.sectionNameList.Count > 0)
                    {
                        newRow[this.sectionColumn.ColumnName] = this.sectionNameList[0];
                        foreach (ISection section in this.sections)
                        {
                            if (section.Name == this.sectionNameList[0])
                            {
                                isMute = section.IsMute;
                                break;
                            }
                        }
                    }
                    newRow[this.extensionColumn.ColumnName] = "x1";
                    if (this.sections.Count > 0)
                    {
                        // Length comes from sections[0], which is the section named
                        // sectionNameList[0] because both lists are filled in the same order. It
                        // is rounded half away from zero, so 12.5 becomes 13.
                        newRow[this.lengthColumn.ColumnName] = Math.Round(this.sections[0].Length, MidpointRounding.AwayFromZero);
                    }
                    foreach (Pin pin in this.outputPins)
                    {
                        if (isMute)
                        {
                            newRow[pin.Name] = outputPinDisableString;
                        }
                        else
                        {
                            newRow[pin.Name] = outputPinEnableString;
                        }
                    }
                    this.sentencesDataTable.Rows.InsertAt(newRow, rowIndex);
                    // Renumbering starts at the row above the insertion, so the new row's Order
                    // follows from its predecessor's.
                    if ((rowIndex - 1) >= 0)
                    {
                        rowIndex--;
                    }
                    this.AdjustStepSentenceOrder(rowIndex);
                    if (this.ContentChanged != null)
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }
        /// <summary>
        /// 插入一個序列。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void insertSentenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The current column is remembered so that the current cell can be placed in the same
            // column of the inserted row.
            int colIndex = 0;
            if (CurrentCell != null)
            {
                colIndex = CurrentCell.ColumnIndex;
            }
            // At SentencesLimit a MessageBook message with the limit as its argument is shown and
            // nothing is inserted.
            if (this.sentences.Count >= this.SentencesLimit)
            {
                string[] vals = new string[] { Convert.ToString(SentencesLimit) };
                string errMsg = MessageBook.GetMessage(105, vals);
                MessageBoxEx.Show(FormSingleton.MainForm, errMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                if (this.sentencesDataTable.Rows.Count <= 0)
                {
                    this.addSentenceToolStripMenuItem_Click(sender, e);
                }
                else
                {
                    // sentenceNumberList gains one past the last sentence. It gains a second,
                    // further number when the current row is not a first step, because that case
                    // also splits the current sentence in two.
                    int newSentenceNum = this.GetLastSentenceNumber() + 1;
                    if (!this.sentenceNumberList.Contains(newSentenceNum.ToString()))
                    {
                        this.sentenceNumberList.Add(newSentenceNum.ToString());
                        DataRowCollection rows = this.sentencesDataTable.Rows;
                        Point currentCellAddress = this.CurrentCellAddress;
                        if (Convert.ToInt32(rows[currentCellAddress.Y][this.stepNumberColumn].ToString()) != 1)
                        {
                            this.sentenceNumberList.Add((newSentenceNum + 1).ToString());
                        }
                    }
                    int splitSentenceIndex = -1;
                    int splitStepIndex = -1;
                    DataRow newRow = this.sentencesDataTable.NewRow();
                    int rowIndex = -1;
                    if (this.sentencesDataTable.Rows.Count > 0)
                    {
                        Point currentCellAddress = this.CurrentCellAddress;
                        rowIndex = currentCellAddress.Y;
                        DataRow currentRow = this.sentencesDataTable.Rows[rowIndex];
                        int currentSentenceNum = Convert.ToInt32(currentRow[this.sentenceNameColumn.ColumnName]);
                        int currentStepNum = Convert.ToInt32(currentRow[this.stepNumberColumn.ColumnName]);
                        newRow[this.numberColumn.ColumnName] = rowIndex.ToString("D3");
                        newRow[this.stepNumberColumn.ColumnName] = 1.ToString();
                        // At a first step, the new sentence takes the current number and the
                        // current and later rows shift up by one. At a later step, the new row is
                        // numbered one past the current sentence, and the model sentence is split
                        // at that step further below.
                        if (currentStepNum == 1)
                        {
                            newRow[this.sentenceNameColumn.ColumnName] = currentSentenceNum.ToString();
                            this.ShiftSentenceNumber(rowIndex, 1);
                        }
                        else
                        {
                            splitSentenceIndex = currentSentenceNum - 1;
                            splitStepIndex = currentStepNum - 1;
                            newRow[this.sentenceNameColumn.ColumnName] = (currentSentenceNum + 1).ToString();
                            this.ShiftSentenceNumber(rowIndex, 1);
                        }
                    }
                    else
                    {
                        rowIndex = 0;
                        newRow[this.numberColumn.ColumnName] = "000";
                        newRow[this.sentenceNameColumn.ColumnName] = 1.ToString();
                        newRow[this.stepNumberColumn.ColumnName] = 1.ToString();
                    }
                    bool isMute = false;
                    if (this.sectionNameList.Count > 0)
                    {
                        newRow[this.sectionColumn.ColumnName] = this.sectionNameList[0];
                        foreach (ISection section in this.sections)
                        {
                            if (section.Name == this.sectionNameList[0])
                            {
                                isMute = section.IsMute;
                                break;
                            }
                        }
                    }
                    newRow[this.extensionColumn.ColumnName] = "x1";
                    if (this.sections.Count > 0)
                    {
                        newRow[this.lengthColumn.ColumnName] = Math.Round(this.sections[0].Length, MidpointRounding.AwayFromZero);
                    }
                    foreach (Pin pin in this.outputPins)
                    {
                        if (isMute)
                        {
                            newRow[pin.Name] = outputPinDisableString;
                        }
                        else
                        {
                            newRow[pin.Name] = outputPinEnableString;
                        }
                    }
                    this.sentencesDataTable.Rows.InsertAt(newRow, rowIndex);
                    this.AdjustStepSentenceOrder(rowIndex);
                    // The current cell moves to the inserted row, in the remembered column.
                    base.CurrentCell = base.Rows[rowIndex].Cells[colIndex];
                    string newSentenceName = newRow[this.sentenceNameColumn].ToString();
                    int sentenceIndex = Convert.ToInt32(newSentenceName) - 1;
                    DefaultSentence newSentence = new DefaultSentence(newSentenceName);
                    DefaultStep step = new DefaultStep();
                    if (this.sectionNameList.Count > 0)
                    {
                        step.SectionName = this.sectionNameList[0];
                        foreach (ISection section in this.sections)
                        {
                            if (section.Name == step.SectionName)
                            {
                                step.IsMute = section.IsMute;
                                break;
                            }
                        }
                    }
                    step.IsEnd = true;
                    foreach (Pin pin in this.outputPins)
                    {
                        if (step.EnableOutputs.ContainsKey(pin.Name))
                        {
                            step.EnableOutputs[pin.Name] = !step.IsMute;
                        }
                        else
                        {
                            step.EnableOutputs.Add(pin.Name, !step.IsMute);
                        }
                    }
                    newSentence.Steps.Add(step);
                    // The new model sentence is inserted at the index given by its number. When
                    // splitting, the steps from the current one onward are moved into another new
                    // sentence placed right after it; then all names and IsEnd flags are rebuilt.
                    this.sentences.Insert(sentenceIndex, newSentence);
                    if ((splitSentenceIndex != -1) && (splitStepIndex != -1))
                    {
                        List<IStep> movedSteps = new List<IStep>();
                        ISentence splitSentence = this.sentences[splitSentenceIndex];
                        for (int i = splitStepIndex; i < splitSentence.Steps.Count; i++)
                        {
                            movedSteps.Add(splitSentence.Steps[i]);
                        }
                        splitSentence.Steps.RemoveRange(splitStepIndex, splitSentence.Steps.Count - splitStepIndex);
                        if (movedSteps.Count > 0)
                        {
                            DefaultSentence restSentence = new DefaultSentence((sentenceIndex + 2).ToString());
                            foreach (IStep movedStep in movedSteps)
                            {
                                restSentence.Steps.Add(movedStep);
                            }
                            this.sentences.Insert(sentenceIndex + 1, restSentence);
                        }
                    }
                    this.AdjustSentenceName();
                    this.AdjustIsEndStep();
                    if (this.ContentChanged != null)
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }
        /// <summary>
        /// Runs for the Insert Sentence menu item. It inserts a new one-step sentence in front of
        /// the sentence that holds the current row, never inside that sentence.
        /// </summary>
        private void insertSentenceToolStripMenuItem_Click2(object sender, EventArgs e)
        {
            if (this.sentences.Count >= this.SentencesLimit)
            {
                string[] vals = new string[] { Convert.ToString(SentencesLimit) };
                string errMsg = MessageBook.GetMessage(105, vals);
                MessageBoxEx.Show(FormSingleton.MainForm, errMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                if (this.sentencesDataTable.Rows.Count <= 0)
                {
                    this.addSentenceToolStripMenuItem_Click(sender, e);
                }
                else
                {
                    int colIndex = 0;
                    if (CurrentCell != null)
                    {
                        colIndex = CurrentCell.ColumnIndex;
                    }
                    // One past the last sentence number is added to the choices, unless it is
                    // already listed.
                    int newSentenceNum = this.GetLastSentenceNumber() + 1;
                    if (!this.sentenceNumberList.Contains(newSentenceNum.ToString()))
                    {
                        this.sentenceNumberList.Add(newSentenceNum.ToString());
                    }
                    // splitSentenceIndex and splitStepIndex stay -1 in this handler, so the split block below never runs
                    // here.
                    int splitSentenceIndex = -1;
                    int splitStepIndex = -1;
                    DataRow newRow = this.sentencesDataTable.NewRow();
                    int rowIndex = -1;
                    if (this.sentencesDataTable.Rows.Count > 0)
                    {
                        Point currentCellAddress = this.CurrentCellAddress;
                        rowIndex = currentCellAddress.Y;
                        DataRow currentRow = this.sentencesDataTable.Rows[rowIndex];
                        int sentenceNum = Convert.ToInt32(currentRow[this.sentenceNameColumn.ColumnName]);
                        // For a later step, the rows above are searched for the sentence's first
                        // step (Order 1). Its index becomes the insertion point, and its Sentence
                        // value becomes the new row's number.
                        if (Convert.ToInt32(currentRow[this.stepNumberColumn.ColumnName]) != 1)
                        {
                            for (int i = rowIndex - 1; i >= 0; i--)
                            {
                                DataRow previousRow = this.sentencesDataTable.Rows[i];
                                sentenceNum = Convert.ToInt32(previousRow[this.sentenceNameColumn.ColumnName]);
                                if (Convert.ToInt32(previousRow[this.stepNumberColumn.ColumnName]) == 1)
                                {
                                    rowIndex = i;
                                    break;
                                }
                            }
                        }
                        newRow[this.numberColumn.ColumnName] = rowIndex.ToString("D3");
                        newRow[this.stepNumberColumn.ColumnName] = 1.ToString();
                        newRow[this.sentenceNameColumn.ColumnName] = sentenceNum.ToString();
                        // The rows from the insertion point onward move up one sentence before the
                        // new row is inserted there. Example: with 1:[A] and 2:[B,C] and C
                        // current, the search stops at B (row 1), B and C become sentence 3, and
                        // the new row goes in at row 1 as sentence 2.
                        this.ShiftSentenceNumber(rowIndex, 1);
                    }
                    else
                    {
                        rowIndex = 0;
                        newRow[this.numberColumn.ColumnName] = "000";
                        newRow[this.sentenceNameColumn.ColumnName] = 1.ToString();
                        newRow[this.stepNumberColumn.ColumnName] = 1.ToString();
                    }
                    bool isMute = false;
                    if (this.sectionNameList.Count > 0)
                    {
                        newRow[this.sectionColumn.ColumnName] = this.sectionNameList[0];
                        foreach (ISection section in this.sections)
                        {
                            if (section.Name == this.sectionNameList[0])
                            {
                                isMute = section.IsMute;
                                break;
                            }
                        }
                    }
                    newRow[this.extensionColumn.ColumnName] = "x1";
                    if (this.sections.Count > 0)
                    {
                        newRow[this.lengthColumn.ColumnName] = Math.Round(this.sections[0].Length, MidpointRounding.AwayFromZero);
                    }
                    foreach (Pin pin in this.outputPins)
                    {
                        if (isMute)
                        {
                            newRow[pin.Name] = outputPinDisableString;
                        }
                        else
                        {
                            newRow[pin.Name] = outputPinEnableString;
                        }
                    }
                    this.sentencesDataTable.Rows.InsertAt(newRow, rowIndex);
                    this.AdjustStepSentenceOrder(rowIndex);
                    base.CurrentCell = base.Rows[rowIndex].Cells[colIndex];
                    string newSentenceName = newRow[this.sentenceNameColumn].ToString();
                    int sentenceIndex = Convert.ToInt32(newSentenceName) - 1;
                    DefaultSentence newSentence = new DefaultSentence(newSentenceName);
                    DefaultStep step = new DefaultStep();
                    if (this.sectionNameList.Count > 0)
                    {
                        step.SectionName = this.sectionNameList[0];
                        foreach (ISection section in this.sections)
                        {
                            if (section.Name == step.SectionName)
                            {
                                step.IsMute = section.IsMute;
                                break;
                            }
                        }
                    }
                    step.IsEnd = true;
                    foreach (Pin pin in this.outputPins)
                    {
                        if (step.EnableOutputs.ContainsKey(pin.Name))
                        {
                            step.EnableOutputs[pin.Name] = !step.IsMute;
                        }
                        else
                        {
                            step.EnableOutputs.Add(pin.Name, !step.IsMute);
                        }
                    }
                    newSentence.Steps.Add(step);
                    // The new model sentence is inserted at index sentenceNum - 1, and
                    // AdjustSentenceName renames the ones after it. In the example above, the
                    // model becomes 1:[A], 2:[new], 3:[B,C].
                    this.sentences.Insert(sentenceIndex, newSentence);
                    if ((splitSentenceIndex != -1) && (splitStepIndex != -1))
                    {
                        List<IStep> movedSteps = new List<IStep>();
                        ISentence splitSentence = this.sentences[splitSentenceIndex];
                        for (int i = splitStepIndex; i < splitSentence.Steps.Count; i++)
                        {
                            movedSteps.Add(splitSentence.Steps[i]);
                        }
                        splitSentence.Steps.RemoveRange(splitStepIndex, splitSentence.Steps.Count - splitStepIndex);
                        if (movedSteps.Count > 0)
                        {
                            DefaultSentence restSentence = new DefaultSentence((sentenceIndex + 2).ToString());
                            foreach (IStep movedStep in movedSteps)
                            {
                                restSentence.Steps.Add(movedStep);
                            }
                            this.sentences.Insert(sentenceIndex + 1, restSentence);
                        }
                    }
                    this.AdjustSentenceName();
                    this.AdjustIsEndStep();
                    if (this.ContentChanged != null)
                    {
                        this.ContentChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// 加入一個步驟。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void addStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // At StepsLimit a MessageBook message with the limit as its argument is shown and
            // nothing is appended.
            if (this.GetTotalStepCount() >= this.StepsLimit)
            {
                string[] vals = new string[] { Convert.ToString(StepsLimit) };
                string errMsg = MessageBook.GetMessage(104, vals);
                MessageBoxEx.Show(FormSingleton.MainForm, errMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                DataRow newRow = this.sentencesDataTable.NewRow();
                // The new row extends the last row's sentence, with Order one higher and Number
                // equal to the current row count. On an empty table it becomes "000", sentence 1,
                // Order 1, and "1" is added to the sentence choices.
                if (this.sentencesDataTable.Rows.Count > 0)
                {
                    DataRow currentRow = this.sentencesDataTable.Rows[this.sentencesDataTable.Rows.Count - 1];
                    int sentenceName = Convert.ToInt32(currentRow[this.sentenceNameColumn.ColumnName]);
                    int stepNum = Convert.ToInt32(currentRow[this.stepNumberColumn.ColumnName]);
                    newRow[this.numberColumn.ColumnName] = this.sentencesDataTable.Rows.Count.ToString("D3");
                    newRow[this.sentenceNameColumn.ColumnName] = sentenceName.ToString();
                    newRow[this.stepNumberColumn.ColumnName] = (stepNum + 1).ToString();
                }
                else
                {
                    newRow[this.numberColumn.ColumnName] = "000";
                    newRow[this.sentenceNameColumn.ColumnName] = 1.ToString();
                    newRow[this.stepNumberColumn.ColumnName] = 1.ToString();
                    this.sentenceNumberList.Add(1.ToString());
                }
                bool isMute = false;
                if (this.sectionNameList.Count > 0)
                {
                    newRow[this.sectionColumn.ColumnName] = this.sectionNameList[0];
                    foreach (ISection section in this.sections)
                    {
                        if (section.Name == this.sectionNameList[0])
                        {
                            isMute = section.IsMute;
                            break;
                        }
                    }
                }
                newRow[this.extensionColumn.ColumnName] = "x1";
                if (this.sections.Count > 0)
                {
                    newRow[this.lengthColumn.ColumnName] = Math.Round(this.sections[0].Length, MidpointRounding.AwayFromZero);
                }
                foreach (Pin pin in this.outputPins)
                {
                    if (isMute)
                    {
                        newRow[pin.Name] = outputPinDisableString;
                    }
                    else
                    {
                        newRow[pin.Name] = outputPinEnableString;
                    }
                }
                this.sentencesDataTable.Rows.Add(newRow);
                DefaultStep newStep = new DefaultStep();
                if (this.sectionNameList.Count > 0)
                {
                    newStep.SectionName = this.sectionNameList[0];
                    foreach (ISection section in this.sections)
                    {
                        if (section.Name == newStep.SectionName)
                        {
                            newStep.IsMute = section.IsMute;
                            break;
                        }
                    }
                }
                newStep.Extension = Quaneno.NorriTec.Core.Extensions.Extension1;
                newStep.IsEnd = true;
                foreach (Pin pin in this.outputPins)
                {
                    if (newStep.EnableOutputs.ContainsKey(pin.Name))
                    {
                        newStep.EnableOutputs[pin.Name] = !newStep.IsMute;
                    }
                    else
                    {
                        newStep.EnableOutputs.Add(pin.Name, !newStep.IsMute);
                    }
                }
                // In the model, the step joins the last sentence, whose earlier steps all lose
                // IsEnd. When the model is empty it starts a new sentence "1".
                if (this.sentences.Count > 0)
                {
                    ISentence sentence = this.sentences[this.sentences.Count - 1];
                    foreach (IStep step in sentence.Steps)
                    {
                        step.IsEnd = false;
                    }
                    sentence.Steps.Add(newStep);
                }
                else
                {
                    DefaultSentence newSentence = new DefaultSentence("1");
                    newSentence.Steps.Add(newStep);
                    this.sentences.Add(newSentence);
                }
                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
        }
        /// <summary>
        /// 加入一個序列。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void addSentenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // At SentencesLimit a MessageBook message with the limit as its argument is shown and
            // nothing is appended.
            if (this.sentences.Count >= this.SentencesLimit)
            {
                string[] vals = new string[] { Convert.ToString(SentencesLimit) };
                string errMsg = MessageBook.GetMessage(105, vals);
                MessageBoxEx.Show(FormSingleton.MainForm, errMsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                // The next sentence number is one past the last row's, and it is added to the
                // choices only when missing, so that no number is listed twice.
                int newSentenceNum = this.GetLastSentenceNumber() + 1;
                if (!this.sentenceNumberList.Contains(newSentenceNum.ToString()))
                {
                    this.sentenceNumberList.Add(newSentenceNum.ToString());
                }
                DataRow newRow = this.sentencesDataTable.NewRow();
                // The new row starts that sentence with Order 1 and a Number equal to the row
                // count; for instance, after five rows it is "005".
                if (this.sentencesDataTable.Rows.Count > 0)
                {
                    int lastSentenceNum = Convert.ToInt32(this.sentencesDataTable.Rows[this.sentencesDataTable.Rows.Count - 1][this.sentenceNameColumn.ColumnName]);
                    newRow[this.numberColumn.ColumnName] = this.sentencesDataTable.Rows.Count.ToString("D3");
                    newRow[this.sentenceNameColumn.ColumnName] = (lastSentenceNum + 1).ToString();
                    newRow[this.stepNumberColumn.ColumnName] = 1.ToString();
                }
                else
                {
                    newRow[this.numberColumn.ColumnName] = "000";
                    newRow[this.sentenceNameColumn.ColumnName] = 1.ToString();
                    newRow[this.stepNumberColumn.ColumnName] = 1.ToString();
                }
                bool isMute = false;
                if (this.sectionNameList.Count > 0)
                {
                    newRow[this.sectionColumn.ColumnName] = this.sectionNameList[0];
                    foreach (ISection section in this.sections)
                    {
                        if (section.Name == this.sectionNameList[0])
                        {
                            isMute = section.IsMute;
                            break;
                        }
                    }
                }
                newRow[this.extensionColumn.ColumnName] = "x1";
                if (this.sections.Count > 0)
                {
                    newRow[this.lengthColumn.ColumnName] = Math.Round(this.sections[0].Length, MidpointRounding.AwayFromZero);
                }
                foreach (Pin pin in this.outputPins)
                {
                    if (isMute)
                    {
                        newRow[pin.Name] = outputPinDisableString;
                    }
                    else
                    {
                        newRow[pin.Name] = outputPinEnableString;
                    }
                }
                this.sentencesDataTable.Rows.Add(newRow);
                // The model sentence is named from the model's count plus 1, which equals the
                // table's number while both are numbered consecutively.
                DefaultSentence newSentence = new DefaultSentence((this.sentences.Count + 1).ToString());
                DefaultStep step = new DefaultStep();
                if (this.sectionNameList.Count > 0)
                {
                    step.SectionName = this.sectionNameList[0];
                    foreach (ISection section in this.sections)
                    {
                        if (section.Name == step.SectionName)
                        {
                            step.IsMute = section.IsMute;
                            break;
                        }
                    }
                }
                step.Extension = Quaneno.NorriTec.Core.Extensions.Extension1;
                step.IsEnd = true;
                foreach (Pin pin in this.outputPins)
                {
                    if (step.EnableOutputs.ContainsKey(pin.Name))
                    {
                        step.EnableOutputs[pin.Name] = !step.IsMute;
                    }
                    else
                    {
                        step.EnableOutputs.Add(pin.Name, !step.IsMute);
                    }
                }
                newSentence.Steps.Add(step);
                this.sentences.Add(newSentence);
                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }

        }
        /// <summary>
        /// Opening事件 - 右鍵選單開啟時。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">取消事件參數。</param>
        private void popMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Adding or inserting a sentence also adds a step, so those items are disabled at the
            // step limit too; for example, with StepsLimit 10 and 10 steps, all four add and
            // insert items are off. The remove items are off when there are no steps, and Clear is
            // never changed here.
            int totalStepCount = this.GetTotalStepCount();
            if (totalStepCount >= this.StepsLimit)
            {
                this.addStepToolStripMenuItem.Enabled = false;
                this.insertStepToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.addStepToolStripMenuItem.Enabled = true;
                this.insertStepToolStripMenuItem.Enabled = true;
            }
            if (this.sentences.Count >= this.SentencesLimit)
            {
                this.addSentenceToolStripMenuItem.Enabled = false;
                this.insertSentenceToolStripMenuItem.Enabled = false;
            }
            else if (totalStepCount >= this.StepsLimit)
            {
                this.addSentenceToolStripMenuItem.Enabled = false;
                this.insertSentenceToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.addSentenceToolStripMenuItem.Enabled = true;
                this.insertSentenceToolStripMenuItem.Enabled = true;
            }
            if (totalStepCount <= 0)
            {
                this.removeSentenceToolStripMenuItem.Enabled = false;
                this.removeStepToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.removeSentenceToolStripMenuItem.Enabled = true;
                this.removeStepToolStripMenuItem.Enabled = true;
            }
        }
        /// <summary>
        /// 初始化右鍵選單。
        /// </summary>
        private void InitializeContextMenuStrip()
        {
            // The menu font is Arial bold, at the size the grid's font has when the constructor
            // runs.
            popMenu = new ContextMenuStrip();
            popMenu.Font = new System.Drawing.Font("Arial", this.Font.Size, System.Drawing.FontStyle.Bold);
            addSentenceToolStripMenuItem = new ToolStripMenuItem("Add Sentence");
            addSentenceToolStripMenuItem.Name = "addSentenceToolStripMenuItem";
            addSentenceToolStripMenuItem.Click += this.addSentenceToolStripMenuItem_Click;
            addStepToolStripMenuItem = new ToolStripMenuItem("Add Step");
            addStepToolStripMenuItem.Name = "addStepToolStripMenuItem";
            addStepToolStripMenuItem.Click += this.addStepToolStripMenuItem_Click;
            insertSentenceToolStripMenuItem = new ToolStripMenuItem("Insert Sentence");
            insertSentenceToolStripMenuItem.Name = "insertSentenceToolStripMenuItem";
            // The Insert Sentence item runs insertSentenceToolStripMenuItem_Click2, which inserts
            // in front of the current sentence.
            insertSentenceToolStripMenuItem.Click += insertSentenceToolStripMenuItem_Click2;
            insertStepToolStripMenuItem = new ToolStripMenuItem("Insert Step");
            insertStepToolStripMenuItem.Name = "insertStepToolStripMenuItem";
            insertStepToolStripMenuItem.ShortcutKeyDisplayString = "Insert";
            insertStepToolStripMenuItem.ShortcutKeys = Keys.Insert;
            insertStepToolStripMenuItem.Click += this.insertStepToolStripMenuItem_Click;
            removeSentenceToolStripMenuItem = new ToolStripMenuItem("Remove Sentence");
            removeSentenceToolStripMenuItem.Name = "removeSentenceToolStripMenuItem";
            removeSentenceToolStripMenuItem.Click += this.RemoveSentenceToolStripMenuItem_Click;
            removeStepToolStripMenuItem = new ToolStripMenuItem("Remove Step");
            removeStepToolStripMenuItem.Name = "removeStepToolStripMenuItem";
            removeStepToolStripMenuItem.ShortcutKeyDisplayString = "Delete";
            removeStepToolStripMenuItem.ShortcutKeys = Keys.Delete;
            removeStepToolStripMenuItem.Click += this.removeStepToolStripMenuItem_Click;
            clearToolStripMenuItem = new ToolStripMenuItem("Clear");
            clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            clearToolStripMenuItem.Click += this.clearToolStripMenuItem_Click;
            ToolStripMenuItem importToolStripMenuItem = new ToolStripMenuItem("Import...");
            importToolStripMenuItem.Name = "importToolStripMenuItem";
            importToolStripMenuItem.Click += this.ImportToolStripMenuItem_Click;
            ToolStripMenuItem exportToolStripMenuItem = new ToolStripMenuItem("Export...");
            exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            exportToolStripMenuItem.Click += this.ExportToolStripMenuItem_Click;
            // Items fall into three groups separated by separators: step actions, then sentence
            // actions, then Clear.
            this.popMenu.Items.Add(addStepToolStripMenuItem);
            this.popMenu.Items.Add(insertStepToolStripMenuItem);
            this.popMenu.Items.Add(removeStepToolStripMenuItem);
            this.popMenu.Items.Add(new ToolStripSeparator());
            this.popMenu.Items.Add(addSentenceToolStripMenuItem);
            this.popMenu.Items.Add(insertSentenceToolStripMenuItem);
            this.popMenu.Items.Add(removeSentenceToolStripMenuItem);
            this.popMenu.Items.Add(new ToolStripSeparator());
            this.popMenu.Items.Add(clearToolStripMenuItem);
            this.popMenu.Opening += popMenu_Opening;
            // Assigning ContextMenuStrip makes the grid show this menu on a right-click.
            this.ContextMenuStrip = popMenu;
        }
        /// <summary>
        /// 輸入序列表格資料。
        /// </summary>
        /// <param name="Sentences">序列集合。</param>
        /// <param name="OutputPins">輸出接腳集合。</param>
        /// <param name="Sections">區段集合。</param>
        private void ImportSentences(List<ISentence> Sentences, List<Pin> OutputPins, List<ISection> Sections)
        {
            // this.sentences is emptied and refilled in place rather than replaced, so it must
            // already have been set by LoadSentences. When it is the list LoadSentences received,
            // that caller's list changes too.
            this.sentences.Clear();
            this.sentences.AddRange(Sentences);
            this.sections = Sections;
            this.outputPins = OutputPins;

            int id = 1;
            this.sentencesDataTable = new DataTable();
            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.numberColumn = new DataColumn();
            this.numberColumn.DataType = System.Type.GetType("System.String");
            this.numberColumn.ColumnName = "Number";
            this.numberColumn.AutoIncrement = false;
            this.numberColumn.Caption = "Number";
            this.numberColumn.ReadOnly = false;
            this.numberColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.numberColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.sentenceNameColumn = new DataColumn();
            this.sentenceNameColumn.DataType = System.Type.GetType("System.String");
            this.sentenceNameColumn.ColumnName = "Sentence";
            this.sentenceNameColumn.AutoIncrement = false;
            this.sentenceNameColumn.Caption = "Sentence";
            this.sentenceNameColumn.ReadOnly = false;
            this.sentenceNameColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.sentenceNameColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.stepNumberColumn = new DataColumn();
            // Order is the only Int32 column; every other column, the pin columns included, holds
            // strings.
            this.stepNumberColumn.DataType = System.Type.GetType("System.Int32");
            this.stepNumberColumn.ColumnName = "Order";
            this.stepNumberColumn.AutoIncrement = false;
            this.stepNumberColumn.Caption = "Order";
            this.stepNumberColumn.ReadOnly = false;
            this.stepNumberColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.stepNumberColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.sectionColumn = new DataColumn();
            this.sectionColumn.DataType = System.Type.GetType("System.String");
            this.sectionColumn.ColumnName = "Section";
            this.sectionColumn.AutoIncrement = false;
            this.sectionColumn.Caption = "Section";
            this.sectionColumn.ReadOnly = false;
            this.sectionColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.sectionColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.extensionColumn = new DataColumn();
            this.extensionColumn.DataType = System.Type.GetType("System.String");
            this.extensionColumn.ColumnName = "Extension";
            this.extensionColumn.AutoIncrement = false;
            this.extensionColumn.Caption = "Extension";
            this.extensionColumn.ReadOnly = false;
            this.extensionColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.extensionColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.lengthColumn = new DataColumn();
            this.lengthColumn.DataType = System.Type.GetType("System.String");
            this.lengthColumn.ColumnName = "Length";
            this.lengthColumn.AutoIncrement = false;
            this.lengthColumn.Caption = "Length";
            this.lengthColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.lengthColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            foreach (Pin pin in OutputPins)
            {
                // Pin columns are named by pin.Name, which is how rows, handlers and the grid
                // columns address them; the caption shows pin.Text.
                DataColumn pinColumn = new DataColumn();
                pinColumn.DataType = System.Type.GetType("System.String");
                pinColumn.ColumnName = pin.Name;
                pinColumn.AutoIncrement = false;
                pinColumn.Caption = pin.Text;
                pinColumn.ReadOnly = false;
                pinColumn.Unique = false;
                this.sentencesDataTable.Columns.Add(pinColumn);
            }

            // Rows are numbered from the position of each sentence and step, not from the
            // sentences' own names: sentence i gets Sentence i+1 and step j gets Order j+1.
            for (int i = 0; i < Sentences.Count; i++)
            {
                ISentence sentence = Sentences[i];
                for (int j = 0; j < sentence.Steps.Count; j++)
                {
                    IStep step = sentence.Steps[j];
                    DataRow row = this.sentencesDataTable.NewRow();
                    row[this.numberColumn.ColumnName] = id.ToString("D3");
                    row[this.sentenceNameColumn.ColumnName] = (i + 1).ToString();
                    row[this.stepNumberColumn.ColumnName] = (j + 1).ToString();
                    row[this.sectionColumn.ColumnName] = step.SectionName;
                    // An extension outside these four cases leaves the cell empty, which
                    // ConvertStringToExtension later reads as Extension1.
                    switch (step.Extension)
                    {
                        case Extensions.Extension1:
                            row[this.extensionColumn.ColumnName] = "x1";
                            break;
                        case Extensions.Extension2:
                            row[this.extensionColumn.ColumnName] = "x2";
                            break;
                        case Extensions.Extension4:
                            row[this.extensionColumn.ColumnName] = "x4";
                            break;
                        case Extensions.Extension8:
                            row[this.extensionColumn.ColumnName] = "x8";
                            break;
                    }
                    bool isFind = false;
                    bool IsMute = false;
                    foreach (ISection section in Sections)
                    {
                        if (section.Name == step.SectionName)
                        {
                            // Length is rounded half away from zero, so a section length of 12.5
                            // shows as 13.
                            row[this.lengthColumn.ColumnName] = Math.Round(section.Length, MidpointRounding.AwayFromZero);
                            isFind = true;
                            IsMute = section.IsMute;
                            break;
                        }
                    }
                    // A step whose section is not in Sections loses its section name in the model
                    // as well as the table, and all its outputs are turned off; a mute section
                    // also turns all outputs off.
                    if (!isFind)
                    {
                        step.SectionName = string.Empty;
                        row[sectionColumn] = string.Empty;

                        foreach (Pin pin in this.outputPins)
                        {
                            step.EnableOutputs[pin.Name] = false;
                            row[pin.Name] = outputPinDisableString;
                        }
                    }
                    else
                    {
                        foreach (Pin pin in this.outputPins)
                        {
                            if (IsMute)
                            {
                                step.EnableOutputs[pin.Name] = false;
                                row[pin.Name] = outputPinDisableString;
                            }
                            else
                            {
                                // Otherwise each pin's state is read from the step by pin name, so
                                // each step is expected to have an entry for every pin.
                                bool enable = step.EnableOutputs[pin.Name];
                                string enableString = ConvertOutputPinEnableToString(enable);
                                row[pin.Name] = enableString;
                            }
                        }
                    }
                    this.sentencesDataTable.Rows.Add(row);
                    id++;
                }
            }
            // AutoGenerateColumns is off while DataSource is set, so the grid does not add a
            // column per table column. InitializeDataGridViewContent adds the bound columns, and
            // the flag is then turned back on. Here the grid is bound to the table directly.
            this.AutoGenerateColumns = false;
            this.DataSource = this.sentencesDataTable;
            this.InitializeDataGridViewContent(Sentences, OutputPins, Sections);
            this.AutoGenerateColumns = true;
        }
        /// <summary>
        /// ImportToolStripMenuItem_Click事件 - 導入表單。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void ImportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The expected CSV, as written by Export, has a version line, an IC line naming an
            // IcSeries value, a header of pin labels, and then one line per step. Any of the first
            // three lines that does not match shows "This file is not supported." and stops.
            OpenFileDialog diagLoad = new OpenFileDialog();
            diagLoad.Filter = string.Format("|{0}", "*.csv");
            diagLoad.Title = "Import";
            if (diagLoad.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    using (StreamReader sr = new StreamReader(diagLoad.FileName, Encoding.UTF8))
                    {
                        char[] spc = new char[] { ',' };
                        string line0 = sr.ReadLine();
                        if ((line0 == string.Empty) || (line0 == ""))
                        {
                            string msg = "This file is not supported.";
                            MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        else
                        {
                            string[] data1 = line0.Split(spc, StringSplitOptions.RemoveEmptyEntries);
                            // The version line must split into exactly two non-empty fields, and
                            // the second must start with the prefix that Export writes.
                            if ((data1.Length != 2) || (!data1[1].StartsWith("Q-Light")))
                            {
                                string msg = "This file is not supported.";
                                MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                            else
                            {
                                string ver = data1[1];
                            }
                        }
                        string line1 = sr.ReadLine();
                        if ((line1 == string.Empty) || (line1 == ""))
                        {
                            string msg = "This file is not supported.";
                            MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        else
                        {
                            string[] data2 = line1.Split(spc, StringSplitOptions.RemoveEmptyEntries);
                            if (data2.Length != 2)
                            {
                                string msg = "This file is not supported.";
                                MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                            else
                            {
                                string strIC = data2[1];
                                IcSeries icSeries = IcSeries.NY1B007A;
                                // The IC field must be the name of an IcSeries value, or the file
                                // is rejected.
                                if (!Enum.TryParse<IcSeries>(strIC, out icSeries))
                                {
                                    string msg = "This file is not supported.";
                                    MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    return;
                                }
                            }
                        }
                        string line2 = sr.ReadLine();
                        if ((line2 == string.Empty) || (line2 == ""))
                        {
                            string msg = "This file is not supported.";
                            MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        // The fixed leading headers are removed, and each remaining label is
                        // turned into a pin name through ChipSpecification.GetPinName, keeping
                        // header order.
                        string[] data3 = line2.Replace("Sentence,Section,Extension,", "").Split(spc, StringSplitOptions.RemoveEmptyEntries);
                        List<string> pinNameList = new List<string>();
                        foreach (string pinStr in data3)
                        {
                            string pinName = ChipSpecification.GetPinName(pinStr);
                            pinNameList.Add(pinName);
                        }
                        List<ISentence> sentences = new List<ISentence>();
                        string tmpLine = string.Empty;
                        while ((tmpLine = sr.ReadLine()) != null)
                        {
                            // Empty fields are dropped by the split, and lines with fewer than
                            // three fields are skipped.
                            string[] data = tmpLine.Split(spc, StringSplitOptions.RemoveEmptyEntries);
                            if (data.Length >= 3)
                            {
                                string sentence = data[0];
                                string section = data[1];
                                string extension = data[2];
                                DefaultStep step = new DefaultStep();
                                step.Extension = this.ConvertStringToExtension(extension);
                                step.SectionName = section;
                                foreach (ISection sec in this.sections)
                                {
                                    if (sec.Name == step.SectionName)
                                    {
                                        step.IsMute = sec.IsMute;
                                        break;
                                    }
                                }
                                // Fields from the fourth onward are read as booleans in header
                                // order. Values for pins that the new step has no entry for are
                                // dropped, and a field that is not a boolean throws and ends the
                                // import in the catch below.
                                for (int i = 3; i < data.Length; i++)
                                {
                                    bool enable = Convert.ToBoolean(data[i]);
                                    string pinName = pinNameList[i - 3];
                                    if (step.EnableOutputs.ContainsKey(pinName))
                                    {
                                        step.EnableOutputs[pinName] = enable;
                                    }
                                }
                                // Consecutive lines with the same sentence field form one
                                // sentence, and the first sentence is named "1". Example: fields
                                // 1, 1, 2, 1 give three sentences of 2, 1 and 1 steps, renamed
                                // "1", "2", "3" below.
                                if (sentences.Count > 0)
                                {
                                    ISentence lastSentence = sentences[sentences.Count - 1];
                                    if (lastSentence.Name == sentence)
                                    {
                                        lastSentence.Steps.Add(step);
                                    }
                                    else
                                    {
                                        DefaultSentence newSentence = new DefaultSentence(sentence);
                                        newSentence.Steps.Add(step);
                                        sentences.Add(newSentence);
                                    }
                                }
                                else
                                {
                                    DefaultSentence newSentence = new DefaultSentence("1");
                                    newSentence.Steps.Add(step);
                                    sentences.Add(newSentence);
                                }
                            }
                        }
                        // Every imported sentence is renamed to its position, and its last step is
                        // marked as the end.
                        for (int i = 0; i < sentences.Count; i++)
                        {
                            ISentence sentence = sentences[i];
                            string expectedName = (i + 1).ToString();
                            if (sentence.Name != expectedName)
                            {
                                sentence.Name = expectedName;
                            }
                            if (sentence.Steps.Count > 0)
                            {
                                sentence.Steps[sentence.Steps.Count - 1].IsEnd = true;
                            }
                        }
                        // ImportSentences replaces the model and the table, using the pins and
                        // sections already loaded.
                        this.ImportSentences(sentences, this.outputPins, this.sections);
                        if (this.ContentChanged != null)
                        {
                            this.ContentChanged(this, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception raised before ImportSentences runs, such as one from a field
                    // that is not a boolean, is shown in a message box and leaves the current
                    // content unchanged.
                    string msg = ex.Message;
                    MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }

        }
        /// <summary>
        /// Click事件 - 導出表單。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void ExportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Writes the layout that Import reads: a version line, an IC line from the current
            // project's IcName, a header of pin labels, and then for each row its Sentence,
            // Section and Extension followed by one boolean per pin.
            SaveFileDialog diagSave = new SaveFileDialog();
            diagSave.Filter = string.Format("|{0}", "*.csv");
            diagSave.FileName = "SentenceTable_1";
            diagSave.Title = "Export";
            if (diagSave.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    using (StreamWriter sw = new StreamWriter(diagSave.FileName, false, Encoding.UTF8))
                    {
                        // The second field of the version line starts with the prefix that Import
                        // checks.
                        string versionText = "Q-Light 1.76 [Build 230823.00]";
                        string stateStr = "Version," + versionText;
                        sw.WriteLine(stateStr);
                        IcSeries icSeriesSeries = ProjectServices.CurrentProject.IcName;
                        string icSeries = icSeriesSeries.ToString();
                        icSeries = "IC," + icSeries;
                        sw.WriteLine(icSeries);
                        string pinTitle = "Sentence,Section,Extension,";
                        // Pin labels are joined by commas, with no comma after the last one.
                        foreach (Pin pin in this.outputPins)
                        {
                            pinTitle += pin.Text;
                            if (this.outputPins.IndexOf(pin) != (this.outputPins.Count - 1))
                            {
                                pinTitle += ",";
                            }
                        }
                        sw.WriteLine(pinTitle);
                        foreach (DataRow row in this.sentencesDataTable.Rows)
                        {
                            string numberText = row[this.numberColumn].ToString().PadLeft(4, '0');
                            string sentence = row[this.sentenceNameColumn].ToString();
                            string step = row[this.stepNumberColumn].ToString();
                            string section = row[this.sectionColumn].ToString();
                            string extension = row[this.extensionColumn].ToString();
                            string rowStr = sentence + "," + section + "," + extension +",";
                            foreach (Pin pin in this.outputPins)
                            {
                                string pinEnable = row[pin.Name].ToString();
                                // Each pin cell is written as "True" or "False", which
                                // Convert.ToBoolean reads back on import.
                                bool enable = this.ConvertOutputPinEnable(pinEnable);
                                rowStr += enable.ToString();
                                if (this.outputPins.IndexOf(pin) != (this.outputPins.Count - 1))
                                {
                                    rowStr += ",";
                                }
                            }
                            sw.WriteLine(rowStr);
                        }
                        sw.Flush();
                    }
                }
                catch (Exception ex)
                {
                    // Any write error is shown in a message box.
                    string msg = ex.Message;
                    MessageBoxEx.Show(FormSingleton.MainForm, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
        /// <summary>
        /// 建構子。
        /// </summary>
        public EditSentenceDataGridView()
        {
            // Users cannot add rows directly; rows are created only by the handlers, which keeps
            // Number, Sentence and Order consistent.
            base.AllowUserToAddRows = false;
            base.AllowUserToResizeRows = false;
            base.BorderStyle = BorderStyle.None;
            base.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            base.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            base.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.ForeColor = System.Drawing.Color.DarkRed;
            base.RowHeadersVisible = false;
            // Copies leave out header text, so copying a single cell puts just its value on the
            // clipboard.
            base.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            base.MultiSelect = true;
            this.CellValueChanged += this.EditSentenceDataGridView_CellValueChanged;
            this.CellBeginEdit += this.EditSentenceDataGridView_CellBeginEdit;
            this.CellEndEdit += this.EditSentenceDataGridView_CellEndEdit;
            this.ColumnAdded += this.EditSentenceDataGridView_ColumnAdded;
            this.DataError += this.EditSentenceDataGridView_DataError;
            this.EditingControlShowing += this.EditSentenceDataGridView_EditingControlShowing;
            this.KeyDown += this.EditSentenceDataGridView_KeyDown;
            // The context menu is built here, before the lists below exist; its handlers use those
            // lists only when they run.
            InitializeContextMenuStrip();

            // sentenceNumberList starts empty; the table, columns, model and binding source are
            // created later by LoadSentences.
            this.sentenceNumberList = new List<string>();
            this.sectionNameList = new List<string>();
            this.extensionStringList = new List<string>();
            this.extensionStringList.Add("x1");
            this.extensionStringList.Add("x2");
            this.extensionStringList.Add("x4");
            this.extensionStringList.Add("x8");
            this.outputPinStatusList = new List<string>();
            this.outputPinStatusList.Add(outputPinEnableString);
            this.outputPinStatusList.Add(outputPinDisableString);
        }
        /// <summary>
        /// 預覽this的行為。
        /// </summary>
        /// <param name="m">訊息。</param>
        /// <returns>預覽結果。</returns>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Returning false without calling the base skips the base preview handling and reports
            // every previewed key message as not processed.
            return false;
        }
        /// <summary>
        /// EditingControlShowing 事件 - 選單內容箝定。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">編輯語意變更事件參數。</param>
        private void EditSentenceDataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses one editing control for many cells, so the handler is removed before
            // it is added, keeping a single subscription.
            DataGridViewComboBoxEditingControl editComboBox = e.Control as DataGridViewComboBoxEditingControl;
            if (editComboBox != null)
            {
                editComboBox.DropDownClosed -= this.EditingCtrl_DropDownClosed;
                editComboBox.DropDownClosed += this.EditingCtrl_DropDownClosed;
            }
        }
        /// <summary>
        /// EditingCtrl_DropDownClosed事件 - 選單結束時。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件參數。</param>
        private void EditingCtrl_DropDownClosed(object sender, EventArgs e)
        {
            // EndEdit commits the chosen value. If the table already holds the combo's text, the
            // edit has reached the table and nothing more is done here.
            EndEdit();
            DataGridViewComboBoxEditingControl cbCtrl = sender as DataGridViewComboBoxEditingControl;
            if (cbCtrl != null)
            {
                if (CurrentCell != null)
                {
                    int colIndex = CurrentCell.ColumnIndex;
                    int rowIndex = CurrentCell.RowIndex;
                    DataRow currentRow = sentencesDataTable.Rows[rowIndex];
                    object[] orgObjects = currentRow.ItemArray;
                    if (orgObjects[colIndex].ToString() == cbCtrl.EditingControlFormattedValue.ToString())
                    {
                        return;
                    }
                    // Otherwise the row is replaced at the same index by a copy that carries the
                    // combo's value. The current cell is then restored, and SetCurrentCellContent
                    // applies the model updates for that cell.
                    DataRow newRow = sentencesDataTable.NewRow();
                    for (int i = 0; i < orgObjects.Length; i++)
                    {
                        newRow[i] = orgObjects[i];
                    }
                    newRow[CurrentCell.ColumnIndex] = cbCtrl.EditingControlFormattedValue;
                    sentencesDataTable.Rows.RemoveAt(rowIndex);
                    sentencesDataTable.Rows.InsertAt(newRow, rowIndex);
                    CurrentCell = Rows[rowIndex].Cells[colIndex];
                    SetCurrentCellContent(colIndex, rowIndex);
                }
            }
        }
        /// <summary>
        /// 設定目前儲存格的值。
        /// </summary>
        /// <param name="columnIndex">欄位索引。</param>
        /// <param name="rowIndex">列索引。</param>
        private void SetCurrentCellContent(int columnIndex, int rowIndex)
        {


            // Applies to the model the change now held in the table cell at columnIndex and
            // rowIndex, following the same steps as CellValueChanged. rowIndex must lie inside the
            // table, since it is not checked here.
            DataRow row = this.sentencesDataTable.Rows[rowIndex];
            string txtSentenceName = row[this.sentenceNameColumn].ToString();
            int sentenceNum = Convert.ToInt32(txtSentenceName);
            int stepNum = Convert.ToInt32(row[this.stepNumberColumn].ToString());
            int stepIndex = stepNum - 1;
            int sentenceIndex = this.sentencesDataTable.Columns.IndexOf(this.sentenceNameColumn);
            int rowIndex2;
            // For a Sentence change, a first step joins the sentence before it, and a later step
            // moves, together with the steps after it, to the start of the next sentence.
            if (columnIndex == sentenceIndex)
            {
                int firstDisIndex = this.FirstDisplayedScrollingRowIndex;
                if (stepNum == 1)
                {
                    // rowIndex2 first holds the Order of the row above, the last step of the
                    // sentence being joined.
                    rowIndex2 = Convert.ToInt32(this.sentencesDataTable.Rows[rowIndex - 1][this.stepNumberColumn].ToString());
                    row[this.stepNumberColumn] = (rowIndex2 + 1).ToString();
                    bool oldSentenceGone = true;
                    for (int i = rowIndex + 1; i < this.sentencesDataTable.Rows.Count; i++)
                    {
                        DataRow nextRow = this.sentencesDataTable.Rows[i];
                        if (Convert.ToInt32(nextRow[this.sentenceNameColumn].ToString()) != (sentenceNum + 1))
                        {
                            break;
                        }
                        int stepNumber = Convert.ToInt32(nextRow[this.stepNumberColumn].ToString());
                        nextRow[this.stepNumberColumn] = (stepNumber - 1).ToString();
                        oldSentenceGone = false;
                    }
                    if (oldSentenceGone)
                    {
                        this.ShiftSentenceNumber(rowIndex + 1, -1);
                        if (this.sentenceNumberList.Count > 0)
                        {
                            this.sentenceNumberList.RemoveAt(this.sentenceNumberList.Count - 1);
                        }
                    }
                    this.AdjustStepSentenceOrder(rowIndex);
                    this.bindingSrc.ResetBindings(true);
                    string oldSentenceName = (sentenceNum + 1).ToString();
                    foreach (ISentence sentence in this.sentences)
                    {
                        if (sentence.Name == oldSentenceName)
                        {
                            IStep step = null;
                            if (sentence.Steps.Count > 0)
                            {
                                step = sentence.Steps[0];
                                sentence.Steps.RemoveAt(0);
                            }
                            if (step != null)
                            {
                                int sentencePosition = this.sentences.IndexOf(sentence);
                                if ((sentencePosition - 1) >= 0)
                                {
                                    this.sentences[sentencePosition - 1].Steps.Add(step);
                                }
                            }
                            if (sentence.Steps.Count <= 0)
                            {
                                this.sentences.Remove(sentence);
                            }
                            break;
                        }
                    }
                    this.AdjustSentenceName();
                    this.AdjustIsEndStep();
                }
                else
                {
                    int newStepNum = 1;
                    row[this.stepNumberColumn] = newStepNum.ToString();
                    newStepNum++;
                    this.sentencesDataTable.Columns.IndexOf(this.sentenceNameColumn);
                    this.sentencesDataTable.Columns.IndexOf(this.stepNumberColumn);
                    for (int j = rowIndex + 1; j < this.sentencesDataTable.Rows.Count; j++)
                    {
                        DataRow nextRow = this.sentencesDataTable.Rows[j];
                        if (Convert.ToInt32(nextRow[this.sentenceNameColumn].ToString()) != (sentenceNum - 1))
                        {
                            break;
                        }
                        nextRow[this.sentenceNameColumn] = txtSentenceName;
                        nextRow[this.stepNumberColumn] = newStepNum.ToString();
                        newStepNum++;
                    }
                    this.AdjustStepSentenceOrder(rowIndex);
                    this.bindingSrc.ResetBindings(true);
                    string oldSentenceName = (sentenceNum - 1).ToString();
                    foreach (ISentence oldSentence in this.sentences)
                    {
                        if (oldSentence.Name == oldSentenceName)
                        {
                            List<IStep> movedSteps = new List<IStep>();
                            int index = stepNum - 1;
                            for (int k = index; k < oldSentence.Steps.Count; k++)
                            {
                                movedSteps.Add(oldSentence.Steps[k]);
                            }
                            oldSentence.Steps.RemoveRange(index, oldSentence.Steps.Count - index);
                            int oldSentenceIndex = this.sentences.IndexOf(oldSentence);
                            if ((oldSentenceIndex + 1) < this.sentences.Count)
                            {
                                this.sentences[oldSentenceIndex + 1].Steps.InsertRange(0, movedSteps);
                            }
                            else
                            {
                                DefaultSentence sentence = new DefaultSentence((oldSentenceIndex + 1 + 1).ToString());
                                sentence.Steps.AddRange(movedSteps);
                                this.sentences.Add(sentence);
                            }
                            if (oldSentence.Steps.Count <= 0)
                            {
                                this.sentences.Remove(oldSentence);
                            }
                            this.AdjustSentenceName();
                            this.AdjustIsEndStep();
                            break;
                        }
                    }
                }
                if ((rowIndex >= 0) && (rowIndex < this.Rows.Count))
                {
                    this.CurrentCell = this.Rows[rowIndex].Cells[1];
                }
                if ((firstDisIndex >= 0) && (firstDisIndex < this.Rows.Count))
                {
                    this.FirstDisplayedScrollingRowIndex = firstDisIndex;
                }
                if (this.ContentChanged != null)
                {
                    this.ContentChanged(this, null);
                }
            }
            // rowIndex2 is then reused to hold the Section column's index.
            rowIndex2 = this.sentencesDataTable.Columns.IndexOf(this.sectionColumn);
            if (columnIndex == rowIndex2)
            {
                string sectionName = row[this.sectionColumn].ToString();
                foreach (ISentence sentence in this.sentences)
                {
                    if (sentence.Name == txtSentenceName)
                    {
                        if (stepIndex >= sentence.Steps.Count)
                        {
                            break;
                        }
                        sentence.Steps[stepIndex].SectionName = sectionName;
                        string extensionText = row[this.extensionColumn].ToString();
                        sentence.Steps[stepIndex].Extension = this.ConvertStringToExtension(extensionText);
                        foreach (ISection section in this.sections)
                        {
                            if (section.Name == sectionName)
                            {
                                string lengthText = row[this.lengthColumn].ToString();
                                if (lengthText != section.Length.ToString())
                                {
                                    row[this.lengthColumn] = section.Length.ToString();
                                }
                                // For a mute section, MuteLength is also set to the section's
                                // length and all outputs are turned off.
                                if (section.IsMute)
                                {
                                    if (!sentence.Steps[stepIndex].IsMute)
                                    {
                                        sentence.Steps[stepIndex].IsMute = true;
                                    }
                                    sentence.Steps[stepIndex].MuteLength = section.Length;
                                    foreach (Pin pin in this.outputPins)
                                    {
                                        row[pin.Name] = outputPinDisableString;
                                    }
                                    IStep muteStep = sentence.Steps[stepIndex];
                                    string[] mutedOutputNames = new string[muteStep.EnableOutputs.Keys.Count];
                                    muteStep.EnableOutputs.Keys.CopyTo(mutedOutputNames, 0);
                                    foreach (string mutedOutputName in mutedOutputNames)
                                    {
                                        muteStep.EnableOutputs[mutedOutputName] = false;
                                    }
                                    break;
                                }
                                if (sentence.Steps[stepIndex].IsMute)
                                {
                                    sentence.Steps[stepIndex].IsMute = false;
                                }
                                foreach (Pin pin in this.outputPins)
                                {
                                    row[pin.Name] = outputPinEnableString;
                                }
                                IStep step = sentence.Steps[stepIndex];
                                string[] outputNames = new string[step.EnableOutputs.Keys.Count];
                                step.EnableOutputs.Keys.CopyTo(outputNames, 0);
                                foreach (string outputName in outputNames)
                                {
                                    bool isCurrentPin = false;
                                    foreach (Pin outputPin in this.outputPins)
                                    {
                                        if (outputPin.Name == outputName)
                                        {
                                            isCurrentPin = true;
                                            break;
                                        }
                                    }
                                    if (isCurrentPin)
                                    {
                                        step.EnableOutputs[outputName] = true;
                                    }
                                    else
                                    {
                                        step.EnableOutputs[outputName] = false;
                                    }
                                }
                                break;
                            }
                        }
                        if (this.ContentChanged != null)
                        {
                            this.ContentChanged(this, null);
                        }
                        break;
                    }
                }
            }
            rowIndex2 = this.sentencesDataTable.Columns.IndexOf(this.extensionColumn);
            if (columnIndex == rowIndex2)
            {
                // An Extension change converts the cell text and stores it on the matching model
                // step.
                string extensionText = row[this.extensionColumn].ToString();
                Extensions extension = this.ConvertStringToExtension(extensionText);
                foreach (ISentence sentence in this.sentences)
                {
                    if (sentence.Name == txtSentenceName)
                    {
                        if (stepIndex >= sentence.Steps.Count)
                        {
                            break;
                        }
                        sentence.Steps[stepIndex].Extension = extension;
                        if (this.ContentChanged != null)
                        {
                            this.ContentChanged(this, null);
                        }
                        break;
                    }
                }
            }
            // A pin change sets the step's entry for that pin, then the method ends.
            foreach (Pin pin in this.outputPins)
            {
                int pinColumnIndex = this.sentencesDataTable.Columns.IndexOf(pin.Name);
                if ((pinColumnIndex != -1) && (columnIndex == pinColumnIndex))
                {
                    string enableText = row[pin.Name].ToString();
                    bool enable = this.ConvertOutputPinEnable(enableText);
                    foreach (ISentence sentence in this.sentences)
                    {
                        if (sentence.Name == txtSentenceName)
                        {
                            if (stepIndex >= sentence.Steps.Count)
                            {
                                break;
                            }
                            sentence.Steps[stepIndex].EnableOutputs[pin.Name] = enable;
                            if (this.ContentChanged != null)
                            {
                                this.ContentChanged(this, null);
                            }
                            return;
                        }
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// 使用序列集合來初始化編輯項目的DataGridView。
        /// </summary>
        /// <param name="Sentences">序列集合。</param>
        /// <param name="OutputPins">輸出接腳集合。</param>
        /// <param name="Sections">區段集合。</param>
        public void LoadSentences(List<ISentence> Sentences, List<Pin> OutputPins, List<ISection> Sections)
        {
            // The given list becomes the model without being copied, so every grid edit also
            // changes the caller's list; the table and binding source are built anew on each call.
            this.sentences = Sentences;
            this.sections = Sections;
            this.outputPins = OutputPins;

            // Numbers start at "000" and follow row order.
            int id = 0;
            this.sentencesDataTable = new DataTable();
            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.numberColumn = new DataColumn();
            this.numberColumn.DataType = System.Type.GetType("System.String");
            this.numberColumn.ColumnName = "Number";
            this.numberColumn.AutoIncrement = false;
            this.numberColumn.Caption = "Number";
            this.numberColumn.ReadOnly = false;
            this.numberColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.numberColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.sentenceNameColumn = new DataColumn();
            this.sentenceNameColumn.DataType = System.Type.GetType("System.String");
            this.sentenceNameColumn.ColumnName = "Sentence";
            this.sentenceNameColumn.AutoIncrement = false;
            this.sentenceNameColumn.Caption = "Sentence";
            this.sentenceNameColumn.ReadOnly = false;
            this.sentenceNameColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.sentenceNameColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.stepNumberColumn = new DataColumn();
            // Order is the only Int32 column; every other column holds strings.
            this.stepNumberColumn.DataType = System.Type.GetType("System.Int32");
            this.stepNumberColumn.ColumnName = "Order";
            this.stepNumberColumn.AutoIncrement = false;
            this.stepNumberColumn.Caption = "Order";
            this.stepNumberColumn.ReadOnly = false;
            this.stepNumberColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.stepNumberColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.sectionColumn = new DataColumn();
            this.sectionColumn.DataType = System.Type.GetType("System.String");
            this.sectionColumn.ColumnName = "Section";
            this.sectionColumn.AutoIncrement = false;
            this.sectionColumn.Caption = "Section";
            this.sectionColumn.ReadOnly = false;
            this.sectionColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.sectionColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.extensionColumn = new DataColumn();
            this.extensionColumn.DataType = System.Type.GetType("System.String");
            this.extensionColumn.ColumnName = "Extension";
            this.extensionColumn.AutoIncrement = false;
            this.extensionColumn.Caption = "Extension";
            this.extensionColumn.ReadOnly = false;
            this.extensionColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.extensionColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            this.lengthColumn = new DataColumn();
            this.lengthColumn.DataType = System.Type.GetType("System.String");
            this.lengthColumn.ColumnName = "Length";
            this.lengthColumn.AutoIncrement = false;
            this.lengthColumn.Caption = "Length";
            this.lengthColumn.Unique = false;
            this.sentencesDataTable.Columns.Add(this.lengthColumn);

            ///////////////////////////////////////////////////////////////////
            // Declare DataColumn and set properties.
            foreach (Pin pin in OutputPins)
            {
                DataColumn pinColumn = new DataColumn();
                pinColumn.DataType = System.Type.GetType("System.String");
                pinColumn.ColumnName = pin.Name;
                pinColumn.AutoIncrement = false;
                pinColumn.Caption = pin.Text;
                pinColumn.ReadOnly = false;
                pinColumn.Unique = false;
                this.sentencesDataTable.Columns.Add(pinColumn);
            }

            // Rows are numbered from the position of each sentence and step: Sentence i+1, Order
            // j+1.
            for (int i = 0; i < Sentences.Count; i++)
            {
                ISentence sentence = Sentences[i];
                for (int j = 0; j < sentence.Steps.Count; j++)
                {
                    IStep step = sentence.Steps[j];
                    DataRow row = this.sentencesDataTable.NewRow();
                    row[this.numberColumn.ColumnName] = id.ToString("D3");
                    row[this.sentenceNameColumn.ColumnName] = (i + 1).ToString();
                    row[this.stepNumberColumn.ColumnName] = (j + 1).ToString();
                    row[this.sectionColumn.ColumnName] = step.SectionName;
                    switch (step.Extension)
                    {
                        case Extensions.Extension1:
                            row[this.extensionColumn.ColumnName] = "x1";
                            break;
                        case Extensions.Extension2:
                            row[this.extensionColumn.ColumnName] = "x2";
                            break;
                        case Extensions.Extension4:
                            row[this.extensionColumn.ColumnName] = "x4";
                            break;
                        case Extensions.Extension8:
                            row[this.extensionColumn.ColumnName] = "x8";
                            break;
                    }
                    bool isFind = false;
                    bool IsMute = false;
                    foreach (ISection section in Sections)
                    {
                        if (section.Name == step.SectionName)
                        {
                            // Length is rounded half away from zero, so 12.5 becomes 13.
                            row[this.lengthColumn.ColumnName] = Math.Round(section.Length, MidpointRounding.AwayFromZero);
                            isFind = true;
                            IsMute = section.IsMute;
                            break;
                        }
                    }
                    // A step whose section is missing loses its section name in the caller's
                    // model, and all its outputs are turned off; a mute section also turns all
                    // outputs off.
                    if (!isFind)
                    {
                        step.SectionName = string.Empty;
                        row[sectionColumn] = string.Empty;

                        foreach (Pin pin in this.outputPins)
                        {
                            step.EnableOutputs[pin.Name] = false;
                            row[pin.Name] = outputPinDisableString;
                        }
                    }
                    else
                    {
                        foreach (Pin pin in this.outputPins)
                        {
                            if (IsMute)
                            {
                                step.EnableOutputs[pin.Name] = false;
                                row[pin.Name] = outputPinDisableString;
                            }
                            else
                            {
                                // Each pin's state is read from the step by pin name, so each step
                                // is expected to have an entry for every pin.
                                bool enable = step.EnableOutputs[pin.Name];
                                string enableString = ConvertOutputPinEnableToString(enable);
                                row[pin.Name] = enableString;
                            }
                        }
                    }
                    this.sentencesDataTable.Rows.Add(row);
                    id++;
                }
            }
            // The grid is bound through bindingSrc, whose ResetBindings the handlers call later.
            // AutoGenerateColumns stays off while binding so that InitializeDataGridViewContent
            // adds the columns itself.
            this.AutoGenerateColumns = false;
            this.bindingSrc = new BindingSource();
            this.bindingSrc.DataSource = this.sentencesDataTable;
            this.DataSource = this.bindingSrc;
            this.InitializeDataGridViewContent(Sentences, OutputPins, Sections);
            this.AutoGenerateColumns = true;
        }
        /// <summary>
        /// 刷新區段顯示。
        /// </summary>
        /// <param name="Sections">區段集合。</param>
        public void RefreshSections(List<ISection> Sections)
        {
            // Replaces the section list and the section choices. Every row whose section no longer
            // exists has its section and length emptied and all pins set to "-", and the matching
            // model step loses its section name and has its outputs turned off.
            this.sections = Sections;
            // sectionNameList is refilled in place and is set on the Section column again at the
            // end.
            this.sectionNameList.Clear();
            foreach (ISection section in this.sections)
            {
                this.sectionNameList.Add(section.Name);
            }

            foreach (DataRow row in this.sentencesDataTable.Rows)
            {
                string txtSectionName = row[this.sectionColumn].ToString();
                if (!this.sectionNameList.Contains(txtSectionName))
                {
                    row[this.sectionColumn] = string.Empty;
                    row[this.lengthColumn] = string.Empty;
                    foreach (Pin pin in this.outputPins)
                    {
                        row[pin.Name] = outputPinDisableString;
                    }
                    string sentenceName = row[this.sentenceNameColumn].ToString();
                    int sentenceNum = Convert.ToInt32(sentenceName);
                    int stepIndex = Convert.ToInt32(row[this.stepNumberColumn].ToString()) - 1;
                    foreach (ISentence sentence in this.sentences)
                    {
                        if (sentence.Name == sentenceName)
                        {
                            if (stepIndex >= sentence.Steps.Count)
                            {
                                break;
                            }
                            IStep step = sentence.Steps[stepIndex];
                            step.SectionName = string.Empty;
                            foreach (Pin pin in this.outputPins)
                            {
                                // Only entries the step already has are set to false.
                                if (step.EnableOutputs.ContainsKey(pin.Name))
                                {
                                    step.EnableOutputs[pin.Name] = false;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            this.sectionComboBoxColumn.DataSource = this.sectionNameList;
        }

        /// <summary>
        /// 取得目前編輯項目的所有步驟數量。
        /// </summary>
        /// <returns>目前編輯項目的所有步驟數量。</returns>
        public int GetTotalStepCount()
        {
            // Counts the steps in the model and returns 0 while no model is loaded.
            // popMenu_Opening and the add and insert handlers compare this count with StepsLimit.
            int stepCount = 0;
            if (this.sentences != null)
            {
                foreach (ISentence sentence in this.sentences)
                {
                    stepCount += sentence.Steps.Count;
                }
            }
            return stepCount;
        }
        /// <summary>
        /// 加入一個步驟。
        /// </summary>
        public void AddStep()
        {
            // The public wrappers call the menu handlers with null event arguments, which those
            // handlers do not read.
            this.addStepToolStripMenuItem_Click(this, null);
        }
        /// <summary>
        /// 插入一個步驟。
        /// </summary>
        public void InsertStep()
        {
            // Inserts before the current row's step, or appends when the table is empty.
            insertStepToolStripMenuItem_Click(this, null);
        }
        /// <summary>
        /// 移除選取步驟。
        /// </summary>
        public void RemoveStep()
        {
            // Removes the steps in every row that holds a selected cell.
            this.removeStepToolStripMenuItem_Click(this, null);
        }
        /// <summary>
        /// 移除選取序列。
        /// </summary>
        public void RemoveSentence()
        {
            // Removes every sentence touched by the selection, including its unselected steps.
            this.RemoveSentenceToolStripMenuItem_Click(this, null);
        }
        /// <summary>
        /// 清除所有步驟。
        /// </summary>
        public void Clear()
        {
            // Empties the table, the sentence choices and the model, and raises ContentChanged.
            this.clearToolStripMenuItem_Click(this, null);
        }
        /// <summary>
        /// 內容變更事件。
        /// </summary>
        public event EventHandler ContentChanged;
    }
}
