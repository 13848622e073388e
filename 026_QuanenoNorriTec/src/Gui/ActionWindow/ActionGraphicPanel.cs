/*
 * Hosts a fixed-width vertical ruler on the left and an ActionPanel to its right, lays them out on
 * resize, and keeps the ruler's pixels-per-scale in step with the panel height. Nearly every
 * public method forwards straight to the inner ActionPanel, and every event from the ActionPanel
 * is raised again with this control as sender. Subscribers therefore deal only with the composite.
 * A mouse wheel over the ruler is reported as HeightChanged. The constructor runs
 * InitializeComponent before LoadData, because actPanel is created there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.Action.Gui.ActionComponent;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    internal class ActionGraphicPanel : Panel
    {
        private Brush backgroundColor;

        private VerticalRulerControl vRuler;
        private ActionPanel actPanel;
        public event EventHandler SelectAllRange;
        public event EventHandler PreviewGraphicChanged;
        public event EventHandler LostFocused;
        public event EventHandler<ActionChannelContentChangedEventArgs> ChannelContentChanged;
        public event EventHandler<ActionChannelEventArgs> HotKeyEdit;
        public event EventHandler<ActionChannelEventArgs> MouseOperation;
        public event EventHandler IsSelected;
        public event EventHandler<MouseEventArgs> HeightChanged;
        /// <summary>
        /// Scratch value for the Focused getter only; it is reset on every read.
        /// </summary>
        private bool rev;

        /// <summary>
        /// Reports focus for the composite: true when either child holds focus, because this panel
        /// itself never takes it.
        /// </summary>
        public override bool Focused
        {
            get
            {
                rev = false;
                if (vRuler.Focused)
                {
                    rev = true;
                }
                else if (actPanel.Focused)
                {
                    rev = true;
                }
                return rev;
            }
        }
        public bool OptimizeView { get { return this.actPanel.OptimizeView; } set { this.actPanel.OptimizeView = value; } }
        public bool CanEdited
        {
            get
            {
                return this.actPanel.CanEdited;
            }
        }

        public bool CanZoomIn { get { return this.actPanel.CanZoomIn; } }
        public bool CanZoomOut { get { return this.actPanel.CanZoomOut; } }

        public int SelectedNodeIndex
        {
            get
            {
                return this.actPanel.SelectedNodeIndex;
            }
        }
        public ActionGraphicPanel(ActChannelProperty ChannelProperty)
        {
            InitializeComponent(ChannelProperty);
        }
        public ActionGraphicPanel(ActChannelProperty ChannelProperty, IChannel ChannelData)
        {
            InitializeComponent(ChannelProperty);
            this.actPanel.LoadData(ChannelData);
        }

        /// <summary>
        /// Leaving the ruler hands keyboard focus back to the data panel, so hotkeys keep reaching
        /// it.
        /// </summary>
        void vRuler_MouseLeave(object sender, EventArgs e)
        {
            actPanel.Focus();
        }

        /// <summary>
        /// Focus follows the mouse onto the ruler so that wheel events are delivered to it.
        /// </summary>
        void vRuler_MouseEnter(object sender, EventArgs e)
        {
            vRuler.Focus();
        }
        /// <summary>
        /// Children are sized from the current Height here, with a 1 px margin; OnResize later
        /// redoes the layout with a 2 px margin. The ruler is always 38 px wide, and actPanel
        /// starts at its right edge.
        /// </summary>
        private void InitializeComponent(ActChannelProperty ChannelProperty)
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            backgroundColor = new SolidBrush(SystemColors.Control);

            vRuler = new VerticalRulerControl(ChannelProperty.VScale);
            vRuler.MouseWheel += new MouseEventHandler(vRuler_MouseWheel);
            vRuler.MouseEnter += new EventHandler(vRuler_MouseEnter);
            vRuler.MouseLeave += new EventHandler(vRuler_MouseLeave);
            this.Controls.Add(vRuler);
            vRuler.Size = new System.Drawing.Size(38, this.Height - 1);
            vRuler.Location = new System.Drawing.Point(0, 1);
            this.actPanel = new ActionPanel(ChannelProperty);
            this.actPanel.SelectAllRange += new EventHandler(actPanel_SelectAllRange);
            actPanel.PreviewGraphicChanged += new EventHandler(actPanel_PreviewGraphicChanged);
            actPanel.ChannelContentChanged += new EventHandler<ActionChannelContentChangedEventArgs>(actPanel_ChannelContentChanged);
            actPanel.HotKeyEdit += new EventHandler<ActionChannelEventArgs>(actPanel_HotKeyEdit);
            actPanel.LostFocus += new EventHandler(actPanel_LostFocus);
            actPanel.MouseOperation += new EventHandler<ActionChannelEventArgs>(actPanel_MouseOperation);
            actPanel.IsSelected += new EventHandler(actPanel_IsSelected);
            this.Controls.Add(this.actPanel);
            this.actPanel.Location = new System.Drawing.Point(this.vRuler.Width, 1);
            

            this.actPanel.Size = new System.Drawing.Size(this.Width - this.vRuler.Width - 1, this.Height - 1);
        }

        /// <summary>
        /// The wheel over the ruler does not scroll anything here; the owner gets the raw mouse
        /// args so it can change the channel height.
        /// </summary>
        void vRuler_MouseWheel(object sender, MouseEventArgs e)
        {
            if (HeightChanged!=null)
            {
                HeightChanged(this, e);
            }
        }

        void actPanel_IsSelected(object sender, EventArgs e)
        {
            if (IsSelected!=null)
            {
                // Several relayed events pass null instead of EventArgs.Empty, so handlers must
                // not read e.
                IsSelected(this, null);
            }
        }

        void actPanel_MouseOperation(object sender, ActionChannelEventArgs e)
        {
            if (MouseOperation!=null)
            {
                MouseOperation(this, e);
            }
        }

        void actPanel_LostFocus(object sender, EventArgs e)
        {
            if (LostFocused != null)
            {
                LostFocused(this, null);
            }
        }

        void actPanel_HotKeyEdit(object sender, ActionChannelEventArgs e)
        {
            if (HotKeyEdit != null)
            {
                HotKeyEdit(this, e);
            }
        }

        void actPanel_ChannelContentChanged(object sender, ActionChannelContentChangedEventArgs e)
        {
            if (ChannelContentChanged != null)
            {
                ChannelContentChanged(this,e);
            }
        }

        void actPanel_PreviewGraphicChanged(object sender, EventArgs e)
        {
            if (PreviewGraphicChanged != null)
            {
                PreviewGraphicChanged(this, null);
            }
        }

        void actPanel_SelectAllRange(object sender, EventArgs e)
        {
            if (SelectAllRange != null)
            {
                SelectAllRange(this, null);
            }
        }
        /// <summary>
        /// Left empty because OnPaint fills the whole client area itself; a separate background
        /// pass would only add flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(this.backgroundColor, 0, 0, this.Width, this.Height);
        }
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            this.vRuler.Size = new System.Drawing.Size(38, this.Height - 2);
            // Usable height is actPanel's height minus StartOffset at the top and bottom, divided
            // by the number of scale steps. For example, height 220, StartOffset 10, MaximunValue
            // 100 and ValuePerScale 20 give (220-20)/(100/20) = 40. actPanel is resized only on
            // the next line, so this reads its height from before the resize.
            this.vRuler.Property.PixelPerScale = (this.actPanel.Height - this.vRuler.Property.StartOffset * 2) / (this.vRuler.Property.MaximunValue / this.vRuler.Property.ValuePerScale);

            this.actPanel.Size = new System.Drawing.Size(this.Width - this.vRuler.Width - 2, this.Height - 2);
        }

        internal void HotkeySetSelectedRange(double Start, double End, double CursorLineOffset)
        {
            this.actPanel.HotkeySetSelectedRange(Start, End, CursorLineOffset);
        }


        /// <summary>
        /// Rescales before redrawing, so the data is plotted against the current ruler scale.
        /// </summary>
        public void RedrawData()
        {
            AdjustVScale();
            this.actPanel.RedrawData();
        }


        /// <summary>
        /// Uses the same formula as OnResize, but also reformats the ruler labels and lets actPanel
        /// pick up the updated ruler property.
        /// </summary>
        private void AdjustVScale()
        {
            this.vRuler.Size = new System.Drawing.Size(38, this.Height - 2);
            this.vRuler.Property.PixelPerScale = (this.actPanel.Height - this.vRuler.Property.StartOffset * 2) / (this.vRuler.Property.MaximunValue / this.vRuler.Property.ValuePerScale);
            this.vRuler.AdjustScaleFormat();
            this.actPanel.AdjustVScale();
        }

        /// <summary>
        /// Reloads the ruler from its own Property object, so in-place edits such as
        /// SetVertivalScaleTimeBase become visible, then redraws the data.
        /// </summary>
        public void RedrawvRuler()
        {
            this.vRuler.LoadProperties(this.vRuler.Property);
            this.actPanel.RedrawData();
        }


        public void SetFocus()
        {
            this.actPanel.SetFocus();
        }

        public void ClearData()
        {
            this.actPanel.ClearData();
        }

        public void SetContextMenuStrip(ContextMenuStrip PopMenu)
        {
            this.actPanel.SetContextMenuStrip(PopMenu);
        }
        /// <summary>
        /// Only changes the ruler's property object; nothing is repainted until RedrawvRuler or a
        /// rescale runs.
        /// </summary>
        public void SetVertivalScaleTimeBase(double Value)
        {
            this.vRuler.Property.TimeBase = Value;
        }

        public bool LoadData(IChannel ChannelData)
        {
            return this.actPanel.LoadData(ChannelData);
        }

        public bool AddNode(INode NewNode)
        {
            return this.actPanel.AddNode(NewNode);
           
        }
        /// <summary>
        /// Maps to the ActionPanel's DeleteNode and returns its success flag.
        /// </summary>
        public bool RemoveNode(INode RemoveNode)
        {
            return this.actPanel.DeleteNode(RemoveNode);
        }

        /// <summary>
        /// Drag is carried out as a replacement of SrcNode by DecNode inside the ActionPanel.
        /// </summary>
        public bool DragNode(INode SrcNode, INode DecNode)
        {
            return this.actPanel.ReplaceNode(SrcNode, DecNode);
        }
        public bool ReplaceRange(Range SelectedRange, List<INode> ReplaceNodes)
        {
            return this.actPanel.ReplaceRange(SelectedRange, ReplaceNodes);
        }

        /// <summary>
        /// Removes nodes through ClearNodes and returns its result, unlike ClearData, which calls
        /// ClearData on the panel.
        /// </summary>
        public bool Clear()
        {
            return this.actPanel.ClearNodes();
        }
        public bool SetCursorLineOffset(double Offset)
        {
            return this.actPanel.SetCursorLineOffset(Offset);
        }
        public bool SetSelectedRange(double Start, double End)
        {
            return this.actPanel.SetSelectedRange(Start, End);
        }

        /// <summary>
        /// 移动一个Segment，并且把以前的位置用ReplaceNodes替换掉。
        /// </summary>
        /// <param name="SelectedRange"></param>
        /// <param name="ReplaceNodes"></param>
        public void ReplaceDragNodes(Range SelectedRange, List<INode> ReplaceNodes)
        {
            this.actPanel.ReplaceDragNodes(SelectedRange, ReplaceNodes);
        }

        public void RemoveNodeAt(int Index)
        {
            this.actPanel.RemoveNodeAt(Index);
        }
        public void InsertNodeAt(int Index, INode Node)
        {
            this.actPanel.InsertNodeAt(Index, Node);
        }
        public void SetSelectedNode(int Index)
        {
            actPanel.SetSelectedNode(Index);
        }

        internal void OptimizeNodes()
        {
            actPanel.OptimizeNodes();
        }
    }
}
