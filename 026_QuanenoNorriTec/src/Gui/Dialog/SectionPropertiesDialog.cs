/*
 * Lets the user rename a section and change its signal length in milliseconds, and returns both
 * through SectionName and SignalLength after OK. The constructor stores the incoming name first,
 * because InitialComponent reads it to fill the text box and to look up the section through
 * ProjectServices. The starting length is the time of the last node in the section's first
 * channel. Key filters limit what can be typed, and OnPaint draws a separator above the buttons.
 * OK copies the edited values into the properties and closes with DialogResult.OK; Cancel leaves
 * the properties as they were loaded.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Utility;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Services.Project;
using Quaneno.Action.Core;

namespace Quaneno.NorriTec.Gui.Dialog
{
    /// <summary>
    /// Section窗口
    /// </summary>
    public class SectionPropertiesDialog : Form
    {
        #region Fields
        /// <summary>
        /// Section名称Label
        /// </summary>
        private Label sectionNameLabel = null;

        /// <summary>
        /// Signal Length Label
        /// </summary>
        private Label signalLengthLabel = null;

        /// <summary>
        /// 单位Label
        /// </summary>
        private Label signalLengthUnitLabel = null;

        /// <summary>
        /// Section名称TextBox
        /// </summary>
        private TextBox sectionNameTextBox = null;

        /// <summary>
        /// Signal Length输入框
        /// </summary>
        private NumericUpDown signalLengthNumericUpDown = null;

        /// <summary>
        /// OK按键
        /// </summary>
        private Button okButton = null;

        /// <summary>
        /// Cancel按键
        /// </summary>
        private Button cancelButton = null;

        /// <summary>
        /// 线条颜色
        /// </summary>
        private Pen drawLineColor = null;

        #endregion

        #region Constructor

        /// <summary>
        /// <para>根据输入的Section名称实例化一个窗口</para>
        /// <para>传入的SectionName是没有Non Insert匹配的Section名</para>
        /// <para>即如果原来的Section名块为： Section1，则Section1-Non Insert块不会显示</para>
        /// </summary>
        /// <param name="SectionName">Section名</param>
        public SectionPropertiesDialog(string SectionName)
        {
            #region 属性初始化

            // Must run before InitialComponent, which reads SectionName both for the text box and
            // for ProjectServices.GetSection.
            this.SectionName = SectionName;
            CenterToScreen();
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.Text = "Section Properties";

            #endregion

            InitialComponent();
            // Set here, after InitialComponent has created the buttons, so that Enter presses OK
            // and Escape presses Cancel.
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }

        #endregion

        #region Method

        /// <summary>
        /// 初始化此窗口的组件
        /// </summary>
        private void InitialComponent()
        {
            //起始位置y坐标
            int y = 10;
            #region sectionLabel

            sectionNameLabel = new Label();
            sectionNameLabel.AutoSize = true;
            // The label sits 3 pixels lower than the text box on the same row, so their text lines
            // up.
            sectionNameLabel.Location = new Point(10, y + 3);
            sectionNameLabel.Text = "Section Name :";
            this.Controls.Add(sectionNameLabel);

            #endregion

            #region sectionNameTextBox

            sectionNameTextBox = new TextBox();
            // The text box starts 3 pixels to the right of the auto-sized label's right edge.
            sectionNameTextBox.Location = new Point(sectionNameLabel.Location.X + sectionNameLabel.Width + 3, y);
            sectionNameTextBox.Width = 100;
            sectionNameTextBox.Text = this.SectionName;
            sectionNameTextBox.Select();
            sectionNameTextBox.KeyPress += new KeyPressEventHandler(sectionNameTextBox_KeyPress);
            this.Controls.Add(sectionNameTextBox);

            #endregion

            #region signalLengthLabel

            signalLengthLabel = new Label();
            signalLengthLabel.AutoSize = true;
            // The second row starts 20 pixels below the name label.
            signalLengthLabel.Location = new Point(sectionNameLabel.Location.X, sectionNameLabel.Location.Y + sectionNameLabel.Height + 20);
            signalLengthLabel.Text = "Signal Length :";
            this.Controls.Add(signalLengthLabel);

            #endregion

            #region signalLengthNumericUpDown

            signalLengthNumericUpDown = new NumericUpDown();
            // Shifted up 5 pixels from its label so the text baselines line up.
            signalLengthNumericUpDown.Location = new Point(signalLengthLabel.Location.X + signalLengthLabel.Width + 3, signalLengthLabel.Location.Y - 5);
            signalLengthNumericUpDown.Size = new Size(80, signalLengthNumericUpDown.Height);

            ISection sec = ProjectServices.GetSection(SectionName);
            // Requires the section to have at least one channel, and that channel to have at least
            // one node. The length shown is the time of the last node.
            SignalLength = sec.Channels[0].Nodes[sec.Channels[0].Nodes.Count - 1].Time;
            signalLengthNumericUpDown.Maximum = 10000;
            signalLengthNumericUpDown.Minimum = 0;
            // Minimum and Maximum are set first, so this assignment is checked against 0–10000; a
            // length outside that range throws ArgumentOutOfRangeException. The double is
            // converted to decimal through its string form.
            signalLengthNumericUpDown.Value = decimal.Parse(SignalLength.ToString());
            // Each arrow click changes the length by one ChipSpecification.TimeBase step.
            signalLengthNumericUpDown.Increment = decimal.Parse((ChipSpecification.TimeBase).ToString());
            signalLengthNumericUpDown.KeyPress += new KeyPressEventHandler(signalLengthNumericUpDown_KeyPress);
            this.Controls.Add(signalLengthNumericUpDown);

            #endregion
            
            #region signalLengthUnitLabel

            signalLengthUnitLabel = new Label();
            signalLengthUnitLabel.AutoSize = true;
            signalLengthUnitLabel.Text = "ms";
            this.Controls.Add(signalLengthUnitLabel);
            // Placed 3 pixels to the right of the numeric box and 4 pixels lower, so the "ms" text
            // lines up with the number.
            signalLengthUnitLabel.Location = new Point(signalLengthNumericUpDown.Location.X + signalLengthNumericUpDown.Width + 3, signalLengthNumericUpDown.Location.Y + 4);

            #endregion

            #region cancelButton

            cancelButton = new Button();
            cancelButton.AutoSize = false;
            cancelButton.Size = new Size(70, 24);
            // This first placement uses the form's current width. Both buttons are moved again
            // once the form's size is computed below.
            cancelButton.Location = new Point(this.Width - cancelButton.Width - 13, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 18);
            cancelButton.Text = "Cancel";
            cancelButton.Click += new EventHandler(cancelButton_Click);
            this.Controls.Add(cancelButton);

            #endregion

            #region okButton

            okButton = new Button();
            okButton.AutoSize = false;
            okButton.Size = new Size(70, 24);
            okButton.Location = new Point(cancelButton.Location.X - cancelButton.Width - 5, cancelButton.Location.Y);
            okButton.Text = "OK";
            okButton.Click += new EventHandler(okButton_Click);
            this.Controls.Add(okButton);

            #endregion

            #region 窗口

            // Width is the name text box's right edge plus 15. Height is the Cancel button's
            // bottom edge plus 38.
            this.Size = new Size(sectionNameTextBox.Location.X + sectionNameTextBox.Width + 15, cancelButton.Location.Y + cancelButton.Height + 38);

            //重新定位cancelButton和okButton
            cancelButton.Location = new Point(this.Width - cancelButton.Width - 26, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 18);
            // After the resize, Cancel is right-aligned 26 pixels in from the new width, and OK
            // moves to the left side at x = 20 on the same row.
            okButton.Location = new Point(sectionNameLabel.Location.X + 10, cancelButton.Location.Y);

            #endregion

            // Created once here and reused by OnPaint on every repaint.
            drawLineColor = new Pen(Color.Blue);
        }

        /// <summary>
        /// signalLengthNumericUpDown的KeyPress事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">KeyPress参数</param>
        private void signalLengthNumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only characters that Char.IsNumber accepts (this includes non-ASCII numeric
            // characters), Backspace and Enter get through. A decimal point or minus sign cannot
            // be typed.
            if (!Char.IsNumber(e.KeyChar) && e.KeyChar != '\b' && e.KeyChar != '\r') //如果输入的不是数字键，也不是回车键、Backspace键，则取消该输入
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        /// <summary>
        /// sectionNameTextBox的KeyPress事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">KeyPress参数</param>
        private void sectionNameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typed names are limited to letters, digits and underscore, plus Backspace and Enter.
            if (!Char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != '_' && e.KeyChar != '\b' && e.KeyChar != '\r') //如果输入的不是字母、数字、下划线，也不是回车键、Backspace键，则取消该输入
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        #region Control event

        /// <summary>
        /// OK按键的Click事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void okButton_Click(object sender, EventArgs e)
        {
            #region 业务逻辑

            // Values are copied only here, so after Cancel the properties still hold the name and
            // length from construction.
            this.SectionName = sectionNameTextBox.Text;
            // The decimal is cast to float before it is stored in the double property, so it keeps
            // only float precision; for example, 0.1 becomes about 0.100000001.
            this.SignalLength = (float)signalLengthNumericUpDown.Value;

            #endregion

            // Setting DialogResult is enough to end a dialog shown with ShowDialog. Close also
            // ends a form that was shown modelessly.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Cancel按键的Click事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion

        /// <summary>
        /// 重写OnPaint事件
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The line runs from x = 7 to the width minus 15, 10 pixels below the numeric box,
            // which puts it between the inputs and the buttons 18 pixels lower.
            e.Graphics.DrawLine(drawLineColor, sectionNameLabel.Location.X - 3, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 10,
                this.Width - 15, signalLengthNumericUpDown.Location.Y + signalLengthNumericUpDown.Height + 10);
        }

        #endregion

        #region Properties

        /// <summary>
        /// 获取Signal长度，单位：毫秒(ms)，结果值为用户输入值
        /// </summary>
        public double SignalLength { get; private set; }

        /// <summary>
        /// 获取用户输入的section名
        /// </summary>
        public string SectionName { get; private set; }

        #endregion
    }
}
