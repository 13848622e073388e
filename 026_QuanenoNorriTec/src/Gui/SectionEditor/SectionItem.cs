/*
 * Draws one section as a rounded-corner card on a Graphics supplied by its owner, and answers hit
 * tests for the card and its remove button. The owner sets Pads, Size, Location and StringFormat,
 * then Graphic, before calling Paint. Setting Graphic or SectionContent remeasures the name once
 * the graphics, the font and the content are all present. Paint layers the preview image, the
 * border, the remove button when selected, and the name text, in that order, so later layers sit
 * on top. The remove button's rectangle is stored only when a selected card is painted, and
 * RemoveButtonClick tests against that stored rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

/// <summary>
/// SectionItem
/// 這個類是用來顯示段落元件
/// Modified Date : 2014.01.20
/// 2013.04.28 -> 解決 .FillRectangle(Image, PointF) 在 Dropbox 同步到 Windows 後 OutOfMemoryException
/// </summary>
namespace Quaneno.NorriTec.Gui.SectionEditor
{
    using System.Windows.Forms;
    using Quaneno.Action.Core;

    // Section元件(繼承Interface)
    public class SectionItem :  Quaneno.Action.Gui.ItemViewComponent.ItemView.IViewItem
    {

        #region Fields

        // 畫外框顏色
        private readonly Pen selectedBorderColor;
        /// <summary>
        /// Pen for the unselected border; the choice between this and the orange pen is made on
        /// isSelected at paint time.
        /// </summary>
        private readonly Pen borderColor;

        // 設定表單背景顏色
        private readonly Brush backgroundColor;

        // 設定文字顏色
        private readonly Brush characterColor;

        // 名稱大小
        private SizeF nameSize = new SizeF();

        // 繪圖初始點座標
        private PointF drawStartPosition = new PointF();

        // 設定移除按鈕背景顏色
        private readonly Brush removeButtonBackgroundColor;

        /// <summary>
        /// White 3-pixel pen that draws the two diagonal strokes of the cross on the remove button.
        /// </summary>
        private readonly Pen removeButtonCrossColor;

        // 移除按鈕初始位置
        private PointF drawRemoveButtonStartPosition = new PointF();

        // 移除按鈕位置大小
        private RectangleF removeButtonArea = new RectangleF();

        // 畫線顏色
        private Pen drawLineColor;

        /// <summary>
        /// Corner radius in pixels: each corner is a quarter arc in a 20 by 20 box, and the remove
        /// button is a circle with the same 20-pixel diameter.
        /// </summary>
        private readonly float arcRadius = 10;

        // 元件區塊
        private readonly Region MyRegion = new Region();

        // Item的邊界間距
        protected Padding pads;

        // Item的位置
        protected PointF location;

        // Item的大小
        protected SizeF size;

        // User自定義的繪圖工具
        protected Graphics graphic;

        /// <summary>
        /// Decides which border pen is used and whether the remove button is drawn; the owning
        /// panel sets it on mouse clicks.
        /// </summary>
        protected bool isSelected;

        // 設定Section的字型格式
        protected Font stringFormat;

        // 內部含有的Engine.Section物件
        private ISection sectionContent;

        #endregion

        #region Public Properties

        /// <summary>
        /// Spacing the owning panel adds before each card during layout; the constructor sets 20 on
        /// every side.
        /// </summary>
        public Padding Pads
        {
            get { return pads; }
            set { pads = value; }
        }

        /// <summary>
        /// Top-left corner of the card on the owner's drawing surface; Contains, the border, the
        /// remove button and the name text are all computed from it.
        /// </summary>
        public PointF Location
        {
            get { return location; }
            set { location = value; }
        }

        public SizeF Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Setting this also remeasures the name, so the owner assigns StringFormat first; the
        /// panel passes its back-buffer Graphics here on every redraw.
        /// </summary>
        public Graphics Graphic
        {
            get { return graphic; }
            set
            {
                graphic = value;
                SetNameLocation();
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        /// <summary>
        /// Font used to draw and measure the name; assigning it does not remeasure, so nameSize
        /// changes only on the next Graphic or SectionContent assignment.
        /// </summary>
        public Font StringFormat
        {
            get { return stringFormat; }
            set { stringFormat = value; }
        }

        /// <summary>
        /// Reads and writes the wrapped section's name, so SectionContent must be set first, or a
        /// NullReferenceException is thrown.
        /// </summary>
        public string Name
        {
            get { return sectionContent.Name; }
            set { sectionContent.Name = value; }
        }

        /// <summary>
        /// Passes straight through to the wrapped section's channel list; the panel's copy-on-drop
        /// reads it to build a new section.
        /// </summary>
        public List<IChannel> Channels
        {
            get { return sectionContent.Channels; }
            set { sectionContent.Channels = value; }
        }

        /// <summary>
        /// Optional image drawn with its top-left at Location underneath the border; when null,
        /// nothing is drawn in its place.
        /// </summary>
        public Bitmap PreviewImage { get; set; }

        public ISection SectionContent
        {
            // 包Engine的Properties
            get { return sectionContent; }
            // Replacing the section remeasures its name if a Graphics and a font are already set.
            set
            {
                sectionContent = value;
                SetNameLocation();
            }
        }
        #endregion

        #region Constructor

        // 建構子(相關屬性預設值)
        public SectionItem()
        {
            // Padding(20) gives All = 20, which the panel reads through Pads.All when spacing
            // cards.
            pads = new Padding(20);
            location = new PointF();
            size = new SizeF();
            graphic = null;
            borderColor = new Pen(SystemColors.ControlDark);
            selectedBorderColor = new Pen(Color.Orange, 3);
            backgroundColor = new SolidBrush(Color.White);
            characterColor = new SolidBrush(Color.Black);
            isSelected = false;
            // With arcRadius 10 and padding 20 this starts at (30, 30); PaintBorder recomputes it
            // from Location.
            drawStartPosition = new PointF(arcRadius + pads.All, arcRadius + pads.All);
            removeButtonBackgroundColor = new SolidBrush(Color.LightBlue);
            removeButtonCrossColor = new Pen(Color.White, 3);
            drawLineColor = new Pen(Color.Blue);
        }

        #endregion

        #region Private Functions
        // 設定名稱正確位置
        private void SetNameLocation()
        {
            // Measures only when all three inputs exist; otherwise nameSize keeps its previous
            // value, which starts as an empty size.
            if (graphic != null && stringFormat != null && this.sectionContent != null)
            {
                nameSize = graphic.MeasureString(sectionContent.Name, stringFormat);
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Strict comparisons exclude the edges: with Location (20, 20) and Size (100, 50), X = 20
        /// or X = 120 misses, while X from 21 to 119 with Y from 21 to 69 hits.
        /// </summary>
        public bool Contains(PointF Location)
        {

            if (Location.Y > this.location.Y && Location.Y < this.location.Y + this.size.Height && Location.X > this.location.X && Location.X < this.location.X + this.size.Width)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests against removeButtonArea as last stored by PaintRemoveButton, so until the card
        /// has been painted while selected the area is empty and this returns false. The region is
        /// emptied and refilled on each call, so no earlier area lingers in it.
        /// </summary>
        public bool RemoveButtonClick(PointF Location)
        {
            MyRegion.MakeEmpty();
            MyRegion.Union(removeButtonArea);
            if (MyRegion.IsVisible(Location))
            {
                return true;
            }
            return false;
        }

        // 繪圖功能
        public virtual void Paint()
        {
            // Nothing is drawn until the owner supplies a Graphics; this order puts the border
            // over the preview image, and the button and name over both.
            if (graphic != null)
            {
                PaintPreviewSection(graphic);
                PaintBorder();
                PaintRemoveButton(graphic);
                PaintInfo(graphic);
             }
        }
        #endregion

        #region Private Method

        // 畫背景
        private void PaintBackground(Graphics g)
        {
            drawStartPosition = new PointF(arcRadius + location.X, arcRadius + location.Y);

            g.FillRectangle(backgroundColor, drawStartPosition.X, location.Y, size.Width - 2 * arcRadius, size.Height);
            g.FillRectangle(backgroundColor, location.X, drawStartPosition.Y, size.Width, size.Height - 2 * arcRadius);
            g.FillPie(backgroundColor, location.X, location.Y, 2 * arcRadius, 2 * arcRadius, 180, 90);
            g.FillPie(backgroundColor, location.X, location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 90, 90);
            g.FillPie(backgroundColor, location.X + size.Width - 2 * arcRadius, location.Y, 2 * arcRadius, 2 * arcRadius, 270, 90);
            g.FillPie(backgroundColor, location.X + size.Width - 2 * arcRadius, location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 0, 90);

            if (isSelected == false)
            {

                graphic.DrawArc(borderColor, location.X , location.Y, 2 * arcRadius, 2 * arcRadius, 180, 90);
                graphic.DrawArc(borderColor, location.X , location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 90, 90);
                graphic.DrawArc(borderColor, location.X + size.Width - 2 * arcRadius , location.Y, 2 * arcRadius, 2 * arcRadius, 270, 90);
                graphic.DrawArc(borderColor, location.X + size.Width - 2 * arcRadius, location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 0, 90);
                graphic.DrawLine(borderColor, location.X + arcRadius, location.Y, location.X + size.Width - arcRadius + 1, location.Y);
                graphic.DrawLine(borderColor, location.X + arcRadius, location.Y + size.Height - 1, location.X + size.Width - arcRadius + 1, location.Y + size.Height - 1);
                graphic.DrawLine(borderColor, location.X, location.Y + arcRadius, location.X, location.Y + size.Height - arcRadius);
                graphic.DrawLine(borderColor, location.X + size.Width, location.Y + arcRadius, location.X + size.Width, location.Y + size.Height - arcRadius);
            }
            else
            {
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X, location.Y, 2 * arcRadius, 2 * arcRadius), 180, 90);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X, location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius), 90, 90);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X + size.Width - 2 * arcRadius, location.Y, 2 * arcRadius, 2 * arcRadius), 270, 90);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X + size.Width - 2 * arcRadius, location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius), 0, 90);
                graphic.DrawLine(selectedBorderColor, location.X + arcRadius, location.Y, location.X + size.Width - arcRadius + 1, location.Y);
                graphic.DrawLine(selectedBorderColor, location.X + arcRadius, location.Y + size.Height - 1, location.X + size.Width - arcRadius + 1, location.Y + size.Height - 1);
                graphic.DrawLine(selectedBorderColor, location.X, location.Y + arcRadius, location.X, location.Y + size.Height - arcRadius);
                graphic.DrawLine(selectedBorderColor, location.X + size.Width, location.Y + arcRadius, location.X + size.Width, location.Y + size.Height - arcRadius);
            }
        }

        // 2013.04.28 -> 解決 .FillRectangle(Image, PointF) 在 Dropbox 同步到 Windows 後 OutOfMemoryException
        private void PaintPreviewSection(Graphics g)
        {
            if (PreviewImage != null)
            {
                g.DrawImage((Image)PreviewImage, location);
            }
        }

        // 畫外框
        private void PaintBorder()
        {
            drawStartPosition = new PointF(arcRadius + location.X, arcRadius + location.Y);
            // The border is four quarter arcs joined by four lines. For Location (20, 20) and Size
            // (100, 50), the corner boxes are 20 by 20 at (20, 20), (20, 49), (100, 20) and (100,
            // 49), and the top line runs from x 30 to 111.
            if (isSelected == false)
            {

                graphic.DrawArc(borderColor, location.X , location.Y, 2 * arcRadius, 2 * arcRadius, 180, 90);
                graphic.DrawArc(borderColor, location.X , location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 90, 90);
                graphic.DrawArc(borderColor, location.X + size.Width - 2 * arcRadius , location.Y, 2 * arcRadius, 2 * arcRadius, 270, 90);
                graphic.DrawArc(borderColor, location.X + size.Width - 2 * arcRadius, location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius, 0, 90);
                graphic.DrawLine(borderColor, location.X + arcRadius, location.Y, location.X + size.Width - arcRadius + 1, location.Y);
                graphic.DrawLine(borderColor, location.X + arcRadius, location.Y + size.Height - 1, location.X + size.Width - arcRadius + 1, location.Y + size.Height - 1);
                graphic.DrawLine(borderColor, location.X, location.Y + arcRadius, location.X, location.Y + size.Height - arcRadius);
                graphic.DrawLine(borderColor, location.X + size.Width, location.Y + arcRadius, location.X + size.Width, location.Y + size.Height - arcRadius);
            }
            else
            {
                // Selected cards use the same geometry with the 3-pixel orange pen, passing the
                // arc boxes as RectangleF of identical size.
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X, location.Y, 2 * arcRadius, 2 * arcRadius), 180, 90);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X, location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius), 90, 90);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X + size.Width - 2 * arcRadius, location.Y, 2 * arcRadius, 2 * arcRadius), 270, 90);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X + size.Width - 2 * arcRadius, location.Y + size.Height - 2 * arcRadius - 1, 2 * arcRadius, 2 * arcRadius), 0, 90);
                graphic.DrawLine(selectedBorderColor, location.X + arcRadius, location.Y, location.X + size.Width - arcRadius + 1, location.Y);
                graphic.DrawLine(selectedBorderColor, location.X + arcRadius, location.Y + size.Height - 1, location.X + size.Width - arcRadius + 1, location.Y + size.Height - 1);
                graphic.DrawLine(selectedBorderColor, location.X, location.Y + arcRadius, location.X, location.Y + size.Height - arcRadius);
                graphic.DrawLine(selectedBorderColor, location.X + size.Width, location.Y + arcRadius, location.X + size.Width, location.Y + size.Height - arcRadius);
            }


        }

        // 畫移除按鈕
        private void PaintRemoveButton(Graphics g)
        {
            // The button is drawn, and its clickable area recorded, only while selected;
            // deselecting leaves the last recorded area in place.
            if (isSelected)
            {
                // 計算移除按鈕起始點
                this.drawRemoveButtonStartPosition = new PointF(location.X + size.Width - 2 * arcRadius - arcRadius / 2, location.Y + arcRadius / 2);
                // 計算移除按鈕點選範圍
                this.removeButtonArea = new RectangleF(drawRemoveButtonStartPosition.X, drawRemoveButtonStartPosition.Y, 2 * arcRadius, 2 * arcRadius);

                // 畫按鈕背景
                g.FillPie(removeButtonBackgroundColor, drawRemoveButtonStartPosition.X, drawRemoveButtonStartPosition.Y, 2 * arcRadius, 2 * arcRadius, 0, 360); ;

                // 畫按鈕符號線
                g.DrawLine(removeButtonCrossColor, (float)(drawRemoveButtonStartPosition.X + Math.Sqrt(2) + 3), drawRemoveButtonStartPosition.Y+4, drawRemoveButtonStartPosition.X + 2 * arcRadius-4, (float)(drawRemoveButtonStartPosition.Y + 2 * arcRadius - Math.Sqrt(2)-4));
                // For Location (20, 20) and width 100, the button's box starts at (95, 25), 5
                // pixels in from the top-right corner. The strokes form an X inside the circle:
                // the first runs from about (99.4, 29) to (111, 39.6), and this one from about
                // (99.4, 40) to (111, 30).
                g.DrawLine(removeButtonCrossColor, (float)(drawRemoveButtonStartPosition.X + Math.Sqrt(2) + 3), drawRemoveButtonStartPosition.Y + 2 * arcRadius  - 5, drawRemoveButtonStartPosition.X + 2 * arcRadius-4, drawRemoveButtonStartPosition.Y+5);
            }
        }

        // 畫Item的名稱
        private void PaintInfo(Graphics g)
        {
            // Draws the name 5 pixels in from the card's top-left corner with the current font;
            // without a section, nothing is drawn.
            if (nameSize != null)
            {
                if (this.sectionContent != null)
                {
                    graphic.DrawString(sectionContent.Name, stringFormat, characterColor, location.X + 5, location.Y + 5);
                }


            }
        }

        #endregion
    }
}
