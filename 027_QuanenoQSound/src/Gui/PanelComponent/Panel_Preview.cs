/*
 * Lets the user group the voice sections of a QSoundFile so that some sections ("replace"
 * sections) point at another section (their "repeat" section). On load, LoadData reads the file's
 * Segment table into a RepeatCollection and fills three grids: the voice sections, the repeat
 * keys, and the replaces of the selected repeat. Buttons, context menus and drag-and-drop from the
 * section grid edit that collection and the grids together. The repeatSection field tracks the
 * selected repeat and gates every replace edit. Nothing is written back to the file until Excute
 * rebuilds Segment from the collection.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

#endregion

namespace Quaneno.QSound.Gui.PanelComponent
{
    /// <summary>
    /// Editing happens only in colleciton and the three grids; the file's Segment table is rebuilt
    /// from them in Excute.
    /// </summary>
    internal class Panel_Preview : AbstractSettingPanel
    {
        #region Enum

        /// <summary>
        /// Each value is also an index into Factory.context, so the member order must match that
        /// array's order. The value is also used as a menu item's FunctionType and as a grid's
        /// type, which decides drag-and-drop acceptance.
        /// </summary>
        private enum DisplayType
        {
            Add,
            Remove,
            Play,
            Preview,
            Repeat,
            Replace,
            Stop,
            File
        } ;

        #endregion

        #region Class

        /// <summary>
        /// Menu item that runs a handler given at construction and carries a DisplayType, so
        /// ListContextMenu can find its Play and Stop entries.
        /// </summary>
        private class MenuItem : ToolStripMenuItem
        {
            public delegate void ClickMethodHandle();

            private readonly ClickMethodHandle clickMethod;

            public DisplayType FunctionType { get; }

            public MenuItem(DisplayType type, ClickMethodHandle method)
            {
                Text = Factory.GetString(type);
                Font = PropertyService.RegularFont;

                clickMethod = method;
                FunctionType = type;
            }

            /// <summary>
            /// The handler runs before base.OnClick, so any Click subscribers see the state after
            /// the action.
            /// </summary>
            protected override void OnClick(EventArgs e)
            {
                if (clickMethod != null)
                {
                    clickMethod();
                }
                base.OnClick(e);
            }
        }

        /// <summary>
        /// Context menu whose Play and Stop entries depend on the selection of the grid set as
        /// Owner.
        /// </summary>
        private class ListContextMenu : ContextMenuStrip
        {
            /// <summary>
            /// Set only after the owning grid is built, because each grid takes its menu in its
            /// constructor. While it is null, no enabling is done.
            /// </summary>
            public RepeatList Owner { private get; set; }

            public ListContextMenu(MenuItem[] items)
            {
                SuspendLayout();

                Items.AddRange(items);

                ResumeLayout();
            }

            /// <summary>
            /// Recomputed on every paint. Play and Stop are enabled only when exactly one row is
            /// selected, because the play handlers read SelectedRows[0].
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                if (Owner != null)
                {
                    foreach (var item in Items.Cast<MenuItem>().Where(item => item.FunctionType == DisplayType.Play
                                                                              || item.FunctionType == DisplayType.Stop))
                    {
                        item.Enabled = Owner.SelectedRows.Count == 1;
                    }
                }

                base.OnPaint(e);
            }
        }

        /// <summary>
        /// Single-column grid whose cell values are Section objects. Its DisplayType sets the
        /// header text and which drag sources it accepts.
        /// </summary>
        private class RepeatList : DataGridView
        {
            private readonly DataGridViewTextBoxColumn colunm1 = new();
            private readonly ContextMenuStrip mouseMenu;
            /// <summary>
            /// Allows one DoDragDrop per mouse press. It is cleared on each mouse down and set
            /// after a drag starts.
            /// </summary>
            private bool doDragDrop;

            private readonly DisplayType type;

            public RepeatList(DisplayType Type, ContextMenuStrip menu)
            {
                type = Type;
                mouseMenu = menu;
                initialize();
            }

            private void initialize()
            {
                SuspendLayout();

                colunm1.HeaderText = Factory.GetString(type);
                colunm1.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                colunm1.HeaderCell.Style.Font = PropertyService.BoldFont;
                colunm1.SortMode = DataGridViewColumnSortMode.Automatic;
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                colunm1.Resizable = DataGridViewTriState.True;

                AllowUserToAddRows = false;
                AllowUserToDeleteRows = false;
                AllowDrop = true;
                Font = PropertyService.RegularFont;

                SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                RowHeadersVisible = false;

                Columns.Add(colunm1);

                CellBorderStyle = DataGridViewCellBorderStyle.None;
                Location = new Point(0, 0);
                MultiSelect = true;
                Name = "lstValue";
                Size = new Size(250, 250);
                TabIndex = 0;
                TabStop = false;

                VerticalScrollBar.VisibleChanged += VerticalScrollBar_VisibleChanged;
                BackgroundColor = Color.White;

                ResumeLayout();
            }

            protected override void OnResize(EventArgs e)
            {
                // Ties the column's minimum width to the visible width, so the single column spans
                // the grid as it resizes.
                colunm1.MinimumWidth = DisplayRectangle.Width - 2;
                base.OnResize(e);
            }

            /// <summary>
            /// Showing or hiding the vertical scroll bar changes DisplayRectangle's width. The
            /// minimum is therefore recomputed, and a wider column is shrunk back to it.
            /// </summary>
            private void VerticalScrollBar_VisibleChanged(object sender, EventArgs e)
            {
                colunm1.MinimumWidth = DisplayRectangle.Width - 2;

                if (colunm1.Width > colunm1.MinimumWidth)
                {
                    colunm1.Width = colunm1.MinimumWidth;
                }
            }

            /// <summary>
            /// Each pass removes SelectedRows[0], which shrinks SelectedRows, so the counter only
            /// counts the original selection size.
            /// </summary>
            public void Delete()
            {
                SuspendLayout();

                for (var i = SelectedRows.Count - 1; i >= 0; i--)
                {
                    Rows.Remove(SelectedRows[0]);
                }
                ResumeLayout();
            }

            /// <summary>
            /// Makes the new row the only selection and the current cell. On list_Repeat this
            /// raises SelectionChanged, so repeatSection becomes the added section and the replace
            /// grid is rebuilt.
            /// </summary>
            public void AddItem(Section section)
            {
                var row = CreateItem(section);
                Rows.Add(row);
                ClearSelection();
                row.Selected = true;
                CurrentCell = row.Cells[0];
            }

            /// <summary>
            /// CreateCells puts obj into the first cell, which is why every handler can cast
            /// Cells[0].Value back to Section. Rows are read-only and fixed at height 18.
            /// </summary>
            private DataGridViewRow CreateItem(object obj)
            {
                var dgvr = new DataGridViewRow();
                dgvr.CreateCells(this, obj);
                dgvr.ReadOnly = true;
                dgvr.Resizable = DataGridViewTriState.False;
                dgvr.Height = 18;

                return dgvr;
            }

            /// <summary>
            /// The menu opens only when rows are already selected; otherwise a right click just
            /// does the normal grid handling.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                {
                    if (mouseMenu != null && SelectedRows.Count > 0)
                    {
                        mouseMenu.Show(this, e.X, e.Y);
                    }
                }

                doDragDrop = false;
                base.OnMouseDown(e);
            }

            /// <summary>
            /// A drag starts on the first left-button move that passes these checks while rows are
            /// selected. The grid itself is the drag data, so a drop target reads the source's
            /// selection. DoDragDrop returns only when the drag ends, and the flag then blocks a
            /// second drag in the same press.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs mea)
            {
                if (mea.Button == MouseButtons.Left)
                {
                    if (DisplayRectangle.Contains(mea.X, mea.Y - 25) && !doDragDrop && SelectedRows.Count > 0)
                    {
                        DoDragDrop(this, DragDropEffects.All);
                        doDragDrop = true;
                    }
                }

                base.OnMouseMove(mea);
            }

            /// <summary>
            /// Acceptance rules. The section grid accepts a drop from any source except itself,
            /// including one that carries no RepeatList. The repeat and replace grids accept only a
            /// drop from the section grid. For example, dragging from the repeat grid onto the
            /// replace grid gives None, so no DragDrop fires.
            /// </summary>
            protected override void OnDragEnter(DragEventArgs drgevent)
            {
                var source = (RepeatList)drgevent.Data.GetData(typeof(RepeatList));

                if (type == DisplayType.File)
                {
                    drgevent.Effect = source != this
                                          ? DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll
                                          : DragDropEffects.None;
                }
                else if (source != null && source != this && source.type == DisplayType.File)
                {
                    drgevent.Effect = DragDropEffects.All;
                }
                else
                {
                    drgevent.Effect = DragDropEffects.None;
                }

                base.OnDragEnter(drgevent);
            }
        }

        /// <summary>
        /// Fixed-size 65x25 button that calls the handler given at construction, before base click
        /// handling.
        /// </summary>
        private class CommandButton : Button
        {
            public delegate void ClickMethodHandle();

            private readonly ClickMethodHandle clickMethod;

            public CommandButton(DisplayType type, ClickMethodHandle method)
            {
                clickMethod = method;
                SuspendLayout();

                Font = PropertyService.RegularFont;
                Text = Factory.GetString(type);
                Size = new Size(65, 25);

                ResumeLayout();
            }

            protected override void OnClick(EventArgs e)
            {
                if (clickMethod != null)
                {
                    clickMethod();
                }
                base.OnClick(e);
            }
        }

        /// <summary>
        /// Maps a DisplayType to its label by position. A value outside the array yields an empty
        /// string.
        /// </summary>
        private class Factory
        {
            private static readonly string[] context =
            {
                "Add",
                "Remove",
                "Play",
                "Preview",
                "Repeat Files",
                "Replace Files",
                "Stop",
                "Split Files"
            };

            public static string GetString(DisplayType type)
            {
                if (type >= 0 && (int)type < context.Length)
                {
                    return context[(int)type];
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Map from each repeat section to the sections it replaces. A key can exist with an empty
        /// group after AddRepeat, until a replace is added.
        /// </summary>
        private class RepeatCollection
        {
            /// <summary>
            /// key: repeat section
            /// value: replace sections
            /// </summary>
            private readonly Dictionary<Section, SectionCollection> collection = new();

            public Dictionary<Section, SectionCollection>.KeyCollection Keys => collection.Keys;

            public SectionCollection this[Section section]
            {
                get => collection[section];
                set => collection[section] = value;
            }

            public int Count => collection.Count;

            public bool ContainsKey(Section section)
            {
                return collection.ContainsKey(section);
            }

            /// <summary>
            /// Ensures the repeat key exists even when replace is null; AddRepeat relies on this.
            /// If replace is itself a key, its whole group is dropped first, so a section never
            /// stays both a repeat and a replace.
            /// </summary>
            public void AddItem(Section repeat, Section replace)
            {
                if (!collection.ContainsKey(repeat))
                {
                    collection[repeat] = new SectionCollection();
                }

                if (replace != null)
                {
                    if (collection.ContainsKey(replace))
                    {
                        collection.Remove(replace);
                    }
                    collection[repeat].Add(replace);
                }
            }

            public void DeleteKey(Section repeat)
            {
                if (collection.ContainsKey(repeat))
                {
                    collection.Remove(repeat);
                }
            }

            /// <summary>
            /// Removes replace from every group that holds it. Keys left empty are collected and
            /// removed after the loop, because the dictionary cannot change while its keys are
            /// being enumerated. Returns whether any group held it.
            /// </summary>
            public bool DeleteItem(Section replace)
            {
                var result = false;

                var list = new List<Section>();

                foreach (var key in collection.Keys.Where(key => collection[key].Contains(replace)))
                {
                    collection[key].Remove(replace);
                    if (collection[key].Count <= 0)
                    {
                        list.Add(key);
                    }
                    result = true;
                }

                foreach (var section in list)
                {
                    collection.Remove(section);
                }

                return result;
            }

            /// <summary>
            /// Removes only the listed sections present in the group. The repeat key itself goes
            /// once its group is empty.
            /// </summary>
            public void DeleteItem(Section repeat, Section[] replaces)
            {
                if (collection.ContainsKey(repeat))
                {
                    foreach (var replace in replaces.Where(replace => collection[repeat].Contains(replace)))
                    {
                        collection[repeat].Remove(replace);
                    }

                    if (collection[repeat].Count <= 0)
                    {
                        collection.Remove(repeat);
                    }
                }
            }

            /// <summary>
            /// Dropping the last replace also drops the repeat key. For example, with A→{B},
            /// DeleteItem(A, B) removes A, and UpdateRepeat then removes A's row.
            /// </summary>
            public bool DeleteItem(Section repeat, Section replace)
            {
                if (collection.ContainsKey(repeat) && collection[repeat].Contains(replace))
                {
                    collection[repeat].Remove(replace);

                    if (collection[repeat].Count <= 0)
                    {
                        collection.Remove(repeat);
                    }
                    return true;
                }

                return false;
            }

            public bool IsGroup(Section repeat, Section replace)
            {
                return collection.ContainsKey(repeat) && collection[repeat].Contains(replace);
            }

            /// <summary>
            /// False for a key whose group is still empty. AddReplace can therefore take such a
            /// section, and AddItem then discards its empty key.
            /// </summary>
            public bool ContainsRepeat(Section section) => collection.ContainsKey(section) && collection[section].Count > 0;

            public bool ContainsReplace(Section section) => collection.Keys.Any(sec => collection[sec].Contains(section));

            public bool Contains(Section section)
            {
                return collection.ContainsKey(section) || collection.Keys.Any(sec => collection[sec].Contains(section));
            }

            /// <summary>
            /// Matches by sample offset and length rather than by reference, and returns null when
            /// nothing matches.
            /// </summary>
            public Section GetKey(int offset, int length)
            {
                return collection.Keys.FirstOrDefault(key => key.SampleOffset == offset && key.Length == length);
            }

            /// <summary>
            /// Returns the first repeat whose group holds the section, or null.
            /// </summary>
            public Section GetRepeat(Section replaceSection)
            {
                return collection.Keys.FirstOrDefault(key => collection[key].Contains(replaceSection));
            }
        }
        #endregion

        #region Fields

        private readonly QSoundFile _file;
        /// <summary>
        /// Working copy of the grouping, filled from _file in LoadData and written back in Excute.
        /// </summary>
        private readonly RepeatCollection colleciton = new();
        private RepeatList list_Repeat;
        private RepeatList list_Replace;
        private RepeatList list_Files;
        private CommandButton btnAddRepeat;
        private CommandButton btnDelRepeat;
        private CommandButton btnAddReplace;
        private CommandButton btnDelReplace;

        /// <summary>
        /// Repeat whose group the replace grid shows. While it is null, AddReplace and DelReplace
        /// do nothing.
        /// </summary>
        private Section repeatSection;

        #endregion

        #region Constructor

        /// <summary>
        /// initialize must run first, because LoadData adds rows to the grids it creates.
        /// </summary>
        public Panel_Preview(QSoundFile file)
        {
            _file = file;

            initialize();

            LoadData();
        }

        private void initialize()
        {
            // One menu per grid. Every menu has Stop, the repeat and replace menus also have Add
            // and Remove, and the section grid can only play.
            var listMenu1 = new ListContextMenu(new[]
                                                {
                                                    new MenuItem(DisplayType.Add, AddRepeat),
                                                    new MenuItem(DisplayType.Remove, DelRepeat),
                                                    new MenuItem(DisplayType.Play, PlayRepeat),
                                                    new MenuItem(DisplayType.Stop, stopPlaye)
                                                });

            var listMenu2 = new ListContextMenu(new[]
                                                {
                                                    new MenuItem(DisplayType.Add, AddReplace),
                                                    new MenuItem(DisplayType.Remove, DelReplace),
                                                    new MenuItem(DisplayType.Play, PlayReplace),
                                                    new MenuItem(DisplayType.Stop, stopPlaye)
                                                });

            var fileListMenu = new ListContextMenu(new[]
                                                   {
                                                       new MenuItem(DisplayType.Play, PlayFileList),
                                                       new MenuItem(DisplayType.Stop, stopPlaye)
                                                   });

            list_Repeat = new RepeatList(DisplayType.Repeat, listMenu1);
            list_Replace = new RepeatList(DisplayType.Replace, listMenu2);
            list_Files = new RepeatList(DisplayType.File, fileListMenu);

            btnAddRepeat = new CommandButton(DisplayType.Add, AddRepeat);
            btnAddReplace = new CommandButton(DisplayType.Add, AddReplace);
            btnDelRepeat = new CommandButton(DisplayType.Remove, DelRepeat);
            btnDelReplace = new CommandButton(DisplayType.Remove, DelReplace);

            // Owners are assigned here, since a menu needs the grid and the grid was built with
            // the menu.
            listMenu1.Owner = list_Repeat;
            listMenu2.Owner = list_Replace;
            fileListMenu.Owner = list_Files;

            SuspendLayout();

            Controls.AddRange(new Control[]
                              {
                                  list_Repeat,
                                  list_Replace,
                                  list_Files,
                                  btnAddRepeat,
                                  btnDelRepeat,
                                  btnAddReplace,
                                  btnDelReplace
                              });

            // Fixed layout: section grid on the left, repeat grid above replace grid on the right,
            // and each pair of Add/Remove buttons between them.
            list_Repeat.Location = new Point(325, 6);
            list_Repeat.SelectionChanged += repeat_SelectionChanged;
            list_Repeat.DragDrop += list_Repeat_DragDrop;

            list_Replace.Location = new Point(325, 260);
            list_Replace.DragDrop += list_Replace_DragDrop;

            list_Files.Height = 504;
            list_Files.Location = new Point(4, 6);
            list_Files.DragDrop += list_Files_DragDrop;

            btnAddRepeat.Location = new Point(257, 102);
            btnDelRepeat.Location = new Point(257, 129);
            btnAddReplace.Location = new Point(257, 359);
            btnDelReplace.Location = new Point(257, 386);

            Size = new Size(582, 519);

            ResumeLayout();
        }

        /// <summary>
        /// Dropping a repeat or replace row back onto the section grid removes the source grid's
        /// current selection from the grouping.
        /// </summary>
        private void list_Files_DragDrop(object sender, DragEventArgs e)
        {
            var list = e.Data.GetData(typeof(RepeatList));

            if (list == list_Replace)
            {
                DelReplace();
                return;
            }

            if (list == list_Repeat)
            {
                DelRepeat();
            }
        }

        /// <summary>
        /// Only a drag from the section grid gets this far, and AddReplace reads that grid's
        /// selection rather than the drag data.
        /// </summary>
        private void list_Replace_DragDrop(object sender, DragEventArgs e)
        {
            AddReplace();
        }

        /// <summary>
        /// Same as the Add button of the repeat grid: it takes the current selection of the section
        /// grid.
        /// </summary>
        private void list_Repeat_DragDrop(object sender, DragEventArgs e)
        {
            AddRepeat();
        }

        #endregion

        #region Method

        /// <summary>
        /// Stops any current playback, then plays only the section's sample range from
        /// ProjectService.CurrentItem.
        /// </summary>
        private void playSection(Section section)
        {
            PlayerService.Stop();
            PlayerService.Play(ProjectService.CurrentItem, section.SampleOffset, section.Length);
        }

        /// <summary>
        /// Reads the first selected row; the menu enables Play only when exactly one row is
        /// selected.
        /// </summary>
        private void PlayRepeat()
        {
            var section = (Section)list_Repeat.SelectedRows[0].Cells[0].Value;
            playSection(section);
        }

        private void PlayReplace()
        {
            var section = (Section)list_Replace.SelectedRows[0].Cells[0].Value;
            playSection(section);
        }

        private void PlayFileList()
        {
            var section = (Section)list_Files.SelectedRows[0].Cells[0].Value;
            playSection(section);
        }

        private void stopPlaye() => PlayerService.Stop();

        /// <summary>
        /// Walks the selection from the end, removing each row by its grid index while the lower
        /// SelectedRows entries stay valid. UpdateRepeat then removes the repeat's row if its last
        /// replace was deleted.
        /// </summary>
        private void DelReplace()
        {
            if (repeatSection == null)
            {
                return;
            }

            list_Replace.SuspendLayout();

            for (var i = list_Replace.SelectedRows.Count - 1; i >= 0; i--)
            {
                var section = (Section)list_Replace.SelectedRows[i].Cells[0].Value;
                colleciton.DeleteItem(repeatSection, section);
                list_Replace.Rows.RemoveAt(list_Replace.SelectedRows[i].Index);
            }

            list_Replace.ResumeLayout();

            UpdateRepeat();
        }

        /// <summary>
        /// A selected section becomes a replace only if it is not the current repeat, not already a
        /// replace in any group, and not a repeat that has replaces. For example, with A→{B},
        /// selecting B and C under repeat D adds only C.
        /// </summary>
        private void AddReplace()
        {
            if (repeatSection == null)
            {
                return;
            }

            if (list_Files.SelectedRows.Count > 0)
            {
                foreach (var section in list_Files.SelectedRows
                                                  .Cast<DataGridViewRow>()
                                                  .Select(row => (Section)row.Cells[0].Value)
                                                  .Where(section => section != repeatSection)
                                                  .Where(section => !colleciton.ContainsReplace(section)
                                                                    && !colleciton.ContainsRepeat(section)))
                {
                    colleciton.AddItem(repeatSection, section);
                    list_Replace.AddItem(section);
                }
            }

            // Needed because AddItem drops the empty group of any section that was a repeat with
            // no replaces, and that row must leave the repeat grid.
            UpdateRepeat();
        }

        /// <summary>
        /// Removing keys also discards their groups. Afterwards a remaining selection becomes
        /// repeatSection. Otherwise repeatSection still names a deleted key, so UpdateReplace only
        /// clears the replace grid before the field is reset.
        /// </summary>
        private void DelRepeat()
        {
            list_Repeat.SuspendLayout();

            for (var i = list_Repeat.SelectedRows.Count - 1; i >= 0; i--)
            {
                var section = (Section)list_Repeat.SelectedRows[i].Cells[0].Value;
                colleciton.DeleteKey(section);
                list_Repeat.Rows.RemoveAt(list_Repeat.SelectedRows[i].Index);
            }

            list_Repeat.ResumeLayout();

            if (list_Repeat.SelectedRows.Count > 0)
            {
                repeatSection = (Section)list_Repeat.SelectedRows[0].Cells[0].Value;
            }
            else
            {
                UpdateReplace();
                repeatSection = null;
            }
        }

        /// <summary>
        /// Sections already in the grouping, as a repeat or as a replace, are skipped. Each new key
        /// starts with an empty group, and the last one added ends up selected as repeatSection.
        /// </summary>
        private void AddRepeat()
        {
            if (list_Files.SelectedRows.Count > 0)
            {
                list_Repeat.SuspendLayout();

                foreach (var section in list_Files.SelectedRows
                                                  .Cast<DataGridViewRow>()
                                                  .Select(row => (Section)row.Cells[0].Value)
                                                  .Where(section => !colleciton.Contains(section)))
                {
                    colleciton.AddItem(section, null);
                    list_Repeat.AddItem(section);
                }

                list_Repeat.ResumeLayout();
            }
        }

        #endregion

        #region Private method

        /// <summary>
        /// The section grid lists only voice sections, but groups are built from every section.
        /// Segment[i] is the index of the section that section i points to, and i itself means it
        /// stands alone. For example, Segment [0,0,2] makes section 1 a replace under repeat 0.
        /// </summary>
        private void LoadData()
        {
            foreach (var sec in _file.Sections.Where(section => section.SectionType == SectionType.Voice))
            {
                list_Files.AddItem(sec);
            }

            // Segment is read for every index of Sections, so it must have at least as many
            // entries as there are sections.
            for (var i = 0; i < _file.Sections.Count; i++)
            {
                if (_file.Segment[i] == i)
                {
                    continue;
                }
                var repeat = _file.Sections[_file.Segment[i]];
                var replace = _file.Sections[i];
                colleciton.AddItem(repeat, replace);
            }

            // Each key added selects its row, so after the loop the last key is the repeat whose
            // replaces are shown.
            foreach (var sec in colleciton.Keys)
            {
                list_Repeat.AddItem(sec);
            }
        }

        /// <summary>
        /// Removes rows for repeats no longer in the grouping, walking backward so RemoveAt keeps
        /// the remaining indexes valid. It then re-derives repeatSection from the selection.
        /// </summary>
        private void UpdateRepeat()
        {
            list_Repeat.ResumeLayout();
            for (var i = list_Repeat.Rows.Count - 1; i >= 0; i--)
            {
                var section = (Section)list_Repeat.Rows[i].Cells[0].Value;
                if (!colleciton.ContainsKey(section))
                {
                    list_Repeat.Rows.RemoveAt(i);
                }
            }

            if (list_Repeat.SelectedRows.Count > 0)
            {
                repeatSection = (Section)list_Repeat.SelectedRows[0].Cells[0].Value;
            }
            else
            {
                repeatSection = null;
            }

            list_Repeat.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds the replace grid from scratch, leaving it empty when there is no current repeat
        /// or it has no group.
        /// </summary>
        private void UpdateReplace()
        {
            list_Replace.SuspendLayout();
            list_Replace.Rows.Clear();

            if (repeatSection != null && colleciton.ContainsKey(repeatSection))
            {
                foreach (var section in colleciton[repeatSection])
                {
                    list_Replace.AddItem(section);
                }
            }
            list_Replace.ResumeLayout();
        }

        /// <summary>
        /// An empty selection is ignored, so repeatSection keeps its previous value while nothing
        /// is selected.
        /// </summary>
        private void repeat_SelectionChanged(object sender, EventArgs e)
        {
            if (list_Repeat.SelectedRows.Count > 0)
            {
                repeatSection = (Section)list_Repeat.SelectedRows[0].Cells[0].Value;
                UpdateReplace();
            }
        }

        #endregion

        #region Override

        /// <summary>
        /// Rebuilds Segment as the identity and then points each replace index at its repeat's
        /// index. For example, with four sections and repeat 1→{3}, Segment becomes [0,1,2,1].
        /// Repeats with empty groups leave no trace.
        /// </summary>
        public override bool Excute()
        {
            _file.Segment = new SegmentCollection();

            for (var i = 0; i < _file.Sections.Count; i++)
            {
                _file.Segment.Add(i);
            }

            foreach (var key in colleciton.Keys)
            {
                var repeatIndex = _file.Sections.IndexOf(key);

                foreach (var replace in colleciton[key].Select(replace => _file.Sections.IndexOf(replace)))
                {
                    _file.Segment[replace] = repeatIndex;
                }
            }
            return true;
        }
        #endregion

    }
}
