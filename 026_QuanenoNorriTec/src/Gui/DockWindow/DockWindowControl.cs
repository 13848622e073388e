/*
 * A narrow vertical strip draws each registered name as a vertical tab; clicking a tab opens or
 * closes its WindowPanel, widening the strip when the first panel opens and narrowing it when the
 * last one closes. AddControl registers panels, and texts and panels share one index per panel,
 * while openWindows holds the open indices. Open panels are rebuilt as top-docked controls of
 * equal height with a MultiSplit between neighbours, and OnResize scales their heights with the
 * control. WindowPanel draws a 20-pixel title bar and stacks its children below it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Quaneno.NorriTec.Gui.DockWindow
{
    /// <summary>
    /// 页面隐藏时的显示控件
    /// </summary>
    public class DockWindowControl : UserControl
    {
        //默认隐藏时页面长度
        public static int defaultWidth = 20;
        //最大长度
        private int maxLength;
        //平均高度
        private int averageHeight;
        //当前状态
        public bool State { get; set; }
        //当前宽度
        public int CurrentWidth { get; set; }
        //是否刚刚伸展或收缩
        public bool IsExtendShorten { get; private set; }
        //调整时是否允许调整宽度
        public bool NoReSize { get; set; }
        //打开的窗口
        private List<int> openWindows = new List<int>();
        //窗口文本
        private List<string> texts = new List<string>();
        //窗口面板
        private List<WindowPanel> panels = new List<WindowPanel>();

        /// <summary>
        /// 初始化页面隐藏控件
        /// </summary>
        public DockWindowControl()
        {
            // User paint, double buffering and painting only in WM_PAINT keep the custom drawing
            // in OnPaint flicker-free.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.CacheText, true);
            this.BackColor = Color.White;
            this.BorderStyle = BorderStyle.None;
            // Starts collapsed at the tab-strip width.
            this.Width = defaultWidth;
        }

        /// <summary>
        /// 收起或者展开
        /// </summary>
        private void ExtendShorten()
        {          
            // State true means expanded; each call flips it and resizes to match.
            if (this.State)
            {
                this.State = false;
                this.Shorten();
            }
            else
            {
                this.State = true;
                this.Extend();
            }
        }
        /// <summary>
        /// 展开
        /// </summary>
        private void Extend()
        {            
            // IsExtendShorten is true only while Width is being set here; e.g. CurrentWidth 200
            // gives a width of 219.
            this.IsExtendShorten = true;            
            this.Width = CurrentWidth + defaultWidth - 1;
            this.Width = CurrentWidth + defaultWidth - 1;  
            this.IsExtendShorten = false;      
        }       
        /// <summary>
        /// 收缩
        /// </summary>
        private void Shorten()
        {            
            this.IsExtendShorten = true;
            this.Width = defaultWidth;
            this.Width = defaultWidth;
            this.IsExtendShorten = false;
        }
        /// <summary>
        /// 绘画
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {            
            // Each tab slot is maxLength pixels tall, 8 pixels per character of the longest name;
            // e.g. a 10-character longest name gives 80-pixel slots, tab i filled from y=80*i to
            // 80*i+78.
            int max = 0;
            for (int i = 0; i < texts.Count; i++)
            {
                if (texts[i].Length > max)
                    max = texts[i].Length;
            }
            this.maxLength = max * 8;
            for (int i = 0; i < texts.Count; i++)
            {                
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(244, 242, 232)), 0, this.maxLength * i, defaultWidth - 3, this.maxLength - 2);
                e.Graphics.DrawRectangle(new Pen(Color.FromArgb(172,168,153)), 0, this.maxLength * i, defaultWidth - 3, this.maxLength - 2);
                // Open tabs get a 4-pixel orange bar near the strip's right edge.
                if (openWindows.Contains(i))
                {
                    Pen openPen = new Pen(Color.FromArgb(255, 199, 60));
                    openPen.Width = 4;
                    e.Graphics.DrawLine(openPen, new Point(defaultWidth - 5, this.maxLength * i + 2), new Point(defaultWidth - 5, this.maxLength * (i + 1) - 2 - 2));
                }
                e.Graphics.DrawString(texts[i], this.Font, new SolidBrush(this.ForeColor), 0, this.maxLength * i, new StringFormat(StringFormatFlags.DirectionVertical));
            }
            base.OnPaint(e);
        }
        /// <summary>
        /// 点击
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {            
            // The slot is e.Y / maxLength; e.g. with 80-pixel slots, a click at y=170 picks tab 2.
            // maxLength is set in OnPaint, and with no texts the bound is 0, so no division
            // happens.
            if (e.X < defaultWidth && e.Y < texts.Count * this.maxLength)
            {
                if (this.openWindows.Contains(e.Y / this.maxLength)) this.openWindowsControl(false, e.Y / this.maxLength);
                else this.openWindowsControl(true, e.Y / this.maxLength);
            }
        }
        /// <summary>
        /// 调整窗口是否打开或者关闭
        /// </summary>
        /// <param name="open"></param>
        /// <param name="windowNumb"></param>
        private void openWindowsControl(bool open, int windowNumb)
        {
            //打开
            if (open)
            {
                // Opening while collapsed expands; closing the last open panel collapses.
                if (!State)
                    this.ExtendShorten();
                this.openWindows.Add(windowNumb);
            }

            //关闭
            else
            {
                this.openWindows.Remove(windowNumb);
                if (this.openWindows.Count == 0)
                {
                    this.ExtendShorten();
                }
            }            
            // The layout is rebuilt from scratch in index order each time.
            this.openWindows.Sort();
            this.Controls.Clear();
            if (openWindows.Count != 0)
                this.averageHeight = (this.Height - (openWindows.Count - 1) * 3) / openWindows.Count;
            // Added from the last open index to the first; with Dock Top the lowest index ends up
            // on top, and Controls alternates panel, splitter, panel, ending with the PictureBox.
            for (int i = openWindows.Count - 1; i >= 0; i--)
            {
                int index = openWindows[i];             
                this.panels[index].Height = this.averageHeight;
                this.panels[index].Dock = DockStyle.Top;
                this.panels[index].RecordHeight = this.averageHeight;
                this.Controls.Add(panels[index]);
                if (i != 0)
                {
                    MultiSplit newSplit = new MultiSplit();
                    newSplit.Dock = DockStyle.Top;
                    this.Controls.Add(newSplit);
                    // Index records the splitter's position in Controls.
                    newSplit.Index = this.Controls.Count - 1;
                    newSplit.SplitPosition = 100;
                }
            }
            // A disabled transparent 20-pixel box docked left keeps the panels off the tab strip.
            PictureBox newBox = new PictureBox();
            newBox.Size = new Size(20, 0);
            newBox.Dock = DockStyle.Left;
            this.Controls.Add(newBox);
            newBox.Enabled = false;
            newBox.BackColor = Color.Transparent;
            this.Refresh();
        }
        /// <summary>
        /// 调整高度
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // Only panels at even indices are scaled; the Count-1 bound leaves out the PictureBox.
            // E.g. panels of 131 (sum 393) and a new Height of 500 give 131*500/393 = 166 each,
            // with a floor of 30.
            if (!this.NoReSize && openWindows.Count > 0 && this.Height > 100)
            {
                int countLength = 0;
                for (int i = 0; i < Controls.Count - 1; i = i + 2)
                {
                    countLength = countLength + this.Controls[i].Height;
                }
                for (int i = 0; i < Controls.Count - 1; i = i + 2)
                {
                    this.Controls[i].Height = this.Controls[i].Height * this.Height / countLength;
                    if (this.Controls[i].Height < 30)
                    {
                        this.Controls[i].Height = 30;
                    }
                }
            }
            base.OnResize(e);
        }
        /// <summary>
        /// 增加功能块到隐藏控件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="control"></param>
        /// <param name="initalEnable"></param>
        public void AddControl(string name, Control control, bool initalEnable)
        {        
            // The name and its panel are appended together, so both lists share the index used by
            // clicks and openWindows.
            this.texts.Add(name);
            //WindowPanel
            WindowPanel panel= new WindowPanel(name);
            panel.BackColor = System.Drawing.Color.FromArgb(236, 233, 210);
            //Control
            Control tmp = control;
            panel.Controls.Add(tmp);
            this.panels.Add(panel);
            // initalEnable opens the new panel at once through the same layout path as a click.
            if (initalEnable)
                this.openWindowsControl(true, this.panels.Count - 1);
        }
    }

    /// <summary>
    /// WindowPanel
    /// </summary>
    public class WindowPanel : Panel
    {
        /// <summary>
        /// Drawn in the title bar.
        /// </summary>
        private string name = string.Empty;
        public WindowPanel(string Name)
        {
            this.name = Name;
        }
        /// <summary>
        /// Set to the laid-out height by openWindowsControl.
        /// </summary>
        public int RecordHeight { get; set; }        
        #region EventHandler
        /// <summary>
        /// 绘画
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // 20-pixel blue title bar with the name at (2,4).
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(2, 105, 254)), 0, 0, this.Width, 20);
            e.Graphics.DrawString(name, this.Font, Brushes.White, 2, 4);
            base.OnPaint(e);
        }
        /// <summary>
        /// 调整大小
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                // Children split the height equally, each shifted down 20 pixels; e.g. height 300
                // with two children puts them at y=20 and y=170, each 130 high.
                this.Controls[i].Location = new Point(0, this.Height / this.Controls.Count * i + 20);
                this.Controls[i].Size = new Size(this.Width, this.Height / this.Controls.Count - 20);
            }            
        }
        /// <summary>
        /// 背景
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }        
        #endregion
    }
}
