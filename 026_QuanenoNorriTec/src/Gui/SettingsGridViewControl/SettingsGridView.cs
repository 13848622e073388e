/*
 * Shows one editable grid row per pin of a SimulationSettings: a read-only pin text, a colour
 * swatch cycled by double-click, a gamma curve preview and an RGB group dropdown. LoadData must
 * run first. It stores the settings and the gamma curves, rebuilds the rows and draws each preview
 * from the curve whose Name matches the pin's Name. Double-clicking a preview edits a copy of the
 * curve in a dialog and, on OK, writes it back into the stored curves and redraws that cell.
 * Reading SimulationSettings turns the rows back into a new settings object, mapping the shared
 * swatch bitmaps to colours by reference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.NorriTec.Gui.SettingsGridViewControl
{
    /// <summary>
    /// Grid editor for per-pin settings in which only the RGB group is edited in place; colour and
    /// gamma change through double-click handlers.
    /// </summary>
    public class SettingsGridView : DataGridView
    {
        /// <summary>
        /// Column objects are kept so the handlers can find their current index with
        /// Columns.IndexOf and read the gamma column's width.
        /// </summary>
        private DataGridViewTextBoxColumn pinColumn = null;
        private DataGridViewImageColumn colorColumn = null;
        private DataGridViewImageColumn gammaAdjustColumn = null;
        private DataGridViewComboBoxColumn groupColumn = null;

        /// <summary>
        /// Three shared swatch images; every coloured Color cell holds one of these exact
        /// instances, and both the double-click cycle and GetSimulationSettings recognise a colour
        /// only by reference equality with them.
        /// </summary>
        private Bitmap redBitmap = null;
        private Bitmap greenBitmap = null;
        private Bitmap blueBitmap = null;

        /// <summary>
        /// These Graphics objects are used only to fill the swatches once in InitialComponent.
        /// </summary>
        private Graphics redGraphic = null;
        private Graphics greenGraphic = null;
        private Graphics blueGraphic = null;

        /// <summary>
        /// Set by LoadData and kept as the source for pin values the grid does not display.
        /// </summary>
        private SimulationSettings simulationSettings = null;

        public SettingsGridView()
        {
            InitialComponent();
        }

        /// <summary>
        /// Runs from the constructor, before any data is loaded: configures the grid, adds the four
        /// columns, hooks the two handlers and paints the swatches.
        /// </summary>
        private void InitialComponent()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeColumns = false;
            AllowUserToResizeRows = false;

            ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            ColumnHeadersDefaultCellStyle.Font = new Font("Arial", 9, FontStyle.Bold);
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            RowHeadersVisible = false;

            pinColumn = new DataGridViewTextBoxColumn();
            pinColumn.Name = "Pin";
            pinColumn.HeaderText = "Pin";
            pinColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The pin text is the key that GetSimulationSettings and the gamma double-click match
            // on; being read-only, it cannot be changed from the grid.
            pinColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            pinColumn.ReadOnly = true;

            colorColumn = new DataGridViewImageColumn();
            colorColumn.Name = "Color";
            colorColumn.HeaderText = "Color";

            gammaAdjustColumn = new DataGridViewImageColumn();
            gammaAdjustColumn.Name = "GammaAdjust";
            gammaAdjustColumn.HeaderText = "Gamma Adjust";

            groupColumn = new DataGridViewComboBoxColumn();
            groupColumn.Name = "RGBGroup";
            groupColumn.HeaderText = "RGB Group";
            groupColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // LoadData writes cells by position, so this add order fixes index 0 as Pin, 1 as
            // Color, 2 as GammaAdjust and 3 as RGBGroup.
            Columns.Add(pinColumn);
            Columns.Add(colorColumn);
            Columns.Add(gammaAdjustColumn);
            Columns.Add(groupColumn);

            CellContentDoubleClick += 
                new DataGridViewCellEventHandler(SettingsGridView_CellContentDoubleClick);
            CurrentCellDirtyStateChanged += 
                new EventHandler(SettingsGridView_CurrentCellDirtyStateChanged);

            // Swatches take the colour column's width and header height as they are at
            // construction, not the later row size; green and blue reuse red's size.
            redBitmap = new Bitmap(colorColumn.Width, colorColumn.HeaderCell.Size.Height);
            redGraphic = Graphics.FromImage(redBitmap);
            redGraphic.FillRectangle(Brushes.Red, 0, 0, redBitmap.Width, redBitmap.Height);

            greenBitmap = new Bitmap(redBitmap.Width, redBitmap.Height);
            greenGraphic = Graphics.FromImage(greenBitmap);
            greenGraphic.FillRectangle(Brushes.Green, 0, 0, greenBitmap.Width, greenBitmap.Height);

            blueBitmap = new Bitmap(redBitmap.Width, redBitmap.Height);
            blueGraphic = Graphics.FromImage(blueBitmap);
            blueGraphic.FillRectangle(Brushes.Blue, 0, 0, blueBitmap.Width, blueBitmap.Height);
        }

        /// <summary>
        /// Commits a dropdown choice in the RGB group column as soon as it is made, so the cell
        /// value changes without waiting for the user to leave the cell; other columns keep the
        /// normal edit flow.
        /// </summary>
        private void SettingsGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (Columns[CurrentCell.ColumnIndex].Name == "RGBGroup")
            {
                EndEdit();
            }
        }

        /// <summary>
        /// Handles double-clicks on two columns: Color cycles the swatch, and GammaAdjust opens the
        /// curve editor for that row's pin.
        /// </summary>
        private void SettingsGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (Columns[e.ColumnIndex].Name == "Color")
            {
                // Header double-clicks (row -1) are skipped. The swatch cycles red to green to
                // blue to red, and a cell whose value is none of the three bitmaps, such as a pin
                // whose Color had no case in LoadData, is left unchanged.
                if (e.RowIndex >= 0 && e.RowIndex < Rows.Count &&
                    Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewImageCell)
                {
                    DataGridViewImageCell cell = Rows[e.RowIndex].Cells[e.ColumnIndex]
                        as DataGridViewImageCell;
                    if (cell.Value == redBitmap)
                    {
                        cell.Value = greenBitmap;
                        return;
                    }
                    else if (cell.Value == greenBitmap)
                    {
                        cell.Value = blueBitmap;
                        return;
                    }
                    else if (cell.Value == blueBitmap)
                    {
                        cell.Value = redBitmap;
                        return;
                    }
                }
            }
            else if (Columns[e.ColumnIndex].Name == "GammaAdjust")
            {
                // A header double-click carries RowIndex -1 and has no pin to edit.
                if (e.RowIndex == -1) return;
                int pinColumnIndex = Columns.IndexOf(pinColumn);
                string pinColumnValue = string.Empty;
                if (pinColumnIndex != -1)
                {
                    pinColumnValue = Rows[e.RowIndex].Cells[pinColumnIndex].Value.ToString();
                }
                // The curve to edit is the first one whose Text equals this row's pin text; the
                // break further down stops the search after it.
                if (pinColumnValue != string.Empty)
                {
                    foreach (GammaAdjustCurve curve in GammaAdjustSettings.GammaAdjustCurves)
                    {
                        if (curve.Text == pinColumnValue)
                        {
                            // The dialog gets a fresh settings object holding one copy of the
                            // curve with duplicated dots, so edits in the dialog do not touch the
                            // stored curve unless OK is pressed.
                            GammaAdjustSettings settings = new GammaAdjustSettings();
                            settings.ProductVersion = GammaAdjustSettings.ProductVersion;

                            GammaAdjustCurve editCurve = new GammaAdjustCurve();
                            editCurve.Name = curve.Name;
                            editCurve.Text = curve.Text;
                            editCurve.Curve = new PathCurve();
                            List<IDot> sourceDots = new List<IDot>();

                            foreach (IDot dot in curve.Curve.PathDots)
                            {
                                IDot sourceDot = new Dot(dot.Abscissa, dot.Ordinate);
                                sourceDots.Add(sourceDot);
                            }
                            
                            editCurve.Curve.PathDots = sourceDots;
                            settings.GammaAdjustCurves.Add(editCurve);

                            GammaAdjustDialog adjustDialog = new GammaAdjustDialog(false);
                            adjustDialog.Initialize(settings);

                            // On OK, each returned curve replaces the Curve of the stored curve
                            // with the same Name and that row's preview is redrawn; on cancel
                            // nothing changes.
                            if (adjustDialog.ShowDialog() == DialogResult.OK)
                            {
                                foreach (GammaAdjustCurve newCurve in adjustDialog.Settings.GammaAdjustCurves)
                                {
                                    foreach (GammaAdjustCurve setCurve in GammaAdjustSettings.GammaAdjustCurves)
                                    {
                                        if (setCurve.Name == newCurve.Name)
                                        {
                                            setCurve.Curve = newCurve.Curve;
                                            int index = Columns.IndexOf(gammaAdjustColumn);
                                            if (index == -1) break;
                                            GammaAdjustGraphicProperties properties = 
                                                new GammaAdjustGraphicProperties();
                                            properties.GraphicSize = new SizeF(
                                                gammaAdjustColumn.Width,
                                                Rows[e.RowIndex].Height - 1.0f);
                                            properties.BackgroundBrush = Brushes.White;
                                            properties.LinePen = Pens.Blue;
                                            properties.MarginPen = null;
                                            List<ICurve> curves = new List<ICurve>();

                                            ICurve pathCurve = new PathCurve();
                                            List<IDot> preViewDots = new List<IDot>();
                                            // Same coordinate mapping as in LoadData: a 0-to-100
                                            // curve is scaled to the cell size with the vertical
                                            // axis flipped.
                                            foreach (IDot dot in setCurve.Curve.PathDots)
                                            {
                                                double x = properties.GraphicSize.Width / 100.0f * dot.Abscissa;
                                                double y = properties.GraphicSize.Height / 100.0f *
                                                    (100.0 - dot.Ordinate);
                                                IDot dotGrabBmp = new Dot(x, y);
                                                preViewDots.Add(dotGrabBmp);
                                            }
                                            pathCurve.PathDots = preViewDots;
                                            curves.Add(pathCurve);

                                            Rows[e.RowIndex].Cells[index].Value =
                                                GuiHandler.GetGammaAdjustPreview(properties, curves);
                                            break;
                                        }
                                    }
                                }
                            }
                            // Stops after the first curve whose Text matched, whether or not the
                            // dialog was accepted.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds fresh settings from the rows. Name, Enable and Percentage are carried over from the
        /// loaded pin with the same Text, and stay at their defaults when none matches. This needs
        /// LoadData to have run first.
        /// </summary>
        private SimulationSettings GetSimulationSettings()
        {
            // This local shadows the field, which the loop below reaches through
            // this.simulationSettings.
            var simulationSettings = new SimulationSettings();

            int pinColumnIndex = Columns.IndexOf(pinColumn);
            int colorColumnIndex = Columns.IndexOf(colorColumn);
            int groupColumnIndex = Columns.IndexOf(groupColumn);

            // If any of the three columns is missing, the result has no pins.
            if (pinColumnIndex != -1 && colorColumnIndex != -1 && groupColumnIndex != -1)
            {
                foreach (DataGridViewRow row in Rows)
                {
                    PinSimulationSetting setting = new PinSimulationSetting();
                    setting.Text = row.Cells[pinColumnIndex].Value.ToString();
                    
                    foreach (PinSimulationSetting curSetting in this.simulationSettings.Pins)
                    {
                        if (curSetting.Text == setting.Text)
                        {
                            setting.Name = curSetting.Name;
                            setting.Enable = curSetting.Enable;
                            setting.Percentage = curSetting.Percentage;
                            break;
                        }
                    }

                    // A colour cell that holds none of the three swatches leaves Color at its
                    // default value.
                    if (row.Cells[colorColumnIndex].Value == redBitmap)
                    {
                        setting.Color = SimulationColor.Red;
                    }
                    else if (row.Cells[colorColumnIndex].Value == greenBitmap)
                    {
                        setting.Color = SimulationColor.Green;
                    }
                    else if (row.Cells[colorColumnIndex].Value == blueBitmap)
                    {
                        setting.Color = SimulationColor.Blue;
                    }

                    // Stores the selected dropdown string, for example "-" or "#2", as the group.
                    setting.RGBGroup = row.Cells[groupColumnIndex].Value.ToString();

                    simulationSettings.Pins.Add(setting);
                }
            }

            return simulationSettings;
        }

        private GammaAdjustSettings GetGammaAdjustSettings()
        {
            return new GammaAdjustSettings();
        }

        /// <summary>
        /// Stores both settings objects and replaces all rows with one row per pin, in list order.
        /// The parameter names shadow the properties, so the this. prefix selects the stored
        /// targets.
        /// </summary>
        public void LoadData(SimulationSettings SimulationSettings, GammaAdjustSettings GammaAdjustSettings)
        {
            this.simulationSettings = SimulationSettings;
            this.GammaAdjustSettings = GammaAdjustSettings;

            // Clear all of rows
            Rows.Clear();

            foreach (PinSimulationSetting setting in this.simulationSettings.Pins)
            {
                DataGridViewRow row = new DataGridViewRow();
                // CreateCells gives the row one cell per grid column, typed by that column, which
                // the indexed casts below rely on.
                row.CreateCells(this);

                // Pin name column cell
                row.Cells[0].Value = setting.Text;

                // Color column cells
                switch (setting.Color)
                {
                    case SimulationColor.Red:
                        row.Cells[1].Value = redBitmap;
                        break;
                    case SimulationColor.Green:
                        row.Cells[1].Value = greenBitmap;
                        break;
                    case SimulationColor.Blue:
                        row.Cells[1].Value = blueBitmap;
                        break;
                    // A colour without a case leaves the swatch cell empty, and the double-click
                    // cycle then ignores that cell.
                    default:
                        break;
                }

                // RGB column cells
                DataGridViewComboBoxCell groupCell = row.Cells[3] as DataGridViewComboBoxCell;
                // Every row offers the same choices: "-" and then "#1" to "#N" for N pins. With 3
                // pins the list is -, #1, #2, #3.
                groupCell.Items.Add("-");
                for (int i = 1; i <= this.simulationSettings.Pins.Count; ++i)
                {
                    groupCell.Items.Add("#" + i.ToString());
                }
                groupCell.Value = setting.RGBGroup;

                // Gamma adjust column cells
                DataGridViewImageCell cell = row.Cells[2] as DataGridViewImageCell;
                GammaAdjustGraphicProperties properties = new GammaAdjustGraphicProperties();
                properties.GraphicSize = new SizeF(gammaAdjustColumn.Width,
                    row.Height - 1.0f);
                properties.BackgroundBrush = Brushes.White;
                properties.LinePen = Pens.Blue;
                properties.MarginPen = null;
                List<ICurve> curves = new List<ICurve>();
                // The preview uses the curve whose Name equals the pin's Name; when none matches,
                // GetGammaAdjustPreview is called with an empty list.
                foreach (GammaAdjustCurve curve in this.GammaAdjustSettings.GammaAdjustCurves)
                {
                    if (curve.Name == setting.Name)
                    {
                        ICurve pathCurve = new PathCurve();
                        List<IDot> dots = new List<IDot>();
                        foreach (IDot dot in curve.Curve.PathDots)
                        {
                            // Treats curve coordinates as 0 to 100 and flips the vertical axis
                            // because image y grows downward. For example, width 100, height 21
                            // and dot (50, 80) give x 50 and y 21/100*20 = 4.2.
                            double x = properties.GraphicSize.Width / 100.0f * dot.Abscissa;
                            double y = properties.GraphicSize.Height / 100.0f *
                                (100.0 - dot.Ordinate);
                            IDot dotGrabBmp = new Dot(x, y);
                            dots.Add(dotGrabBmp);
                        }
                        pathCurve.PathDots = dots;
                        curves.Add(pathCurve);
                        break;
                    }
                }
                cell.Value = GuiHandler.GetGammaAdjustPreview(properties, curves);

                Rows.Add(row);
            }
        }

        /// <summary>
        /// Each read rebuilds a new object from the current rows, so changes made to a returned
        /// instance do not flow back into the grid.
        /// </summary>
        public SimulationSettings SimulationSettings { get { return GetSimulationSettings(); } }

        /// <summary>
        /// Holds the curves passed to LoadData; an accepted gamma edit replaces Curve on the
        /// matching items of this object's list in place.
        /// </summary>
        public GammaAdjustSettings GammaAdjustSettings { get; private set; }
    }

    public class PinSimulationSetting
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public SimulationColor Color { get; set; }

        public bool Enable { get; set; }

        public string RGBGroup { get; set; }

        public double Percentage { get; set; }

        /// <summary>
        /// Defaults are an empty Name and Text, enabled, and group "-", the first dropdown entry;
        /// Color and Percentage keep their type defaults.
        /// </summary>
        public PinSimulationSetting()
        {
            Name = string.Empty;
            Text = string.Empty;
            Enable = true;
            RGBGroup = "-";
        }
    }

    /// <summary>
    /// Container for the pin list; Pins starts empty, and its order sets the row order in LoadData.
    /// </summary>
    public class SimulationSettings
    {
        public List<PinSimulationSetting> Pins { get; set; }

        public SimulationSettings()
        {
            Pins = new List<PinSimulationSetting>();
        }
    }
}
