/*
 * Lays out the rename settings panel: two single-column grids side by side show the current
 * section names and their renamed preview, and four group boxes beneath them hold the rename
 * options. Each option control is bound at construction to a command fetched from CommandFactory
 * by a string key. The control starts with that command's stored state and writes user changes
 * back to it through NYRadioButton and NYTextBox. The grids are filled only through AddItem, which
 * replaces their whole content. The inner settings panels report success unconditionally and leave
 * checking the result to the outer panel's Excute.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.PanelComponent
{
    partial class Panel_Rename : AbstractSettingPanel
    {
        /// <summary>
        /// A read-only, single-column grid with one row per string; the column is kept as wide as
        /// the visible area so it fills the grid without a horizontal scroll bar.
        /// </summary>
        class FileList : DataGridView
        {
            /// <summary>
            /// The only column; its header text is exposed through HeaderText and its width follows
            /// the grid's display area.
            /// </summary>
            DataGridViewTextBoxColumn colunm1 = new DataGridViewTextBoxColumn();

            public FileList()
            {
                SuspendLayout();

                #region Initialize

                #region DataGridView
                colunm1.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                colunm1.HeaderCell.Style.Font = PropertyService.BoldFont;
                colunm1.SortMode = DataGridViewColumnSortMode.Automatic;
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                colunm1.Resizable = DataGridViewTriState.True;
                // Rows are created only in code through AddItem and removed through Delete, so the
                // blank new-row line and user deletion are turned off.
                AllowUserToAddRows = false;
                AllowUserToDeleteRows = false;
                AllowDrop = true;

                Font = PropertyService.RegularFont;

                SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                RowHeadersVisible = false;
                Columns.Add(colunm1);
                CellBorderStyle = DataGridViewCellBorderStyle.None;

                Location = new Point(0, 0);
                MultiSelect = false;

                Name = "lstValue";
                Size = new Size(312, 290);
                TabIndex = 0;
                TabStop = false;

                // The vertical bar appearing or disappearing changes the width of the display
                // area, so the column width is recomputed then as well as on resize.
                VerticalScrollBar.VisibleChanged += new EventHandler(VerticalScrollBar_VisibleChanged);
                BackgroundColor = Color.White;
                #endregion
                ResumeLayout();

                #endregion

            }

            /// <summary>
            /// The setter assigns only when the text differs, so setting the same header again
            /// leaves the column untouched.
            /// </summary>
            public String HeaderText
            {
                get
                {
                    return colunm1.HeaderText;
                }
                set
                {
                    if (colunm1.HeaderText != value)
                    {
                        colunm1.HeaderText = value;
                    }
                }
            }

            protected override void OnResize(EventArgs e)
            {
                // The minimum is the display width less 2; for example, a display area 300 wide
                // gives a minimum of 298, which keeps the single column spanning the grid.
                colunm1.MinimumWidth = DisplayRectangle.Width - 2;
                base.OnResize(e);
            }

            void VerticalScrollBar_VisibleChanged(object sender, EventArgs e)
            {
                // When the bar shows, the display area narrows, and lowering the minimum alone
                // would leave the column too wide, so the width is also cut back to the new
                // minimum. When the bar hides, the minimum rises and the column widens with it.
                colunm1.MinimumWidth = DisplayRectangle.Width - 2;
                if (colunm1.Width > colunm1.MinimumWidth)
                {
                    colunm1.Width = colunm1.MinimumWidth;
                }
            }

            /// <summary>
            /// Builds one row whose single cell holds Text. CreateCells takes its cell layout from
            /// this grid's columns, so the column must already be added, which the constructor
            /// does. Rows are read-only and fixed at 18 pixels high.
            /// </summary>
            private DataGridViewRow CreateItem(string Text)
            {
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(this, Text);
                row.ReadOnly = true;
                row.Resizable = DataGridViewTriState.False;
                row.Height = 18;
                return row;
            }

            // 删除选中项的行
            public void Delete()
            {
                SuspendLayout();
                // Removes the first selected row once per originally selected row; each removal
                // shrinks SelectedRows, so index 0 always points at the next one still selected.
                // With nothing selected the loop does not run.
                for (int i = SelectedRows.Count - 1; i >= 0; i--)
                {
                    Rows.Remove(SelectedRows[0]);
                }
                ResumeLayout();
            }

            /// <summary>
            /// Rows follow the order of Items, and an empty array leaves the grid empty. Layout is
            /// suspended so the clear and all the adds are laid out once.
            /// </summary>
            public void AddItem(string[] Items)
            {
                SuspendLayout();
                //保证新加的文件覆盖掉原来的文件
                Rows.Clear();
                foreach (string item in Items)
                {
                    DataGridViewRow newRow = CreateItem(item);
                    Rows.Add(newRow);
                }
                ResumeLayout();
            }
        }

        /// <summary>
        /// Group box titled Change FileName wrapping the panel whose radio buttons choose how the
        /// name string is applied.
        /// </summary>
        class ChangeFilenameComponent : GroupBoxControl
        {
            public ChangeFilenameComponent() : base(new ChangeFileNamePanel(), "Change FileName")
            {
            }

            class ChangeFileNamePanel : AbstractSettingPanel
            {
                /// <summary>
                /// All five radio buttons sit in the same container, so WinForms treats them as one
                /// exclusive group: choosing an insert position unchecks None, Remove or Replace,
                /// and the reverse. Com is set first in each initializer, so each button starts
                /// with the checked state held by its command.
                /// </summary>
                private RadioButton None { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_ChangeFilenameRulerNone"),
                    Text = "None",
                    Location = new Point(3, 3)
                };

                private RadioButton Remove { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_ChangeFilenameRulerRemove"),
                    Text = "Remove",
                    Location = new Point(3, 28)
                };

                private RadioButton Replace { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_ChangeFilenameRulerReplace"),
                    Text = "Replace:",
                    Location = new Point(3, 53)
                };
                #region 一排复选框
                private RadioButton InsertBefore { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_ChangeFilenameInsertBefore"),
                    Text = "Insert Before",
                    Location = new Point(80, 3)
                };

                private RadioButton InsertAfter { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_ChangeFilenameInsertAfter"),
                    Text = "Insert After",
                    Location = new Point(80, 28)
                };

                /// <summary>
                /// The name string used by the chosen rule; IsPath rejects characters not allowed
                /// in file names, and MaxTexLength stops typing at 30 characters.
                /// </summary>
                private TextBox text { get; } = new NYTextBox()
                {
                    Com = CommandFactory.GetTextboxCommand("RenameCommand_NameString"),
                    IsPath = true,
                    MaxTexLength = 30,
                    Width = 95,
                    Location = new Point(80, 53)
                };
                #endregion
                public ChangeFileNamePanel()
                {
                    #region Initialize
                    SuspendLayout();
                    // Adding all the buttons to this one panel is what puts them in the same
                    // exclusive group.
                    Controls.AddRange(new Control[] { None, Remove, Replace, InsertBefore, InsertAfter, text });
                    Size = new Size(180, 80);
                    ResumeLayout();
                    #endregion
                }

                /// <summary>
                /// Always returns true; the choices are already stored in the commands as the user
                /// makes them.
                /// </summary>
                public override bool Excute()
                {
                    return true;
                }
            }
        }
        class AutoNumberComponent : GroupBoxControl
        {
            public AutoNumberComponent() : base(new AutoNumberPanel(), "Auto Number")
            {
            }

            class AutoNumberPanel : AbstractSettingPanel
            {
                /// <summary>
                /// None, Before and After form one exclusive group choosing where the number goes;
                /// the labels and text boxes beside them take no part in that grouping.
                /// </summary>
                private RadioButton None { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_AutoNumberRulerNone"),
                    Text = "None",
                    Location = new Point(3, 3)
                };

                private RadioButton Before { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_AutoNumberRulerBefore"),
                    Text = "Before",
                    Location = new Point(3, 28)
                };

                private RadioButton After { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_AutoNumberRulerAfter"),
                    Text = "After",
                    Location = new Point(3, 53)
                };

                private Label LabelStart { get; } = new NYLabel()
                {
                    Text = "Start At:",
                    Location = new Point(68, 5)
                };

                private Label LabelIncrement { get; } = new NYLabel()
                {
                    Text = "Increament:",
                    Location = new Point(68, 30)
                };

                private Label LabelZeroFill { get; } = new NYLabel()
                {
                    Text = "Zero Fill:",
                    Location = new Point(68, 55)
                };

                /// <summary>
                /// Start, Increament and ZeroFill accept digits only. Start and Increament keep the
                /// default limit of 5 characters, while ZeroFill is capped at 2, so it holds at
                /// most 99.
                /// </summary>
                private TextBox Start { get; } = new NYTextBox()
                {
                    Com = CommandFactory.GetTextboxCommand("RenameCommand_AutoNumberStart"),
                    IsDigital = true,
                    Location = new Point(142, 3)
                };

                private TextBox Increament { get; } = new NYTextBox()
                {
                    Com = CommandFactory.GetTextboxCommand("RenameCommand_AutoNumberIncrement"),
                    IsDigital = true,
                    Location = new Point(142, 28)
                };

                private TextBox ZeroFill { get; } = new NYTextBox()
                {
                    Com = CommandFactory.GetTextboxCommand("RenameCommand_AutoNumberZeroFill"),
                    IsDigital = true,
                    MaxTexLength = 2,
                    Location = new Point(142, 53)
                };

                public AutoNumberPanel()
                {
                    #region Initialize
                    SuspendLayout();
                    Controls.AddRange(new Control[] { None, Before, After, LabelStart, LabelIncrement, LabelZeroFill, Start, Increament, ZeroFill });
                    Size = new Size(192, 80);
                    ResumeLayout();
                    #endregion
                }

                /// <summary>
                /// Always returns true; the values live in the bound commands.
                /// </summary>
                public override bool Excute()
                {
                    return true;
                }
            }
        }

        class ChangeCaseComponent : GroupBoxControl
        {
            public ChangeCaseComponent() : base(new ChangeCasePanel(), "Change Case")
            {
            }

            class ChangeCasePanel : AbstractSettingPanel
            {
                /// <summary>
                /// The four case rules form one exclusive group, stacked 18 pixels apart to fit the
                /// 80-pixel panel.
                /// </summary>
                private RadioButton None { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_LetterRulerNone"),
                    Text = "None",
                    Location = new Point(15, 3)
                };

                private RadioButton Upper { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_LetterRulerUpper"),
                    Text = "Upper",
                    Location = new Point(15, 21)
                };

                private RadioButton Lower { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_LetterRulerLower"),
                    Text = "Lower",
                    Location = new Point(15, 39)
                };

                private RadioButton First { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_LetterRulerFirst"),
                    Text = "First",
                    Location = new Point(15, 57)
                };

                public ChangeCasePanel()
                {
                    #region Initialize
                    SuspendLayout();
                    Controls.AddRange(new Control[] { None, Upper, Lower, First });
                    Size = new Size(100, 80);
                    ResumeLayout();
                    #endregion
                }

                public override bool Excute()
                {
                    return true;
                }
            }
        }

        class StringSubstitutionComponent : GroupBoxControl
        {
            public StringSubstitutionComponent() : base(new StringSubstitutionPanel(), "String Substitution")
            {
            }

            class StringSubstitutionPanel : AbstractSettingPanel
            {
                /// <summary>
                /// Because CaseMatch is the only radio button in its panel, a click could check it
                /// but never uncheck it; the handlers added in the constructor supply the
                /// unchecking.
                /// </summary>
                private RadioButton CaseMatch { get; } = new NYRadioButton()
                {
                    Com = CommandFactory.GetCheckedCommand("RenameCommand_MatchCase"),
                    Text = "Match Case",
                    Location = new Point(5, 53)
                };

                private Label LabelReplace { get; } = new NYLabel()
                {
                    Text = "Replace:",
                    Location = new Point(3, 5)
                };

                private Label LabelWith { get; } = new NYLabel()
                {
                    Text = "With:",
                    Location = new Point(3, 30)
                };

                /// <summary>
                /// Replace holds the text to look for and With holds its substitute, each limited
                /// to 30 characters that are valid in file names.
                /// </summary>
                private TextBox Replace { get; } = new NYTextBox()
                {
                    Com = CommandFactory.GetTextboxCommand("RenameCommand_BeReplaceString"),
                    IsPath = true,
                    MaxTexLength = 30,
                    Width = 72,
                    Location = new Point(60, 3)
                };

                private TextBox With { get; } = new NYTextBox()
                {
                    Com = CommandFactory.GetTextboxCommand("RenameCommand_ReplaceString"),
                    IsPath = true,
                    MaxTexLength = 30,
                    Width = 72,
                    Location = new Point(60, 28)
                };

                public StringSubstitutionPanel()
                {
                    #region Initialize
                    SuspendLayout();
                    Controls.AddRange(new Control[] { CaseMatch, LabelReplace, LabelWith, Replace, With });
                    // A click that does not check the lone radio button unchecks it.
                    var checkedByClick = false;
                    // Clicking an unchecked button checks it before Click is raised, so
                    // CheckedChanged sets the flag and Click leaves the button checked. Clicking a
                    // checked button raises no CheckedChanged, so the flag is still false and
                    // Click unchecks it. Click then resets the flag for the next click.
                    CaseMatch.CheckedChanged += (s, e) => checkedByClick = CaseMatch.Checked;
                    CaseMatch.Click += (s, e) => { if (!checkedByClick) CaseMatch.Checked = false; checkedByClick = false; };
                    Size = new Size(140, 80);
                    ResumeLayout();
                    #endregion
                }

                public override bool Excute()
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The four option groups sit in a row at y 300, just below the file grids, which end at y
        /// 295 (5 + 290).
        /// </summary>
        private ChangeFilenameComponent changeFilename { get; } = new ChangeFilenameComponent()
        {
            Location = new Point(1, 300)
        };

        private AutoNumberComponent autoNumber { get; } = new AutoNumberComponent()
        {
            Location = new Point(188, 300)
        };

        private ChangeCaseComponent changeCase { get; } = new ChangeCaseComponent()
        {
            Location = new Point(387, 300)
        };

        private StringSubstitutionComponent stringSubtitotion { get; } = new StringSubstitutionComponent()
        {
            Location = new Point(494, 300)
        };

        /// <summary>
        /// The left grid ends at x 317 (5 + 312), leaving a small gap before the preview grid at x
        /// 321. It shows the names as they are now and is filled once in LoadData, while the
        /// preview is refilled on every rename change.
        /// </summary>
        private FileList currentFiles { get; } = new FileList()
        {
            HeaderText = "Existing FileName",
            Location = new Point(5, 5)
        };
        // 修改后的文件列表
        private FileList previewFiles { get; } = new FileList()
        {
            HeaderText = "FileName Preview",
            Location = new Point(321, 5)
        };
    }
}
