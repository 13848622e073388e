/*
 * Draws the label column of a channel: the channel Label, rotated to read bottom to top in large
 * bold type, over a background that shows the selection state. Drawing happens into a
 * BufferedGraphics that PaintActionWaveInfoPanel rebuilds on resize, focus changes, renames and
 * ReDraw. OnPaint only renders that buffer, and falls back to a plain direct fill before the first
 * buffer exists. A hidden TextBox supports renaming: Enter checks for a non-empty name and,
 * through CheckDuplicateChannelName, for a duplicate before writing ChannelName. A left click
 * anywhere in the panel raises IsSelected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    internal class ActionInfoPanel : Panel
    {
        private Brush backgroundColor;
        private Brush selectedbackgroundColor;
        private Brush clearButtonColor = new SolidBrush(Color.Pink);
        private Pen marginColor;
        private Pen clearButtonMarginColor = new Pen(SystemColors.ControlDark);
        /// <summary>
        /// Half-size of the clear button's hit area, as used in the constructor and at the start of
        /// OnResize.
        /// </summary>
        private int radius = 14;
        /// <summary>
        /// The shared application buffer context and the buffer drawn from it. The buffer is
        /// replaced, and the old one disposed, on each PaintActionWaveInfoPanel call.
        /// </summary>
        private BufferedGraphicsContext Context_ActionInfoPanel;
        private BufferedGraphics Bg_ActionInfoPanel;
        private Region myRegion = new Region();
        private Brush stringColor;
        private ActChannelProperty channelProperty;
        private PointF clearButtonPosition;
        private RectangleF clearButtonActiveArea;
        private PointF propertyButtonPosition;
        private RectangleF propertyButtonActiveArea;
        private SizeF clearButtonSize;
        private SizeF propertyButtonSize;
        private Brush channelNameColor = new SolidBrush(Color.White);
        /// <summary>
        /// Size of the rotated label text as measured at the last buffer draw.
        /// </summary>
        internal SizeF NameSize { get; private set; }
        private Brush clearButtonStringColor = new SolidBrush(Color.Red);
        private Brush propertyButtonColor = new SolidBrush(Color.Yellow);
        private Brush propertyButtonStringColor = new SolidBrush(Color.Blue);
        private TextBox NameTextBox;
        private bool rev;
        /// <summary>
        /// The handler returns true when the proposed name is already taken, which blocks the
        /// rename.
        /// </summary>
        public event ActionInfoPanelCheckDuplicateChannelNameEventHandler CheckDuplicateChannelName;
        public event EventHandler IsSelected;
        private Brush selectedLostFocusBackgroundColor = new SolidBrush(SystemColors.ControlDark);
        private RectangleF labelRectangle;
        /// <summary>
        /// Selects between the orange and the dark selected background. It is forced to true
        /// whenever the panel is drawn unselected, so a channel that becomes selected starts orange
        /// until SetLostFocused is called.
        /// </summary>
        private bool channelFocused;

        public ActionInfoPanel(ActChannelProperty ChannelProperty)
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            backgroundColor = new SolidBrush(SystemColors.Control);
            this.selectedbackgroundColor = new SolidBrush(Color.Orange);
            this.selectedLostFocusBackgroundColor = new SolidBrush(SystemColors.ControlDark);
            stringColor = new SolidBrush(Color.Black);
            marginColor = new Pen(SystemColors.ControlDark);
            this.channelProperty = ChannelProperty;
            // Width and Height are those of a newly built control here; OnResize recomputes all
            // button positions once a real size is known. With radius 14 the area is (X-13, Y-13,
            // 26, 19).
            clearButtonPosition = new PointF(this.Width - 20, this.Height - 13);
            clearButtonActiveArea = new RectangleF(clearButtonPosition.X - radius + 1, clearButtonPosition.Y - radius + 1, radius * 2 - 2, radius * 1.5f - 2);
            propertyButtonPosition = new PointF(18, this.Height - 22);
            NameTextBox = new TextBox();
            NameTextBox.Text = "";
            NameTextBox.Visible = false;
            this.Controls.Add(NameTextBox);
            // The text box is placed inside the rounded name frame drawn by DrawNameTextBox, which
            // spans y 6 to 31.
            NameTextBox.Location = new Point(18, 8);
            this.NameTextBox.KeyDown += new KeyEventHandler(NameTextBox_KeyDown);
            this.NameTextBox.LostFocus += new EventHandler(NameTextBox_LostFocus);
        }

        void NameTextBox_LostFocus(object sender, EventArgs e)
        {
            NameTextBox.Visible = false;
            PaintActionWaveInfoPanel();
        }

        /// <summary>
        /// Only Enter commits; other keys edit the text box normally, and losing focus hides it
        /// without saving.
        /// </summary>
        void NameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                // A blank or whitespace-only name is refused with a warning, and the box stays
                // open for correction.
                if (this.NameTextBox.Text.Trim() == "")
                {
                    string Msg = MessageBook.GetMessage(1);
                    MessageBoxEx.Show(FormSingleton.MainForm, Msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (CheckDuplicateChannelName!=null)
                {
                    // The duplicate check uses the trimmed text, while the stored name is the text
                    // as typed.
                    if (!CheckDuplicateChannelName(this, this.NameTextBox.Text.Trim()))
                    {
                        this.channelProperty.ChannelName = NameTextBox.Text;
                        NameTextBox.Visible = false;
                        PaintActionWaveInfoPanel();
                    }
                    else 
                    {
                        string[] ShowStrings = { this.NameTextBox.Text };
                        string Msg = MessageBook.GetMessage(101, ShowStrings);
                        MessageBoxEx.Show(FormSingleton.MainForm, Msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // With no subscriber, any non-blank name is accepted without a duplicate
                    // check.
                    this.channelProperty.ChannelName = NameTextBox.Text;
                    NameTextBox.Visible = false;
                    PaintActionWaveInfoPanel();
                }
            }
        }
        /// <summary>
        /// Empty so the buffered image is not overwritten by a background fill before OnPaint
        /// renders it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Once a buffer exists it is the only thing drawn. The fallback below, used before the
            // first buffer, shows an unrotated label at (20, 40).
            if (this.Bg_ActionInfoPanel != null)
            {
                this.Bg_ActionInfoPanel.Render(e.Graphics);
            }
            else
            {
                if (this.channelProperty.IsSelected == false)
                {
                    e.Graphics.FillRectangle(this.backgroundColor, 0, 0, this.Width, this.Height);
                }
                else
                {
                    e.Graphics.FillRectangle(this.selectedbackgroundColor, 0, 0, this.Width, this.Height);
                }
                e.Graphics.DrawRectangle(this.marginColor, 0, 0, this.Width - 1, this.Height - 1);
                e.Graphics.DrawString(this.channelProperty.Label, this.Font, this.stringColor, 20, 40);
            }
            
        }

        /// <summary>
        /// Button positions come from the sizes measured by the last DrawPropertyButton and
        /// DrawClearButton calls, which are zero until those run. The property button sits 12 px
        /// from the left and the clear button 12 px from the right, both 5 px above the bottom. The
        /// buffer is then rebuilt at the new size.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            this.clearButtonPosition = new PointF(this.Width - 20, this.Height - 13);
            this.clearButtonActiveArea = new RectangleF(clearButtonPosition.X - radius + 1, clearButtonPosition.Y - radius + 1, radius * 2 - 2, radius * 1.5f - 2);
            this.propertyButtonPosition = new PointF(18, this.Height - 22);
            this.propertyButtonPosition = new PointF(12,this.Height-propertyButtonSize.Height-5);
            this.propertyButtonActiveArea = new RectangleF(this.propertyButtonPosition.X,propertyButtonPosition.Y,propertyButtonSize.Width,propertyButtonSize.Height);
            this.clearButtonPosition = new PointF(this.Width - 12 -clearButtonSize.Width, this.Height - clearButtonSize.Height - 5);
            this.clearButtonActiveArea = new RectangleF(this.clearButtonPosition.X,this.clearButtonPosition.Y,this.clearButtonSize.Width,clearButtonSize.Height);
            PaintActionWaveInfoPanel();
        }

        /// <summary>
        /// Draws a pill shape: a rectangle the size of the measured "Property" text, with a circle
        /// as tall as the text centred on each end. The ends bulge half a text height past the
        /// rectangle. Only the top and bottom edges and the outer half-arcs (90° to 270° on the
        /// left, 270° to 90° on the right) are outlined, so the seams inside stay hidden.
        /// </summary>
        private void DrawPropertyButton(Graphics g, PointF pt, float radius)
        {

            this.propertyButtonSize = g.MeasureString("Property", this.Font);
            g.FillRectangle(this.propertyButtonColor, this.propertyButtonPosition.X, this.propertyButtonPosition.Y, this.propertyButtonSize.Width, this.propertyButtonSize.Height);
            g.FillEllipse(this.propertyButtonColor, this.propertyButtonPosition.X - this.propertyButtonSize.Height / 2, this.propertyButtonPosition.Y, this.propertyButtonSize.Height, this.propertyButtonSize.Height);


            g.FillEllipse(this.propertyButtonColor, this.propertyButtonPosition.X + this.propertyButtonSize.Width - this.propertyButtonSize.Height / 2, this.propertyButtonPosition.Y, this.propertyButtonSize.Height, this.propertyButtonSize.Height);
            g.DrawLine(this.clearButtonMarginColor, this.propertyButtonPosition.X, this.propertyButtonPosition.Y, this.propertyButtonPosition.X + this.propertyButtonSize.Width, this.propertyButtonPosition.Y);
            g.DrawLine(this.clearButtonMarginColor, this.propertyButtonPosition.X, this.propertyButtonPosition.Y + this.propertyButtonSize.Height, this.propertyButtonPosition.X + this.propertyButtonSize.Width, this.propertyButtonPosition.Y + this.propertyButtonSize.Height);
            g.DrawArc(this.clearButtonMarginColor, this.propertyButtonPosition.X - this.propertyButtonSize.Height / 2, this.propertyButtonPosition.Y, this.propertyButtonSize.Height, this.propertyButtonSize.Height, 90, 180);
            g.DrawArc(this.clearButtonMarginColor, this.propertyButtonPosition.X + this.propertyButtonSize.Width - this.propertyButtonSize.Height / 2, this.propertyButtonPosition.Y, this.propertyButtonSize.Height, this.propertyButtonSize.Height, 270, 180);
            g.DrawString("Property", this.Font, this.propertyButtonStringColor, this.propertyButtonPosition.X + 0, this.propertyButtonPosition.Y + 0);
        }
        /// <summary>
        /// Draws the same pill shape as DrawPropertyButton around the measured "Clear" text, at
        /// clearButtonPosition.
        /// </summary>
        private void DrawClearButton(Graphics g)
        {

            this.clearButtonSize = g.MeasureString("Clear", this.Font);
            g.FillRectangle(this.clearButtonColor, this.clearButtonPosition.X, this.clearButtonPosition.Y, this.clearButtonSize.Width, this.clearButtonSize.Height);
            g.FillEllipse(this.clearButtonColor, this.clearButtonPosition.X - this.clearButtonSize.Height / 2, this.clearButtonPosition.Y, this.clearButtonSize.Height, this.clearButtonSize.Height);
            g.FillEllipse(this.clearButtonColor, this.clearButtonPosition.X + this.clearButtonSize.Width - this.clearButtonSize.Height / 2, this.clearButtonPosition.Y, this.clearButtonSize.Height, this.clearButtonSize.Height);
            g.DrawLine(this.clearButtonMarginColor, this.clearButtonPosition.X, this.clearButtonPosition.Y, this.clearButtonPosition.X + this.clearButtonSize.Width, this.clearButtonPosition.Y);
            g.DrawLine(this.clearButtonMarginColor, this.clearButtonPosition.X, this.clearButtonPosition.Y + this.clearButtonSize.Height, this.clearButtonPosition.X + this.clearButtonSize.Width, this.clearButtonPosition.Y + this.clearButtonSize.Height);
            g.DrawArc(this.clearButtonMarginColor, this.clearButtonPosition.X - this.clearButtonSize.Height / 2, this.clearButtonPosition.Y, this.clearButtonSize.Height, this.clearButtonSize.Height, 90, 180);
            g.DrawArc(this.clearButtonMarginColor, this.clearButtonPosition.X + this.clearButtonSize.Width - this.clearButtonSize.Height / 2, this.clearButtonPosition.Y, this.clearButtonSize.Height, this.clearButtonSize.Height, 270, 180);
            g.DrawString("Clear", this.Font, this.clearButtonStringColor, this.clearButtonPosition.X, this.clearButtonPosition.Y);
        }
        /// <summary>
        /// Draws the current name inside a rounded frame from y 6 to 31. The 25 px end arcs are
        /// joined by lines starting at 18.5, the left arc's centre. The text box is then fitted to
        /// the frame and loaded with the current name.
        /// </summary>
        private void DrawNameTextBox(Graphics g)
        {
            g.DrawString(channelProperty.ChannelName, this.Font, stringColor, 20, 12);
            g.DrawArc(this.clearButtonMarginColor, 6, 6, 25, 25, 90, 180);
            g.DrawArc(this.clearButtonMarginColor, this.Width - 7 - 25, 6, 25, 25, 270, 180);
            g.DrawLine(this.clearButtonMarginColor, 18.5f, 6, this.Width - 7 - 12.5f, 6);
            g.DrawLine(this.clearButtonMarginColor, 18.5f, 31, this.Width - 7 - 12.5f, 31);
            NameTextBox.Size = new Size(this.Width - 7 - 12 - 17, NameTextBox.Height);
            this.NameTextBox.Text = channelProperty.ChannelName;
        }
        /// <summary>
        /// 畫出矩形中间写有Action的频道信息区描绘
        /// </summary>
        /// <param name="g"></param>
        private void DrawChannelInformation(Graphics g)
        {
            // Replaces the control's Font itself, so later MeasureString and DrawString calls
            // anywhere in this class use Arial 18 bold.
            this.Font = new Font("Arial", 18, FontStyle.Bold);
            // Moving the origin to the centre and rotating 270° makes the text run bottom to top.
            // Drawing at minus half the measured size centres it, so a 120×30 label is drawn at
            // (-60, -12); the +3 nudges it slightly off centre.
            g.TranslateTransform(this.Width / 2f, this.Height / 2f);
            g.RotateTransform(270);
            NameSize = g.MeasureString(channelProperty.Label, this.Font);
            g.DrawString(channelProperty.Label, this.Font, stringColor, -this.NameSize.Width / 2,-this.NameSize.Height / 2 + 3);
        }
        /// <summary>
        /// 緩冲区
        /// </summary>
        /// <param name="g"></param>
        private void DrawActionInfoPanelToBuffer(Graphics g)
        {
            // Three states: unselected uses the Control color and resets channelFocused; selected
            // without focus uses ControlDark; selected with focus uses orange.
            if (this.channelProperty.IsSelected == false )
            {
                channelFocused = true;
                g.FillRectangle(this.backgroundColor, 0, 0, this.Width, this.Height);
            }
            else if (!channelFocused)
            {                
                labelRectangle = new RectangleF(0,0,this.Width,this.Height);
                g.FillRectangle(this.selectedLostFocusBackgroundColor, 0, 0, this.Width, this.Height);
            }
            else
            {
                g.FillRectangle(this.selectedbackgroundColor, 0, 0, this.Width, this.Height);
            }
            this.DrawChannelInformation(g);
        }
        /// <summary>
        /// 用缓冲显示主控件
        /// </summary>
        private void PaintActionWaveInfoPanel()
        {
            // A zero-width or zero-height control is skipped, since there is nothing to allocate a
            // buffer for.
            if ((this.Width > 0) && (this.Height > 0))
            {
                this.Context_ActionInfoPanel = BufferedGraphicsManager.Current;
                // Sets the size limit of the shared application context to just over this control,
                // so the buffer is allocated against this control's size.
                this.Context_ActionInfoPanel.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
                Graphics g = this.CreateGraphics();

                // The previous buffer is disposed before a new one is allocated, so repeated
                // redraws do not leave buffers behind.
                if (this.Bg_ActionInfoPanel != null)
                {
                    this.Bg_ActionInfoPanel.Dispose();
                    this.Bg_ActionInfoPanel = null;
                }
                this.Bg_ActionInfoPanel = this.Context_ActionInfoPanel.Allocate(g, new Rectangle(0, 0, this.Width, this.Height));
                DrawActionInfoPanelToBuffer(this.Bg_ActionInfoPanel.Graphics);

                // Refresh paints immediately through OnPaint, which renders the new buffer; the
                // temporary Graphics is disposed only after that.
                this.Refresh();
                g.Dispose();

            }
        }

        /// <summary>
        /// A left click takes focus and hides the rename box when the click is outside the name
        /// frame. It then raises IsSelected if the point lies within the bounds, both edges
        /// included; with Width 100, a click at X = 100 still counts.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                this.Focus();
                if (CheckChannelNameTextBox((PointF)e.Location) == false)
                {
                    if (this.NameTextBox.Visible == true)
                    {
                        this.NameTextBox.Visible = false;
                    }
                }
                if (e.Location.Y >= 0)
                {
                    if (e.Location.Y <= this.Height)
                    {
                        if (e.Location.X >= 0)
                        {
                            if (e.Location.X <= this.Width)
                            {
                                if (IsSelected != null)
                                {
                                    IsSelected(this, null);
                                }
                            }
                        }
                    }
                }

            }
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Hit test for the name frame: Y from 6 to 31 and X from 18.5 to 18.5 + Width - 38. With
        /// Width 120, X may go up to 100.5.
        /// </summary>
        private bool CheckChannelNameTextBox(PointF MouseLocation)
        {
            rev = false;
            if (MouseLocation.Y >= 6 && MouseLocation.Y <= 31 && MouseLocation.X >= 18.5f && MouseLocation.X <= 18.5f + (this.Width - 38))
            {
                rev = true;
            }
            return rev;
        }

        /// <summary>
        /// Called by the owner when the channel loses focus; a selected channel then redraws with
        /// the dark background.
        /// </summary>
        internal void SetLostFocused()
        {
            channelFocused = false;
            this.PaintActionWaveInfoPanel();            
        }

        internal void SetFocused()
        {
            channelFocused = true;
            this.PaintActionWaveInfoPanel();
        }

        /// <summary>
        /// Rebuilds the buffer so changes made elsewhere, such as the selection flag or the Label,
        /// become visible.
        /// </summary>
        public void ReDraw()
        {
            PaintActionWaveInfoPanel();
        }
    }
}
