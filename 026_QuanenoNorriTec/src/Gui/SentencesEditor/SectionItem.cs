/*
 * Draws one section as a rounded box inside an item view and hit-tests it. Paint runs three passes
 * in order: first a background, taken from PreviewImage or, when the step is mute, a white rounded
 * fill; then a gray border, or a thicker orange one when IsSelected; then the section name near
 * the top-left corner. Location and Size are set from outside and drive all the geometry. Setting
 * Graphic or SectionContent re-measures the name once the graphics, font and content are all
 * present.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;
using Quaneno.Bin;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    /// <summary>
    /// 하나의 섹션을 표현하는 클래스입니다.
    /// </summary>
    public class SectionItem : IViewItem
    {
        // 테두리를 그릴 펜입니다.    
        private readonly Pen selectedBorderColor;

        // 테두리를 그릴 펜입니다.
        private readonly Pen borderColor;

        // 배경을 그릴 브러시입니다.
        private readonly Brush backgroundColor;

        // 캐릭터 폰트의 색상입니다.
        private readonly Brush characterColor;

        // 섹션 이름의 사이즈입니다.
        private SizeF nameSize;

        // 그리기 시작 위치입니다.
        private PointF drawStartPosition;

        // 제거 버튼을 그릴 브러시입니다.
        private Brush removeButtonBackgroundColor;

        // 제거 버튼의 x 표시모양을 그릴 펜입니다.
        private Pen removeButtonCrossColor;

        // Sentence를 연결하는 선을 그릴 펜입니다.
        private Pen drawLineColor;

        /// <summary>
        /// 패딩 프로퍼티
        /// </summary>
        protected Padding pads;

        /// <summary>
        /// 위치 프로퍼티
        /// </summary>
        protected PointF location;

        /// <summary>
        /// 크기 프로퍼티
        /// </summary>
        protected SizeF size;

        /// <summary>
        /// 그래픽 개체 프로퍼티
        /// </summary>
        protected Graphics graphic;

        /// <summary>
        /// 선택 여부 프로퍼티
        /// </summary>
        protected bool isSelected;

        /// <summary>
        /// 클래스 이름을 출력할 때 쓰이는 폰트
        /// </summary>
        protected Font stringFormat;

        /// <summary>
        /// 섹션 내용
        /// </summary>
        private IStep sectionContent;

        public Padding Pads
        {
            get { return pads; }
            set { pads = value; }
        } // Pads

        public PointF Location
        {
            get { return location; }
            set { location = value; }
        } // Location

        public SizeF Size
        {
            get { return size; }
            set { size = value; }
        } // Size

        public Graphics Graphic
        {
            get { return graphic; }
            // Assigning the drawing surface also re-measures the name, which is skipped until
            // StringFormat and SectionContent are set as well.
            set
            {
                graphic = value;
                this.SetNameLocation();
            } // set
        } // Graphic

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        } // IsSelected

        public Font StringFormat
        {
            get { return stringFormat; }
            set { stringFormat = value; }
        } // StringFormat

        /// <summary>
        /// Passes straight through to SectionContent, so reading or writing Name before content is
        /// set throws a NullReferenceException.
        /// </summary>
        public string Name
        {
            get { return sectionContent.SectionName; }
            set { sectionContent.SectionName = value; }
        }

        // 미리보기 이미지
        public Bitmap PreviewImage { get; set; }

        /// <summary>
        /// 섹션 내용을 반환합니다.
        /// </summary>
        public IStep SectionContent
        {
            get { return this.sectionContent; }
            set 
            { 
                // Re-measures the name for the new content, as the Graphic setter does.
                this.sectionContent = value;
                this.SetNameLocation();
            }
        } // SectionContent

        /// <summary>
        /// 생성자입니다.
        /// </summary>
        public SectionItem()
        {
            pads = new Padding(20);
            location = new PointF(0.0F, 0.0F);
            size = new SizeF(0.0F, 0.0F);
            graphic = null;
            // Pens and brushes are made once per item and reused by every Paint call; the selected
            // border pen is 3 pixels wide.
            borderColor = new Pen(SystemColors.ControlDark);
            selectedBorderColor = new Pen(Color.Orange, 3.0F);
            backgroundColor = new SolidBrush(Color.White);
            characterColor = new SolidBrush(Color.Black);
            isSelected = false;
            // Field initializers run before this body, so arcRadius is already 10 here, and with
            // the 20-pixel padding drawStartPosition starts at (30, 30).
            drawStartPosition = new PointF(arcRadius + pads.All, arcRadius + pads.All);
            removeButtonBackgroundColor = new SolidBrush(Color.LightPink);
            removeButtonCrossColor = new Pen(Color.White, 3.0F);
            drawLineColor = new Pen(Color.Blue);
        }

        private void SetNameLocation()
        {
            // Stores the measured name size only when graphics, font and content are all present;
            // otherwise the previous measurement stays.
            if (graphic != null && stringFormat != null && this.sectionContent != null)
                this.nameSize = graphic.MeasureString(this.sectionContent.SectionName, stringFormat);
        } // SetNameLocation

        /// <summary>
        /// 해당 좌표가 이 객체 내에 있는지 확인합니다.
        /// </summary>
        /// <param name="Location">확인하고자 하는 좌표</param>
        /// <returns></returns>
        public bool Contains(PointF Location)
        {
            // Strict comparisons put the outline itself outside. With Location (10, 10) and Size
            // 50x20, (11, 15) is inside but (10, 15) and (60, 15) are not.
            if (Location.Y > this.location.Y && Location.Y < this.location.Y + this.size.Height
                && Location.X > this.location.X && Location.X < this.location.X + this.size.Width)
                return true;
            else
                return false;
        } // Contains

        /// <summary>
        /// 블록을 화면에 그립니다.
        /// </summary>
        public virtual void Paint()
        {
            // Nothing is drawn until Graphic is set. Each pass paints over the one before it, so
            // the border and name stay on top of the preview image or mute fill.
            if (graphic != null)
            {
                this.PaintPreviewSection(graphic);
                this.PaintBorder();
                this.PaintInfo(graphic);
            } // if
        } // Paint

        /// <summary>
        /// Corner radius for the mute fill. The border corners use the smaller marginRadius, so the
        /// fill's corners are rounder than the border's.
        /// </summary>
        float arcRadius = 10.0F;
        float marginRadius = 4.0F;

        Region MyRegion = new Region();
        private void PaintBackground(Graphics g)
        {
            drawStartPosition = new PointF(arcRadius + location.X, arcRadius + location.Y);
            g.FillRectangle(backgroundColor, drawStartPosition.X, location.Y,
                size.Width - 2.0F * arcRadius, size.Height);
            g.FillRectangle(backgroundColor, location.X, drawStartPosition.Y,
                size.Width, size.Height - 2.0F * arcRadius);
            g.FillPie(backgroundColor, location.X, location.Y, 2.0F * marginRadius, 2.0F * marginRadius, 180.0F, 90.0F);
            g.FillPie(backgroundColor, location.X, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius, 90.0F, 90.0F);
            g.FillPie(backgroundColor, location.X + size.Width - 2.0F * marginRadius, location.Y, 2.0F * marginRadius, 2.0F * marginRadius, 270.0F, 90.0F);
            g.FillPie(backgroundColor, location.X + size.Width - 2.0F * marginRadius, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius, 0.0F, 90.0F);
            if (!isSelected)
            {
                graphic.DrawArc(borderColor, location.X, location.Y, 2.0F * marginRadius, 2.0F * marginRadius, 180.0F, 90.0F);
                graphic.DrawArc(borderColor, location.X, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius, 90.0F, 90.0F);
                graphic.DrawArc(borderColor, location.X + size.Width - 2.0F * marginRadius, location.Y, 2.0F * marginRadius, 2.0F * marginRadius, 270.0F, 90.0F);
                graphic.DrawArc(borderColor, location.X + size.Width - 2.0F * marginRadius, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius, 0.0F, 90.0F);
                graphic.DrawLine(borderColor, location.X + marginRadius, location.Y, location.X + size.Width - marginRadius + 1.0F, location.Y);
                graphic.DrawLine(borderColor, location.X + marginRadius, location.Y + size.Height - 1.0F, location.X + size.Width - marginRadius + 1.0F, location.Y + size.Height - 1.0F);
                graphic.DrawLine(borderColor, location.X, location.Y + marginRadius, location.X, location.Y + size.Height - marginRadius);
                graphic.DrawLine(borderColor, location.X + size.Width, location.Y + marginRadius, location.X + size.Width, location.Y + size.Height - marginRadius);
            }
            else
            {
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X, location.Y, 2.0F * marginRadius, 2.0F * marginRadius), 180.0F, 90.0F);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius), 90.0F, 90.0F);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X + size.Width - 2.0F * marginRadius, location.Y, 2.0F * marginRadius, 2.0F * marginRadius), 270.0F, 90.0F);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X + size.Width - 2.0F * marginRadius, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius), 0.0F, 90.0F);
                graphic.DrawLine(selectedBorderColor, location.X + marginRadius, location.Y, location.X + size.Width - marginRadius + 1.0F, location.Y);
                graphic.DrawLine(selectedBorderColor, location.X + marginRadius, location.Y + size.Height - 1.0F, location.X + size.Width - marginRadius + 1.0F, location.Y + size.Height - 1.0F);
                graphic.DrawLine(selectedBorderColor, location.X, location.Y + marginRadius, location.X, location.Y + size.Height - marginRadius);
                graphic.DrawLine(selectedBorderColor, location.X + size.Width, location.Y + marginRadius, location.X + size.Width, location.Y + size.Height - marginRadius);
            }
        } // PaintBackground

        readonly Brush muteBackgroundColor = new SolidBrush(Color.White);
        private void PaintPreviewSection(Graphics g)
        {
            // A preview image wins over the mute fill and is drawn from Location at its own size,
            // not stretched to Size; a section that is not mute and has no image gets no
            // background here.
            if (this.PreviewImage != null)
                g.DrawImage(this.PreviewImage, this.location);
            else if (this.sectionContent != null && this.sectionContent.IsMute)
            {
                // The fill is a horizontal band, a vertical band and four quarter pies for the
                // corners. Example at (0, 0) with Size 100x40: the bands cover x 10 to 90 over the
                // full height and y 10 to 30 over the full width, and each pie sits in a 20x20
                // corner square.
                g.FillRectangle(muteBackgroundColor, location.X + arcRadius, location.Y,
                size.Width - 2.0F * arcRadius, size.Height);
                g.FillRectangle(muteBackgroundColor, location.X, location.Y + arcRadius,
                    size.Width, size.Height - 2.0F * arcRadius);
                g.FillPie(muteBackgroundColor, location.X, location.Y, 2.0F * arcRadius, 2.0F * arcRadius, 180.0F, 90.0F);
                // Bottom pies are raised one pixel, matching the border, whose bottom edge lies at
                // Y + Height - 1.
                g.FillPie(muteBackgroundColor, location.X, location.Y + size.Height - 2.0F * arcRadius - 1.0F, 2.0F * arcRadius, 2.0F * arcRadius, 90.0F, 90.0F);
                g.FillPie(muteBackgroundColor, location.X + size.Width - 2.0F * arcRadius, location.Y, 2.0F * arcRadius, 2.0F * arcRadius, 270.0F, 90.0F);
                g.FillPie(muteBackgroundColor, location.X + size.Width - 2.0F * arcRadius, location.Y + size.Height - 2.0F * arcRadius - 1.0F, 2.0F * arcRadius, 2.0F * arcRadius, 0.0F, 90.0F);
            } // if
        }

        private void PaintBorder()
        {
            drawStartPosition = new PointF(arcRadius + location.X, arcRadius + location.Y);
            if (!isSelected)
            {
                // Each corner is a quarter arc in an 8x8 square (2 x marginRadius). GDI+ angles
                // run clockwise from the positive x axis, so 180 to 270 is top-left, 90 to 180
                // bottom-left, 270 to 360 top-right and 0 to 90 bottom-right.
                graphic.DrawArc(borderColor, location.X, location.Y, 2.0F * marginRadius, 2.0F * marginRadius, 180.0F, 90.0F);
                graphic.DrawArc(borderColor, location.X, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius, 90.0F, 90.0F);
                graphic.DrawArc(borderColor, location.X + size.Width - 2.0F * marginRadius, location.Y, 2.0F * marginRadius, 2.0F * marginRadius, 270.0F, 90.0F);
                graphic.DrawArc(borderColor, location.X + size.Width - 2.0F * marginRadius, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius, 0.0F, 90.0F);
                // Straight edges join the arcs. Example at (0, 0) with Size 100x40: the top edge
                // at y 0 and the bottom edge at y 39 run from x 4 to 97, and the left edge at x 0
                // and the right edge at x 100 run from y 4 to 36.
                graphic.DrawLine(borderColor, location.X + marginRadius, location.Y, location.X + size.Width - marginRadius + 1.0F, location.Y);
                graphic.DrawLine(borderColor, location.X + marginRadius, location.Y + size.Height - 1.0F, location.X + size.Width - marginRadius + 1.0F, location.Y + size.Height - 1.0F);
                graphic.DrawLine(borderColor, location.X, location.Y + marginRadius, location.X, location.Y + size.Height - marginRadius);
                graphic.DrawLine(borderColor, location.X + size.Width, location.Y + marginRadius, location.X + size.Width, location.Y + size.Height - marginRadius);
            }
            else
            {
                // Same outline as the unselected branch, drawn with the 3-pixel orange pen so the
                // selected section stands out.
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X, location.Y, 2.0F * marginRadius, 2.0F * marginRadius), 180.0F, 90.0F);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius), 90.0F, 90.0F);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X + size.Width - 2.0F * marginRadius, location.Y, 2.0F * marginRadius, 2.0F * marginRadius), 270.0F, 90.0F);
                graphic.DrawArc(selectedBorderColor, new RectangleF(location.X + size.Width - 2.0F * marginRadius, location.Y + size.Height - 2.0F * marginRadius - 1.0F, 2.0F * marginRadius, 2.0F * marginRadius), 0.0F, 90.0F);
                graphic.DrawLine(selectedBorderColor, location.X + marginRadius, location.Y, location.X + size.Width - marginRadius + 1.0F, location.Y);
                graphic.DrawLine(selectedBorderColor, location.X + marginRadius, location.Y + size.Height - 1.0F, location.X + size.Width - marginRadius + 1.0F, location.Y + size.Height - 1.0F);
                graphic.DrawLine(selectedBorderColor, location.X, location.Y + marginRadius, location.X, location.Y + size.Height - marginRadius);
                graphic.DrawLine(selectedBorderColor, location.X + size.Width, location.Y + marginRadius, location.X + size.Width, location.Y + size.Height - marginRadius);
            }
        } // PaintBorder

        private void PaintInfo(Graphics g)
        {
            // Draws the name 5 pixels in from Location with the StringFormat font, which must be
            // set by now or DrawString throws.
            if (this.sectionContent != null)
                graphic.DrawString(this.sectionContent.SectionName, stringFormat, characterColor, location.X + 5.0F, location.Y + 5.0F);
        } // PaintInfo
    } // class SectionItem
} // end of namespace Quaneno.NorriTec.Gui
