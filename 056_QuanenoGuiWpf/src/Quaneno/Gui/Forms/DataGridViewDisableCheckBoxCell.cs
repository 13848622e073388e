/*
 * Provides a DataGridView check box cell that can be hidden or greyed out through two flags,
 * CanVisable and Enabled, which are copied on cloning so that settings on a column's template
 * reach its cells. Painting replaces the base rendering: it fills the background, draws the
 * border, and then draws a single check box glyph whose state depends on the flags and the value.
 * Clicks are gated by the same flags. A plain click toggles a bool value directly and repaints the
 * cell.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Quaneno.Gui.Forms
{
    public class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
    {
        public bool CanVisable { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Copies both flags onto the base clone so that a cell cloned from the column's
        /// CellTemplate carries the template's settings.
        /// </summary>
        public override object Clone()
        {
            var cell = (DataGridViewDisableCheckBoxCell)base.Clone();
            cell.Enabled = Enabled;
            cell.CanVisable = CanVisable;
            return cell;
        }

        /// <summary>
        /// Cells start visible and enabled, so the cell acts like a plain check box until a flag is
        /// cleared.
        /// </summary>
        public DataGridViewDisableCheckBoxCell()
        {
            Enabled = true;
            CanVisable = true;
        }

        /// <summary>
        /// Does not call base.Paint, so only what is drawn here appears; the selected state changes
        /// only the background, which uses SelectionBackColor.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            var backColor = cellStyle.BackColor;
            if (elementState.HasFlag(DataGridViewElementStates.Selected))
            {
                backColor = cellStyle.SelectionBackColor;
            }

            using (var backgroundBrush = new SolidBrush(backColor))
            {
                graphics.FillRectangle(backgroundBrush, cellBounds);
            }

            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            var innerCellBounds = cellBounds;
            var borderSize = BorderWidths(advancedBorderStyle);
            innerCellBounds.X += borderSize.X;
            innerCellBounds.Y += borderSize.Y;
            innerCellBounds.Height -= borderSize.Height;
            innerCellBounds.Width -= borderSize.Width;

            // Offsets the glyph's top-left corner 7 pixels left of and 7 pixels above the cell
            // centre; a cell at (100, 20) sized 40x22 puts it at (113, 24).
            var glyphLocation = new Point(cellBounds.X + cellBounds.Width / 2 - 7, cellBounds.Y + cellBounds.Height / 2 - 7);

            // With CanVisable false the background and border are still painted but no glyph is
            // drawn, so the cell looks empty.
            if (!CanVisable) return;

            // A disabled cell, or one with a null or DBNull value, always looks unchecked and
            // disabled, whatever its value.
            if (Enabled && value != null && !(value is System.DBNull))
            {
                // A non-null, non-DBNull value must be a bool or the cast throws.
                if ((bool)value)
                {
                    CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, CheckBoxState.CheckedNormal);
                }
                else
                {
                    CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, CheckBoxState.UncheckedNormal);
                }
            }
            else
            {
                CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, CheckBoxState.UncheckedDisabled);
            }

        }

        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            if (!CanVisable || !Enabled) return;

            // The toggle is skipped when this cell is the current cell in edit mode; base.OnClick
            // still runs for every click that passes the flag check.
            if (Value != null && !(Value is System.DBNull) && !(DataGridView.IsCurrentCellInEditMode && DataGridView.CurrentCellAddress == new Point(ColumnIndex, e.RowIndex)))
            {
                // The value is toggled here on click outside edit mode; a null or DBNull value is
                // left as is.
                var value = (bool)Value;
                Value = !value;
                DataGridView.InvalidateCell(this);
            }
            base.OnClick(e);
        }

        protected override void OnContentClick(DataGridViewCellEventArgs e)
        {
            // Hidden or disabled cells ignore content clicks from the mouse or the space key.
            if (!CanVisable || !Enabled) return;

            base.OnContentClick(e);
        }
    }
}
