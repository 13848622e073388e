/*
 * Shows a small fixed dialog of colour swatches and records the one the user clicks. The
 * constructor stores the colour list and builds one ColorGrid hit box per colour. The Paint
 * handler draws the squares, and the MouseDown handler tests the click against those boxes.
 * Painting and hit testing use the same rows of five, 22.5 pixels apart, but each computes them
 * separately, so a layout change must be made in both places.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    public class ColorBlocksDialog : Form
    {
        public ColorBlocksDialog()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The list must be stored in colors before GenerateColorBlocks runs, because the blocks
        /// are built from the field rather than from the argument.
        /// </summary>
        public ColorBlocksDialog(List<Color> Colors)
        {
            InitializeComponent();
            colors = Colors;
            GenerateColorBlocks(Colors);
        }
        public Color SelectedColor { get; private set; }

        private readonly List<Color> colors = new List<Color>();
        /// <summary>
        /// Holds one hit box per entry of colors, in the same order, so index i of both lists
        /// refers to the same swatch.
        /// </summary>
        private readonly List<ColorGrid> colorBlocks = new List<ColorGrid>();
        private readonly Pen marginPen = new Pen(SystemColors.ControlDark);

        /// <summary>
        /// With ControlBox off there is no close button, so the mouse handler, which closes on
        /// every click, is the way out of the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            Size = new Size(119, 72);
            ShowInTaskbar = false;
            Paint += ColorBlocksDialog_Paint;
            MouseDown += ColorBlocksDialog_MouseDown;
        }
        private void ColorBlocksDialog_Paint(
            object sender,
            PaintEventArgs e)
        {
            // Painting fills the rows of five only as far as the list reaches.
            if (colors != null && colors.Count > 0)
            {
                //draw color blocks
                for (int i = 0; i < Math.Min(5, colors.Count); i++)
                {
                    // Column x is 3.5 + column * 22.5. For example, index 7 is in the second row
                    // (y 25), column 2, so its square starts at x 48.5.
                    e.Graphics.FillRectangle(new System.Drawing.SolidBrush(
                        colors[i]),
                        (float)(3.5 + i * 22.5),
                        3,
                        16,
                        16);
                    e.Graphics.DrawRectangle(
                        marginPen,
                        (float)(3.5 + i * 22.5),
                        3,
                        16,
                        16);
                }
                for (int i = 5; i < Math.Min(10, colors.Count); i++)
                {
                    e.Graphics.FillRectangle(
                        new System.Drawing.SolidBrush(
                        colors[i]),
                        (float)(3.5 + (i - 5) * 22.5),
                        25,
                        16,
                        16);
                    e.Graphics.DrawRectangle(
                        marginPen,
                        (float)(3.5 + (i - 5) * 22.5),
                        25,
                        16,
                        16);
                }
                // Every colour from index 10 onward goes into this third row, so a list longer
                // than fifteen keeps extending the row to the right.
                for (int i = 10; i < colors.Count; i++)
                {
                    e.Graphics.FillRectangle(
                        new System.Drawing.SolidBrush(
                        colors[i]),
                        (float)(3.5 + (i - 10) * 22.5),
                        47,
                        16,
                        16);
                    e.Graphics.DrawRectangle(
                        marginPen,
                        (float)(3.5 + (i - 10) * 22.5),
                        47,
                        16,
                        16);
                }
            }
        }

        private void ColorBlocksDialog_MouseDown(
            object sender,
            MouseEventArgs e)
        {
            // The first box containing the click wins. If no box matches, SelectedColor keeps its
            // previous value and DialogResult is not set to OK.
            foreach(ColorGrid cg in colorBlocks)
            {
                if(cg.Contains(e.Location))
                {
                    SelectedColor = cg.Color;
                    DialogResult = DialogResult.OK;
                    break;
                }
            }
            // The dialog closes on any mouse press, whether or not it landed on a swatch.
            Close();
        }
        private void GenerateColorBlocks(List<Color> Colors)
        {
            colorBlocks.Clear();
            foreach (Color c in colors)
            {
                ColorGrid colorGrid = new ColorGrid
                {
                    Color = c
                };
                colorBlocks.Add(colorGrid);
            }

            // Positions are assigned row by row for however many colours there are.
            for (int i = 0; i < Math.Min(5, colorBlocks.Count); i++)
            {
                // These positions must match the ones used in ColorBlocksDialog_Paint, or a click
                // would select a colour other than the square drawn under it.
                colorBlocks[i].Location = new PointF(
                    3.5f + i * 22.5f,
                    3);
            }
            for (int i = 5; i < Math.Min(10, colorBlocks.Count); i++)
            {
                colorBlocks[i].Location = new PointF(
                    3.5f + (i - 5) * 22.5f,
                    25);
            }
            for (int i = 10; i < colors.Count; i++)
            {
                colorBlocks[i].Location = new PointF(
                    3.5f + (i - 10) * 22.5f,
                    47);
            }
        }
    }
    /// <summary>
    /// Hit box for one swatch: a Color together with its top-left Location and Size, which defaults
    /// to the 16 by 16 square the dialog paints.
    /// </summary>
    public class ColorGrid
    {
        public PointF Location { get; set; } = new PointF(0, 0);
        public SizeF Size { get; set; } = new SizeF(16, 16);
        public Color Color { get; set; } = SystemColors.Control;

        private Color marginColor = SystemColors.ControlDark;
        public bool Contains(PointF Position)
        {
            bool result = false;
            // Both edges count as inside. A box at x 3.5 accepts clicks from 3.5 through 19.5
            // inclusive.
            if(Location.Y <= Position.Y &&
                Position.Y <= Location.Y + Size.Height)
            {
                if(Location.X <= Position.X &&
                    Position.X <= Location.X + Size.Width)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
