/*
 * Draws a group box with a filled color swatch and a centered label showing the level of a single
 * pin, or the red, green and blue levels of a pin group. Assigning Settings rebuilds the title at
 * once, while the label text is rebuilt on every paint. Resize recomputes the swatch rectangle,
 * and both Resize and Paint re-center the label. A group with other than one pin needs a red, a
 * green and a blue pin, or the title and label keep their previous text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.NorriTec.Gui.SettingsGridViewControl;

namespace Quaneno.NorriTec.Gui
{
    public class SimulationRgbGroupBox : TitleAlignmentGroupBox
    {
        private SimulationRgbGroup settings = null;
        private readonly double level;

        /// <summary>
        /// Fill color for the swatch; a new value shows on the next paint.
        /// </summary>
        public Color Color { get; set; } = SystemColors.Control;

        /// <summary>
        /// Swatch area: 6 pixels in from each side, 21 below the top for the title and 28 above the
        /// bottom for the label; in a 200x150 box it spans (6,21) to (194,122).
        /// </summary>
        RectangleF colorRegion;
        Color marginColor = SystemColors.ControlDark;

        Label levelLabel;

        public SimulationRgbGroupBox() : base()
        {
            colorRegion = new RectangleF();
            colorRegion.Location = new PointF(6, 21);
            colorRegion.Size = new SizeF(this.Width - 12, this.Height - 49);

            levelLabel = new Label();
            levelLabel.AutoSize = true;
            // Placeholder text until RefreshLabel replaces it during a paint with Settings
            // assigned.
            levelLabel.Text = "Level = " + level.ToString() + " %";
            levelLabel.Font = new Font("Arial", 9, FontStyle.Regular);
            this.Controls.Add(levelLabel);

            this.Paint += SimulationRgbGroupBox_Paint;
            this.Resize += SimulationRgbGroupBox_Resize;
        }

        private void SimulationRgbGroupBox_Resize(object sender, EventArgs e)
        {
            colorRegion.Size = new SizeF(this.Width - 12, this.Height - 49);

            // Measuring the label needs a Graphics, which is created here and disposed after use;
            // the label sits 20 pixels above the bottom edge, centered horizontally.
            Graphics g = CreateGraphics();
            SizeF size = g.MeasureString(levelLabel.Text, levelLabel.Font);
            levelLabel.Location = new Point((int)((this.Width - size.Width) / 2), this.Height - 20);
            g.Dispose();
        }

        private void SimulationRgbGroupBox_Paint(object sender, PaintEventArgs e)
        {

            Brush br = new SolidBrush(Color);
            e.Graphics.FillRectangle(br, colorRegion);
            br.Dispose();

            Pen p = new Pen(marginColor);
            e.Graphics.DrawRectangle(p, colorRegion.X, colorRegion.Y, colorRegion.Width, colorRegion.Height);
            p.Dispose();

            // The text is refreshed before it is measured, so the centering uses the new string
            // width.
            RefreshLabel();

            SizeF size = e.Graphics.MeasureString(levelLabel.Text, levelLabel.Font);
            // Adding 0.5 before the int cast rounds instead of truncating: width 200 and text
            // width 81 give 59.5 + 0.5 = 60, where Resize places it at 59.
            levelLabel.Location = new Point((int)((this.Width - size.Width) / 2 + 0.5), this.Height - 20);

        }

        private void RefreshLabel()
        {
            if (settings != null)
            {
                int percentageSigle, percentageRed, percentageGreen, percentageBlue;

                // A single pin shows only its level, whatever its color.
                if (settings.Pins.Count == 1)
                {
                    percentageSigle = (int)settings.Pins[0].Percentage;
                    levelLabel.Text = "Level=" + percentageSigle.ToString() + "%";
                    return;
                }

                PinSimulationSetting red = null;
                PinSimulationSetting green = null;
                PinSimulationSetting blue = null;
                // If several pins share a color, the last one in the list wins; pins of any other
                // color are ignored.
                foreach (var pin in settings.Pins)
                {
                    switch (pin.Color)
                    {
                        case SimulationColor.Red:
                            red = pin;
                            break;
                        case SimulationColor.Green:
                            green = pin;
                            break;
                        case SimulationColor.Blue:
                            blue = pin;
                            break;

                        default:
                            break;
                    }

                }

                // With zero pins or any of the three colors missing, the label keeps its previous
                // text.
                if (red == null || green == null || blue == null)
                    return;

                percentageRed = (int)red.Percentage;
                percentageGreen = (int)green.Percentage;
                percentageBlue = (int)blue.Percentage;

                string redString = red.Text + "=" + percentageRed.ToString() + "%";
                string greenString = green.Text + "=" + percentageGreen.ToString() + "%";
                string blueString = blue.Text + "=" + percentageBlue.ToString() + "%";

                levelLabel.Text = redString + ", " + greenString + ", " + blueString;

            }
        }

        /// <summary>
        /// Uses the same selection rules as RefreshLabel: one pin gives its own text as the title,
        /// otherwise the title is the group name followed by the red, green and blue pin texts.
        /// </summary>
        private void RefreshText()
        {
            if (settings != null)
            {
                if (settings.Pins.Count == 1)
                {
                    this.Text = (settings.Pins[0]).Text;
                    return;
                }


                PinSimulationSetting red = null;
                PinSimulationSetting green = null;
                PinSimulationSetting blue = null;
                foreach (var pin in settings.Pins)
                {
                    switch (pin.Color)
                    {
                        case SimulationColor.Red:
                            red = pin;
                            break;
                        case SimulationColor.Green:
                            green = pin;
                            break;
                        case SimulationColor.Blue:
                            blue = pin;
                            break;

                        default:
                            break;
                    }

                }

                if (red == null || green == null || blue == null)
                    return;

                string text = settings.Name + " : ";
                text += red.Text + ", " + green.Text + ", " + blue.Text;

                this.Text = text;
            }
        }

        public SimulationRgbGroup Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
                // Only the title is rebuilt here; the label follows on the next paint, which the
                // Text setter requests whenever RefreshText sets the title.
                RefreshText();
            }
        }
    }
}
