using System.Drawing;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Miviria.Core.WinForms;
using Miviria.TextEditor;
using Miviria.TextEditor.Document;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// Name column. Breakpoint entries are drawn as the name followed by the coloured source line;
    /// other rows use the default text drawing.
    /// </summary>
    public sealed class ItemName : NodeTextBox
    {
        /// <summary>
        /// Fonts are loaded once per column. Each source word picks the bold or regular monospaced
        /// font by its Bold flag.
        /// </summary>
        readonly Font RegularBigFont = WinFormsResourceService.LoadFont("Tahoma", 9);
        readonly Font BoldMonospacedFont = WinFormsResourceService.LoadDefaultMonospacedFont(FontStyle.Bold);
        readonly Font RegularMonospacedFont = WinFormsResourceService.DefaultMonospacedFont;

        /// <summary>
        /// Names are never edited in place.
        /// </summary>
        protected override bool CanEdit(TreeNodeAdv node)
        {
            return false;
        }

        public override object GetValue(TreeNodeAdv node)
        {
            // Rows that are not TreeViewVarNode fall back to the base value lookup.
            if (node as TreeViewVarNode != null)
            {
                return ((TreeViewVarNode)node).Content.Name;
            }
            return base.GetValue(node);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var treeNode = node as TreeViewVarNode;
            if (treeNode != null)
            {
                AbstractNode cont = treeNode.Content;
                if (cont is BreakpointValueNode)
                {
                    Brush backgroundBrush = null;
                    Rectangle bounds = GetBounds(node, context);

                    // Active selection fills with the highlight colour and inactive selection with
                    // the inactive border colour. With no selection the background is left
                    // unpainted.
                    if (context.DrawSelection == DrawSelectionMode.Active)
                    {
                        backgroundBrush = System.Drawing.SystemBrushes.Highlight;
                    }
                    else if (context.DrawSelection == DrawSelectionMode.Inactive)
                    {
                        backgroundBrush = System.Drawing.SystemBrushes.InactiveBorder;
                    }

                    if (backgroundBrush != null)
                    {
                        context.Graphics.FillRectangle(backgroundBrush, bounds);
                    }
                    Graphics g = context.Graphics;
                    float startPos = context.Bounds.X;
                    // startPos moves right by the name's width, so the source line starts right
                    // after the name.
                    DrawTexts(context, cont.Name, SystemBrushes.WindowText, RegularBigFont, ref startPos);

                    // When the line segment is missing or deleted, only the name is drawn.
                    if (cont.LineSegment != null && !cont.LineSegment.IsDeleted)
                    {
                        // The width of "-" in the name font is used as the space width for Space
                        // and Tab words.
                        DrawLine(g, cont.Text, cont.LineSegment, g.MeasureString("-", RegularBigFont, new PointF(0, 0), StringFormat.GenericTypographic), context.Bounds.Y, startPos, context.DrawSelection);
                    }
                    // Returning here skips base.Draw, so default text is not painted over the
                    // custom rendering.
                    return;
                }
            }
            base.Draw(node, context);
        }

        /// <summary>
        /// 在树视图指定的区域绘制文本。
        /// Draw text on the specified area in the treeview
        /// </summary>
        /// <param name="context">绘图上下文。The draw context.</param>
        /// <param name="text">要绘制的文本。The text to be drawn.</param>
        /// <param name="brush">画刷对象。The brush object.</param>
        /// <param name="font">字体对象。The font object.</param>
        /// <param name="x">点横坐标。x coordinate of a point.</param>
        void DrawTexts(DrawContext context, string text, Brush brush, Font font, ref float x)
        {
            // Active selection replaces the caller's brush so the text reads against the
            // highlight.
            if (context.DrawSelection == DrawSelectionMode.Active)
            {
                brush = System.Drawing.SystemBrushes.HighlightText;
            }
            context.Graphics.DrawString(text, font, brush, new PointF(x, context.Bounds.Y));
            SizeF szf = context.Graphics.MeasureString(text, font);
            x += szf.Width;
        }

        /// <summary>
        /// 绘制指定位置的文本
        /// Draw the specified position of text.
        /// </summary>
        /// <param name="g">图形对象。The graphic object.</param>
        /// <param name="word">要绘制的文本。The text to be drawn.</param>
        /// <param name="position">位置。The position.</param>
        /// <param name="font">字体。The font.</param>
        /// <param name="foreColor">前景色。The foreground color.</param>
        /// <returns>文本的宽度。The width of the text.</returns>
        float DrawDocumentWord(Graphics g, string word, PointF position, Font font, Color foreColor)
        {
            // The typographic format measures without the default padding, so words drawn side by
            // side do not leave gaps.
            StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
            // A null or empty word draws nothing and takes zero width.
            if (word == null || word.Length == 0)
            {
                return 0;
            }
            // 32768 is the layout width handed to MeasureString.
            SizeF wordSize = g.MeasureString(word, font, 32768, format);

            g.DrawString(word, font, BrushRegistry.GetBrush(foreColor), position, format);
            return wordSize.Width;
        }

        /// <summary>
        /// 在指定位置绘制断点文本行。
        /// Draw the specified position of breakpoint text line.
        /// </summary>
        /// <param name="g">图形对象。The graphic object.</param>
        /// <param name="lineText">行文本。The line text.</param>
        /// <param name="line">文本行。The text line.</param>
        /// <param name="spaceSize">空格的大小。The size of a space.</param>
        /// <param name="yPos">行的y坐标。y coordinate of the line.</param>
        /// <param name="xPos">行的x坐标。x coordinate of the line.</param>
        /// <param name="state">当前状态。The current state.</param>
        void DrawLine(Graphics g, string lineText, LineSegment line, SizeF spaceSize, float yPos, float xPos, DrawSelectionMode state)
        {
            int pos = 0;
            if (line.Words != null)
            {
                foreach (TextWord word in line.Words)
                {
                    switch (word.Type)
                    {
                        case TextWordType.Space:
                            xPos += spaceSize.Width;
                            ++pos;
                            break;
                        case TextWordType.Tab:
                            // A tab advances four space widths. For example, a 6 px space gives a
                            // 24 px tab.
                            xPos += spaceSize.Width * 4;
                            ++pos;
                            break;
                        case TextWordType.Word:
                            xPos += DrawDocumentWord(g, word.Word, new PointF(xPos, yPos), word.Bold ? BoldMonospacedFont : RegularMonospacedFont, GetTextColor(state, word.Color));
                            pos += word.Word.Length;
                            break;
                    }
                }
            }
            else
            {
                // Without tokenised words, the whole line text is drawn as one run in black, or in
                // the highlight text colour when actively selected.
                DrawDocumentWord(g, lineText, new PointF(xPos, yPos), RegularMonospacedFont, GetTextColor(state, Color.Black));
            }
        }

        /// <summary>
        /// 获取节点上文本的颜色值。
        /// Gets the node text color.
        /// </summary>
        /// <param name="state">当前绘制状态。The current draw state.</param>
        /// <param name="c">当前文本颜色。</param>
        /// <returns>当次文本颜色。</returns>
        Color GetTextColor(DrawSelectionMode state, Color c)
        {
            // Active selection forces the highlight text colour; otherwise the given colour is
            // kept.
            return state == DrawSelectionMode.Active ? System.Drawing.SystemColors.HighlightText : c;
        }
    }
}
