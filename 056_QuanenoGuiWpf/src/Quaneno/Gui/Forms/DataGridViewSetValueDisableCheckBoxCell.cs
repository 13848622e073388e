/*
 * Extends the hideable check box cell with a painting rule that still shows a disabled cell's bool
 * value, drawing CheckedDisabled or UncheckedDisabled. The base cell instead always draws a
 * disabled cell as unchecked. Cloning, the two flags and click handling are inherited unchanged.
 * Only Paint is replaced, again without calling the base, so the background, border and glyph are
 * all drawn here.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Quaneno.Gui.Forms
{
    /// <summary>
    /// 也會將New值顯示（若有）
    /// </summary>
    public class DataGridViewSetValueDisableCheckBoxCell : DataGridViewDisableCheckBoxCell
    {
        /// <summary>
        /// The background and border are painted exactly as in the base cell before the glyph is
        /// chosen.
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

            // Same centring as the base cell: the glyph's corner sits 7 pixels left of and above
            // the cell centre.
            var glyphLocation = new Point(cellBounds.X + cellBounds.Width / 2 - 7, cellBounds.Y + cellBounds.Height / 2 - 7);

            // A hidden cell keeps its background and border but gets no glyph.
            if (!CanVisable) return;
            if (value != null && !(value is System.DBNull))
            {
                // Enabled only picks the normal or the disabled look; the checked state follows
                // the value in both branches, so true while disabled draws CheckedDisabled.
                if (Enabled)
                {
                    // A non-null, non-DBNull value must be a bool or the cast throws.
                    if ((bool)value)
                    {
                        CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, CheckBoxState.CheckedNormal);
                        return;
                    }
                    CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, CheckBoxState.UncheckedNormal);
                    return;
                }
                else
                {
                    if ((bool)value)
                    {
                        CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, CheckBoxState.CheckedDisabled);
                        return;
                    }
                    CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, CheckBoxState.UncheckedDisabled);
                    return;
                }
            }
            // A null or DBNull value is drawn as unchecked and disabled.
            CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, CheckBoxState.UncheckedDisabled);
        }
    }
}
