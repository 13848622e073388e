/*
 * Supplies the input controls used by the rename option groups, and drives the panel's data flow.
 * NYTextBox filters keystrokes by character class and length and mirrors its text into a text
 * command; NYRadioButton mirrors its checked state into a checked command. The panel loads section
 * names into Names, asks RenameService for renamed versions, and refreshes the preview whenever
 * RenameService reports a change. Excute accepts the preview only when every new name is non-blank
 * and unique ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using Quaneno.QSound.Service;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Command;
using System.IO;

namespace Quaneno.QSound.Gui.PanelComponent
{
    partial class Panel_Rename : AbstractSettingPanel
    {
        # region 验证输入正确性的控件
        class NYTextBox : TextBox
        {
            /// <summary>
            /// Shared by every instance and built on first use from the characters the file system
            /// forbids in file names.
            /// </summary>
            static List<char> _invalid;
            ITextboxCommand _com;

            /// <summary>
            /// Once Text holds this many characters, further typed characters are refused; the
            /// limit applies only when a filter flag is set.
            /// </summary>
            public int MaxTexLength { get; set; } = 5;

            public NYTextBox()
            {
                SuspendLayout();
                Font = PropertyService.RegularFont;
                Width = 43;
                ResumeLayout();
            }

            List<char> Invalid
            {
                get
                {
                    if (_invalid == null)
                    {
                        _invalid = new List<char>();
                        foreach (char ch in Path.GetInvalidFileNameChars())
                        {
                            _invalid.Add(ch);
                        }
                    }
                    return _invalid;
                }
            }

            public ITextboxCommand Com
            {
                get
                {
                    return _com;
                }

                set
                {
                    // Setting the same command again does nothing. A new command loads its text
                    // into the box, and the resulting TextChanged writes that same text back; null
                    // clears the box.
                    if (_com != value)
                    {
                        _com = value;
                        //赋值的过程相当于对com.text的初始化操作，因此不用再new一次
                        Text = _com == null ? string.Empty : _com.Text;
                    }
                }
            }

            public bool IsPath { get; set; }

            public bool IsLetter { get; set; }

            public bool IsDigital { get; set; }

            /// <summary>
            /// Flags are tested in a fixed order (digit plus letter, digit, letter, then path) and
            /// only the first match applies. With no flag set nothing is filtered. Backspace (char
            /// 8) always passes. Text.Length &gt; MaxTexLength - 1 refuses a key once the text is
            /// full; with a limit of 2, for example, a third digit after "12" is dropped.
            /// </summary>
            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                if (IsDigital && IsLetter)
                {
                    if (e.KeyChar != (char)8 && !char.IsLetterOrDigit(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                    else if (e.KeyChar != (char)8 && Text.Length > MaxTexLength - 1)
                    {
                        e.Handled = true;
                    }
                }
                else if (IsDigital && e.KeyChar != (char)8)
                {
                    if (!char.IsDigit(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                    else if (e.KeyChar != (char)8 && Text.Length > MaxTexLength - 1)
                    {
                        e.Handled = true;
                    }
                }
                else if (IsLetter)
                {
                    if (e.KeyChar != (char)8 && !char.IsLetter(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                    else if (e.KeyChar != (char)8 && Text.Length > MaxTexLength - 1)
                    {
                        e.Handled = true;
                    }
                }
                else if (IsPath)
                {
                    if (e.KeyChar != (char)8 && Invalid.Contains(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                    else if (e.KeyChar != (char)8 && Text.Length > MaxTexLength - 1)
                    {
                        e.Handled = true;
                    }
                }
                base.OnKeyPress(e);
            }

            protected override void OnTextChanged(EventArgs e)
            {
                // Every change, whether typed or set in code, is copied into the command.
                if (Com != null)
                {
                    Com.Text = Text;
                }
                base.OnTextChanged(e);
            }
        }

        class NYLabel : Label
        {
            public NYLabel()
            {
                AutoSize = true;
                Font = PropertyService.RegularFont;
            }
        }
        //为了避免再config里面添加内容，采用实例化的方式产生自己所需的radiobutton类型
        class NYRadioButton : RadioButton
        {
            ICheckedCommand _com;

            public NYRadioButton()
            {
                AutoSize = true;
                Font = PropertyService.RegularFont;
            }

            public ICheckedCommand Com
            {
                get
                {
                    return _com;
                }

                set
                {
                    // 这里加了一个判断，防止每次RedioButton赋值都会执行chekced
                    if (_com != value)
                    {
                        _com = value;
                        // A new command loads its checked state into the button, and
                        // OnCheckedChanged then writes that state back; null unchecks the button.
                        Checked = _com == null ? false : _com.Checked;
                    }
                }
            }

            /// <summary>
            /// WinForms raises this both on the button that becomes checked and on the sibling that
            /// loses the check, so every command in a group tracks its button.
            /// </summary>
            protected override void OnCheckedChanged(EventArgs e)
            {
                if (Com != null)
                {
                    Com.Checked = Checked;
                }
                base.OnCheckedChanged(e);
            }
        }
        # endregion

        /// <summary>
        /// Non-empty section names; replaced by the accepted new names when Excute succeeds.
        /// </summary>
        public List<string> Names { get; private set; } = new List<string>();

        public Panel_Rename()
        {
            Initialize();
            LoadData();
        }

        string[] renames { get; set; }

        private void Initialize()
        {
            SuspendLayout();

            Controls.AddRange(new Control[] { changeFilename, autoNumber, changeCase, stringSubtitotion, currentFiles, previewFiles });

            Size = new System.Drawing.Size(641, 400);
            ResumeLayout();

            RenameService.PropertyChanged += new Action<string>(e =>
            {
                // 这里并没有做动态更新，每次有更改都全部重新计算
                renames = RenameService.ReName(Names.ToArray());
                previewFiles.AddItem(renames);
            });
        }

        private void LoadData()
        {
            // Sections whose name is an empty string are left out, and the remaining names keep
            // their order.
            foreach (Section section in from section in ProjectService.CurrentItem.Sections where section.SectionName != string.Empty select section)
            {
                Names.Add(section.SectionName);
            }
            renames = RenameService.ReName(Names.ToArray());
            // 在这里初始赋值
            currentFiles.AddItem(Names.ToArray());
            previewFiles.AddItem(renames);
        }

        public override bool Excute()
        {
            List<string> subNamesMeta = new List<string>();

            // Names are compared trimmed and lower-cased, so "Intro " and "intro" clash. The first
            // blank or repeated name shows a message and returns false, leaving Names unchanged.
            foreach (string name in renames)
            {
                string subName = name.Trim().ToLower();
                if (subName == string.Empty)
                {
                    MessageService.Show("M0002");
                    return false;
                }
                else if (subNamesMeta.Contains(subName))
                {
                    MessageService.Show("M0003");
                    return false;
                }
                else
                {
                    subNamesMeta.Add(subName);
                }
            }
            // 将修改后的数值保存
            Names = new List<string>(renames);
            return true;
        }
    }
}
