/*
 * Hosts a SettingsGridView with OK and Cancel buttons, and checks the RGB grouping of pins before
 * accepting. LoadData fills the grid. The SimulationSettings and GammaAdjustSettings properties
 * read back whatever the grid currently holds. OK first runs CheckRGBGroup over the grid cells and
 * then CheckRGBColor over the pin settings. On the first failure it shows message 6 or 7 and keeps
 * the dialog open. Group only collects the row indexes that share a name, for the first check.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.NorriTec.Gui.SettingsGridViewControl;
using Quaneno.NorriTec.Utility;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Services.Project;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.NorriTec.Gui.Dialog
{
    public class SettingsDialog : Form
    {
        #region Fields

        /// <summary>
        /// OK按键
        /// </summary>
        private Button okButton;
        /// <summary>
        /// Cancel按键
        /// </summary>
        private Button cancelButton;

        /// <summary>
        /// 网格
        /// </summary>
        private SettingsGridView settingsGridView;

        #endregion

        #region Constructor

        /// <summary>
        /// 实例化Settings窗口
        /// </summary>
        public SettingsDialog()
            : base()
        {
            InitialComponent();
        }

        #endregion

        #region Method

        #region Private method

        #region 基本方法

        /// <summary>
        /// 初始化此窗口
        /// </summary>
        private void InitialComponent()
        {
            this.DoubleBuffered = true;
            this.Font = new Font("Arial", 9, FontStyle.Regular);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.Size = new Size(421, 300);

            settingsGridView = new SettingsGridView();
            settingsGridView.Location = new Point(6, 6);
            // At 421×300 the grid covers 403×220 from (6,6) and ends at y = 226. The separator
            // OnPaint draws is at y = 233, and the buttons are at y = 240.
            settingsGridView.Size = new Size(this.Width - 18, this.Height - 80);

            cancelButton = new Button();
            cancelButton.Text = "Cancel";
            // Cancel is right-aligned 12 pixels in, using the default button width, and OK goes 10
            // pixels to its left.
            cancelButton.Location = new Point(this.Width - 12 - cancelButton.Width, this.Height - 60);
            cancelButton.Click += new EventHandler(cancelButton_Click);

            okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(cancelButton.Location.X - 10 - okButton.Width, cancelButton.Location.Y);
            okButton.Click += new EventHandler(okButton_Click);

            this.Controls.Add(settingsGridView);
            this.Controls.Add(cancelButton);
            this.Controls.Add(okButton);
            // Enter goes through okButton_Click, so it runs the same validation as clicking OK.
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }

        #endregion

        #region 自定义方法

        /// <summary>
        /// 检查RGB GROUP中各Pin的数量,即Group名称可以是unassigned，也可以是RGB1，RGB2，...
        /// 但Group名称为RGB1，RGB2时，必须包含三个pin
        /// </summary>
        /// <returns>都符合要求返回true，否则返回false</returns>
        private bool CheckRGBGroup()
        {
            // Starts as true, so a grid whose group names contain no "#" passes.
            bool result = true;
            int columnIndex = -1;
            // The column is found by its Name "RGBGroup". If there is no such column, the check
            // fails outright.
            foreach (DataGridViewColumn column in this.settingsGridView.Columns)
            {
                if (column.Name == "RGBGroup")
                {
                    columnIndex = this.settingsGridView.Columns.IndexOf(column);
                    break;
                }
            }

            if (columnIndex != -1)
            {
                List<Group> groups = new List<Group>();
                // Builds the distinct group names in first-seen order, each with the indexes of
                // the rows that carry it. For example, cells "#1", "unassigned", "#1", "#1" give
                // #1 → {0,2,3} and unassigned → {1}.
                foreach (DataGridViewRow row in this.settingsGridView.Rows)
                {
                    // Every row must have a value in this column, because ToString is called on
                    // it.
                    string groupName = row.Cells[columnIndex].Value.ToString();
                    int rowIndex = this.settingsGridView.Rows.IndexOf(row);

                    if (groups.Count == 0)
                    {
                        Group group = new Group();
                        group.Name = groupName;
                        group.RowIndexes.Add(rowIndex);
                        groups.Add(group);
                    }
                    else
                    {
                        bool find = false;

                        foreach (Group g in groups)
                        {
                            if (g.Name == groupName)
                            {
                                find = true;
                                g.RowIndexes.Add(rowIndex);
                                break;
                            }
                        }
                        if (!find)
                        {
                            Group group = new Group();
                            group.Name = groupName;
                            group.RowIndexes.Add(rowIndex);
                            groups.Add(group);
                        }
                    }
                }

                foreach (Group group in groups)
                {
                    // Only names containing "#" count as RGB groups, and each needs exactly three
                    // rows; names such as unassigned may cover any number of rows. In the example
                    // above, #1 passes, while a "#2" on two rows would fail.
                    if (group.Name.Contains("#"))
                    {
                        if (group.RowIndexes.Count != 3)
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 检查RGB设置是否符合要求，即若有多于一个Pin属于同一个RGB Group，则此三个Pin应设置成不同的输出颜色，每个输出颜色
        /// 只指定给其中一个Pin
        /// </summary>
        /// <returns>多于一个Pin都属于同一个RGB Group，但它们的输出颜色有重复返回false,符合要求返回true</returns>
        private bool CheckRGBColor()
        {
            bool result = true;

            SimulationSettings simulationSettings = this.settingsGridView.SimulationSettings;
            
            // Each pin whose group name contains "#" triggers a scan of all pins for that same
            // name, so a group is checked once for each of its members. The first failing group
            // ends the loop with false.
            foreach (PinSimulationSetting type in simulationSettings.Pins)
            {
                if (type.RGBGroup.Contains("#"))
                {
                    List<PinSimulationSetting> pins = new List<PinSimulationSetting>();

                    foreach (PinSimulationSetting pin in simulationSettings.Pins)
                    {
                        if (pin.RGBGroup == type.RGBGroup)
                        {
                            pins.Add(pin);
                        }
                    }
                    // The group size is checked again here, this time against the settings object
                    // instead of the grid cells.
                    if (pins.Count != 3)
                    {
                        result = false;
                        break;
                    }

                    // All three colours must differ from one another. For example, red, green,
                    // blue passes, while red, green, red fails at the third comparison.
                    if (pins[0].Color != pins[1].Color
                        && pins[1].Color != pins[2].Color
                        && pins[2].Color != pins[0].Color)
                    {
                        // Setting true here cannot hide an earlier failure, because every failure
                        // breaks out of the loop at once.
                        result = true;
                    }
                    else
                    {
                        result = false;
                        break;
                    }
                }
            }
            
            return result;
        }

        #endregion

        #region 事件

        /// <summary>
        /// cancelButton的Click事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// okButton的Click事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Group sizes are checked before colours, so a group of the wrong size reports message
            // 6 even if its colours also clash.
            if (!CheckRGBGroup())
            {
                //获取错误信息的文字
                string message = MessageBook.GetMessage(6);

                //弹出错误信息框
                MessageBoxEx.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returning without setting DialogResult keeps the dialog open so the user can
                // correct the grid.
                return;
            }

            if (!CheckRGBColor())
            {
                //获取错误信息的文字
                string message = MessageBook.GetMessage(7);

                //弹出错误信息框
                MessageBoxEx.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        #endregion

        #region 继承自基类的方法

        /// <summary>
        /// 重写窗口绘图事件
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The separator is drawn 67 pixels above the bottom edge, between the grid and the
            // buttons.
            e.Graphics.DrawLine(Pens.Blue, 6, this.Height - 67, this.Width - 15, this.Height - 67);
        }

        #endregion

        /// <summary>
        /// 重新加载网格数据
        /// </summary>
        /// <param name="SimulationSettings">仿真设置</param>
        /// <param name="GammaAdjustSettings">Gamma设置</param>
        public void LoadData(SimulationSettings SimulationSettings, GammaAdjustSettings GammaAdjustSettings)
        {
            // Replaces the grid contents. The properties below then return what the grid holds.
            this.settingsGridView.LoadData(SimulationSettings, GammaAdjustSettings);
        }

        #endregion

        #region Properties

        /// <summary>
        /// 仿真设置
        /// </summary>
        public SimulationSettings SimulationSettings
        {
            // Read from the grid on each access; the dialog keeps no settings of its own.
            get { return this.settingsGridView.SimulationSettings; }
        }

        /// <summary>
        /// Gamma设置
        /// </summary>
        public GammaAdjustSettings GammaAdjustSettings
        {
            get { return this.settingsGridView.GammaAdjustSettings; }
        }

        #endregion
    }

    #region Group

    /// <summary>
    /// Pairs a group name with the indexes of the grid rows that carry it; CheckRGBGroup uses it to
    /// count rows per group.
    /// </summary>
    internal class Group
    {
        /// <summary>
        /// Group名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Group中Row的序号集
        /// </summary>
        public List<int> RowIndexes { get; set; }

        /// <summary>
        /// 实例化一个Group对象
        /// </summary>
        public Group()
        {
            // Starts with an empty name and an empty list, so row indexes can be added
            // immediately.
            this.Name = string.Empty;
            this.RowIndexes = new List<int>();
        }
    }

    #endregion

}
