/*
 * Public editing operations on the loaded section: loading, channel and node edits, cursor and
 * selection placement, zoom, the signal dialogs, the color dialog, preview bitmaps, clipboard
 * copy, cut and paste, and length changes. Most edits call a method of actionChannelGroup that
 * returns a per-channel BeforeAfter dictionary, wrap it in a ChangeDataUndo pushed onto
 * actionRecorder and raise PreviewGraphicChanged. View changes set hRulerProperties.StartValue or
 * CurrentRatio, reload the ruler and keep horizontalScrollBar in step. The internal methods
 * further down apply ranges and node lists to the child ActionChannelControl whose ChannelName
 * matches, or adjust the scale when the length changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;

using Quaneno.Undo;
using Quaneno.NorriTec.Utility;

using System.Drawing;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    partial class ActionWindowControl
    {
        /// <summary>
        /// Result holder shared by AddChannel, AddNode and RemoveNode.
        /// </summary>
        private bool rev;

        /// <summary>
        /// Replaces what is shown with SectionData. The group is cleared first, so a rejected
        /// section leaves an empty view while the old sectionData stays assigned.
        /// </summary>
        public bool LoadData(ISection SectionData)
        {
            actionChannelGroup.Clear();
            if (SectionData != null)
            {
                if (SectionData.Channels.Count > 0)
                {
                    foreach (IChannel channel in SectionData.Channels)
                    {
                        // Each channel needs at least two nodes; the section length becomes the
                        // last node time of the last channel checked, so with channels of
                        // different lengths the last one wins.
                        if (channel.Nodes.Count >= 2)
                        {
                            SectionData.Length = channel.Nodes[channel.Nodes.Count - 1].Time;
                        }
                        else
                            return false;
                    }
                }
            }

            sectionData = SectionData;
            actionChannelGroup.SectionContent = sectionData;
            // The scale spans 0 to the section length; the label width is measured before
            // InitializeActionFillToScreen picks a step size from it.
            hRulerProperties.MaximunValue = sectionData.Length;
            Graphics g = this.CreateGraphics();
            stringSize = g.MeasureString(hRulerProperties.MaximunValue.ToString(), this.Font);
            g.Dispose();
            InitializeActionFillToScreen();

            // Added through AddChannel so each channel control also receives verticalTimeBase.
            foreach (IChannel channel in sectionData.Channels)
            {
                AddChannel(channel);
            }            
            actionChannelGroup.Refresh();
            return true; 
        }

        /// <summary>
        /// Takes a section for its on/off state, resets vertical scrolling to the top and lets the
        /// group apply it.
        /// </summary>
        public void SetChannelOnOff(ISection SectionData)
        {
            sectionData = SectionData;
            this.verticalScrollBar.Value = 0;
            actionChannelGroup.SetChannelOnOff(SectionData);
        }

        public void SetChannelSelected(List<string> ChannelNames)
        {
            if (actionChannelGroup != null)
                actionChannelGroup.SetChannelSelected(ChannelNames);
        }

        /// <summary>
        /// Returns to the state before any section was opened; see Restore.
        /// </summary>
        public bool ClearAll()
        {
            return Restore();
        }

        /// <summary>
        /// 當在預覽模式中從其他頁面返回Action Patten頁面時，重新要求actionChannelGroup繪製，主要為了重算
        /// Label的顏色
        /// </summary>
        public void ReView()
        {
            actionChannelGroup.RedrawData();
        }

        /// <summary>
        /// After adding, the group's second-to-last child, when it is an ActionChannelControl,
        /// receives verticalTimeBase.
        /// </summary>
        public bool AddChannel(IChannel AddChannel)
        {
            rev = actionChannelGroup.AddChannel(AddChannel);
            if (actionChannelGroup.Controls.Count > 1 && actionChannelGroup.Controls[actionChannelGroup.Controls.Count - 2] is ActionChannelControl)
                (actionChannelGroup.Controls[actionChannelGroup.Controls.Count - 2] as ActionChannelControl).SetVertivalScaleTimeBase(verticalTimeBase);
            return rev;
        }

        public bool RemoveChannel(string ChannelName)
        {
            return actionChannelGroup.RemoveChannel(ChannelName);
        }

        public bool RemoveChannel()
        {
            return actionChannelGroup.RemoveChannel();
        }

        /// <summary>
        /// AddNode and RemoveNode raise PreviewGraphicChanged whatever the group returns and push
        /// no undo step.
        /// </summary>
        public bool AddNode(string ChannelName, List<INode> AddNodes)
        {
            rev = actionChannelGroup.AddNode(ChannelName, AddNodes);
            if (PreviewGraphicChanged != null)
                PreviewGraphicChanged(this, null);
            return rev;
        }

        public bool RemoveNode(string ChannelName, List<INode> RemoveNodes)
        {
            rev = actionChannelGroup.RemoveNode(ChannelName, RemoveNodes);
            if (PreviewGraphicChanged != null)
                PreviewGraphicChanged(this, null);
            return rev;
        }

        public bool DragNode(INode SrcNode, INode DecNode)
        {
            return actionChannelGroup.DragNode(SrcNode, DecNode);
        }

        public bool ClearNodes()
        {
            return actionChannelGroup.ClearNodes();
        }

        /// <summary>
        /// Moves the cursor line, clamped to 0..MaximunValue, and centres it when the signal is
        /// wider than the view. Example: a visible span of 500 and Offset 1000 give a start of 1000
        /// - 250 = 750; Offset 100 gives -150, clamped to 0; near the end the start is held at
        /// MaximunValue - 500.
        /// </summary>
        public bool SetCursorLineOffset(double Offset)
        {
            if (Offset < 0)
                Offset = 0;
            else if (Offset > hRulerProperties.MaximunValue)
                Offset = hRulerProperties.MaximunValue;
            if (horizontalScrollBar.Enabled)
            {
                // tempFloat is the drawable width in pixels; dividing by pixels per scale step and
                // multiplying by ValuePerScale turns it into time.
                tempFloat = hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset;
                tempFloat3 = Offset - ((tempFloat / 2) / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) * hRulerProperties.ValuePerScale;
                if (tempFloat3 < 0)
                    this.hRulerProperties.StartValue = 0;
                else if (tempFloat3 > hRulerProperties.MaximunValue - tempFloat / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale)
                    hRulerProperties.StartValue = hRulerProperties.MaximunValue - tempFloat / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
                else
                    hRulerProperties.StartValue = tempFloat3;
                hRuler.LoadProperties(hRulerProperties);
                // The thumb takes the start pixel including StartOffset, truncated.
                this.horizontalScrollBar.Value =
                    (int)(hRulerProperties.StartOffset + hRulerProperties.StartValue / hRulerProperties.ValuePerScale * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio));
            }
            // Listeners hear the clamped offset before the group moves its line.
            if (CursorLineOffsetChanged != null)
            {
                actionWindowEventArgs = new ActionWindowEventArgs();
                actionWindowEventArgs.CursorLineOffset = Offset;
                CursorLineOffsetChanged(this, actionWindowEventArgs);
            }
            return actionChannelGroup.SetCursorLineOffset(Offset);
        }

        /// <summary>
        /// Both jumps go through SetCursorLineOffset, so the view also scrolls to the cursor.
        /// </summary>
        public bool GoToStart()
        {
            return this.SetCursorLineOffset(0);
        }

        public bool GoToEnd()
        {
            return this.SetCursorLineOffset(hRulerProperties.MaximunValue);
        }

        public bool ZoomIn()
        {
            return ZoomInByStep();
        }

        /// <summary>
        /// Zooms so the selection fills the ruler: ratio = hRulerWidth * ValuePerScale / length /
        /// PixelPerScale. Example: width 800, ValuePerScale 100, length 400, PixelPerScale 16 give
        /// 12.5, and 800 / (16 * 12.5) * 100 = 400 time units are then visible.
        /// </summary>
        public bool ZoomToSelection()
        {
            if (actionChannelGroup.HasSelectedRange)
            {
                double selectedlength = actionChannelGroup.SelectedRange.End - actionChannelGroup.SelectedRange.Start;
                double ZoomScale = (hRulerWidth * hRulerProperties.ValuePerScale / selectedlength) / hRulerProperties.PixelPerScale;

                hRulerProperties.StartValue = actionChannelGroup.SelectedRange.Start;
                hRulerProperties.CurrentRatio = ZoomScale;

                hRuler.LoadProperties(hRulerProperties);

                // Scrolling is switched on and the thumb placed at the selection start pixel,
                // clamped to 0..Maximum - LargeChange + 1.
                horizontalScrollBar.Enabled = true;
                horizontalScrollBar.Maximum = (int)((hRulerProperties.MaximunValue / hRulerProperties.ValuePerScale *
                        (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5);
                horizontalScrollBar.LargeChange = horizontalScrollBar.Maximum - (horizontalScrollBar.Maximum - hRulerWidth);
                int offset = (int)(hRulerProperties.StartOffset + hRulerProperties.StartValue / hRulerProperties.ValuePerScale *
                                    (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio));
                if (offset < 0)
                    offset = 0;
                else  if (offset > horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange + 1)
                    offset = horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange + 1;
                horizontalScrollBar.Value = offset;

                actionChannelGroup.RedrawData();
            }
            // False when there was no selection, in which case nothing changed.
            return actionChannelGroup.HasSelectedRange;
        }

        /// <summary>
        /// Zooms in as far as GuiHandler.CanHorizontalZoomIn allows, multiplying by ZoomRatio step
        /// by step, then keeps the pivot (cursor line if visible, else view centre) on its pixel as
        /// ZoomInByStep does.
        /// </summary>
        public bool ZoomInFull()
        {
            double ratioZoomIn = hRulerProperties.CurrentRatio;
            bool chkFlag = false;

            // Stops at the first ratio for which CanHorizontalZoomIn returns false; that ratio is
            // the one applied.
            while (!chkFlag)
            {
                if (GuiHandler.CanHorizontalZoomIn(hRulerWidth, hRulerProperties.PixelPerScale, hRulerProperties.ValuePerScale, ratioZoomIn, hRulerProperties.TimeBase))
                {
                    ratioZoomIn *= hRulerProperties.ZoomRatio;
                    chkFlag = false;
                }
                else
                    chkFlag = true;
            }

            if (this.CursorLineIsVisible())
                hRulerProperties.Pivot = actionChannelGroup.CursorLineOffset;
            else
                hRulerProperties.Pivot = GetCenterLineOffset();

            tempFloat1 = ((hRulerProperties.Pivot - hRulerProperties.StartValue) / hRulerProperties.ValuePerScale) *
                    (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio);
            hRulerProperties.CurrentRatio = ratioZoomIn;

            tempFloat1 = tempFloat1 / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) *
                hRulerProperties.ValuePerScale;

            // The start is capped so the view does not extend past MaximunValue.
            if (hRulerProperties.Pivot - tempFloat1 >
                hRulerProperties.MaximunValue - (hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) /
                (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale)
                hRulerProperties.StartValue = hRulerProperties.MaximunValue - (hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) /
                    (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
            else
                hRulerProperties.StartValue = hRulerProperties.Pivot - tempFloat1;

            actionChannelGroup.RefreshCanEdited();
            actionChannelGroup.RedrawData();

            return true;
        }

        public bool ZoomOut()
        {
            return ZoomOutByStep();
        }

        /// <summary>
        /// Back to the full-length view: ratio 1, start 0, thumb at 0 and scrolling off.
        /// </summary>
        public bool ZoomOutFull()
        {
            hRulerProperties.CurrentRatio = 1;
            hRulerProperties.StartValue = 0;
            hRuler.LoadProperties(hRulerProperties);
            horizontalScrollBar.Value = 0;
            horizontalScrollBar.Enabled = false;
            actionChannelGroup.RefreshCanEdited();
            actionChannelGroup.RedrawData();
            return true;
        }

        /// <summary>
        /// Builds a detached copy of the nodes whose time lies in [Start, End], both ends included,
        /// for every channel; a channel with no such node is kept empty, and node types other than
        /// GeneralNode and BezierNode are left out.
        /// </summary>
        private ISection GetSelectedRangeSection(double Start, double End)
        {
            ISection selectedRangeSection = new DefaultSection(sectionData.Name);
            selectedRangeSection.Name = sectionData.Name;
            foreach (IChannel channel in sectionData.Channels)
            {
                IChannel tempChannel = new DefaultChannel();
                tempChannel.Name = channel.Name;
                foreach (INode node in channel.Nodes)
                {
                    if (Start <= node.Time && node.Time <= End)
                    {
                        if (node is GeneralNode)
                            tempChannel.Nodes.Add(new GeneralNode(node.Time, node.Level));
                        else if (node is BezierNode)
                            tempChannel.Nodes.Add(new BezierNode(node.Time, node.Level));
                    }
                }
                selectedRangeSection.Channels.Add(tempChannel);
            }
            return selectedRangeSection;
        }

        /// <summary>
        /// Changes the section length as one undo step. A shorter length first needs confirmation;
        /// on Cancel nothing is edited and false is returned, though the scroll bar is still
        /// recomputed. ContentChanged carries section snapshots from before and after.
        /// </summary>
        public bool SetSignalLength(double NewLength)
        {
            bool revValue = true;
            ActionWindowContentChangedEventArgs ae = new ActionWindowContentChangedEventArgs();
            if (actionChannelGroup.HasSelectedRange)
                ae.OldSelectedRange = actionChannelGroup.SelectedRange;
            // Snapshot of all nodes before the change, for ContentChanged.
            ae.OldSection = GetCurrentSectionContent();

            //For 預留時間，確認對時間軸做修正時都會將數值對齊到TimeBase上
            NewLength = GuiHandler.AlignToUnit(NewLength, hRulerProperties.TimeBase);

            // Shrinking the signal needs the user's confirmation; growing it does not.
            if (NewLength < hRulerProperties.MaximunValue)
            {
                string message = MessageBook.GetMessage(GeneralWarning.ConfirmChannelTimeReduce);
                if (Quaneno.NorriTec.Utility.MessageBoxEx.Show(FormSingleton.MainForm, message,
                   Application.ProductName, MessageBoxButtons.OKCancel,
                   MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    List<Quaneno.Action.Core.IChannel> removeChannels = null;
                    // The group applies the old and new length to its channels and returns the
                    // per-channel before and after states for the undo step.
                    Dictionary<string, BeforeAfter> changeDics =
                        actionChannelGroup.SetSectionLength(hRulerProperties.MaximunValue, NewLength, out removeChannels);
                    ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);
                    actionRecorder.Push(cdu);
                    // ChangeSignalLength then moves the scale and repositions cursor or selection
                    // for the new length.
                    ChangeSignalLength(NewLength);
                    actionChannelGroup.Refresh();
                    if (PreviewGraphicChanged != null)
                        PreviewGraphicChanged(this, null);
                }
                else
                    revValue = false;
            }
            else
            {
                List<Quaneno.Action.Core.IChannel> removeChannels = null;
                Dictionary<string, BeforeAfter> changeDics =
                    actionChannelGroup.SetSectionLength(hRulerProperties.MaximunValue, NewLength, out removeChannels);
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);
                actionRecorder.Push(cdu);
                ChangeSignalLength(NewLength);
                actionChannelGroup.Refresh();
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }

            // At ratio 1 the whole signal fits, so scrolling is off; otherwise the bar is rebuilt
            // for NewLength and disabled when the signal in pixels is narrower than the ruler.
            if (hRulerProperties.CurrentRatio == 1)
            {
                horizontalScrollBar.Enabled = false;
            }
            else
            {
                horizontalScrollBar.Maximum = (int)((NewLength / hRulerProperties.ValuePerScale *
                    (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5);
                if (horizontalScrollBar.Maximum < hRulerWidth)
                {
                    horizontalScrollBar.Enabled = false;
                }
                else
                {
                    horizontalScrollBar.Enabled = true;

                    horizontalScrollBar.LargeChange = horizontalScrollBar.Maximum - (horizontalScrollBar.Maximum - hRulerWidth);

                    // A thumb now past the last position is pulled back to Maximum - LargeChange,
                    // or scrolling is switched off when that is negative.
                    if (horizontalScrollBar.Value > horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange + 1)
                    {
                        if (horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange < 0)
                            horizontalScrollBar.Enabled = false;
                        else
                            horizontalScrollBar.Value = horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange;
                    }
                }
            }
            if (revValue && ContentChanged != null)
            {
                if (actionChannelGroup.HasSelectedRange)
                    ae.NewSelectedRange = actionChannelGroup.SelectedRange;
                ae.NewSection = GetCurrentSectionContent();
                ContentChanged(this, ae);
            }
            // The stored length is rounded to the nearest TimeBase multiple, ties upward; see
            // GetAlignmentTimeBaseValue.
            if (revValue)
                sectionData.Length = GetAlignmentTimeBaseValue(NewLength);
            return revValue;
        }

        /// <summary>
        /// Selects Start..End after clamping to 0..MaximunValue and scrolls so the selection is
        /// seen. Start &gt;= End is refused before clamping, so a range partly past the end can
        /// collapse: with MaximunValue 1000, 1000..1100 becomes 1000..1000 and only the cursor is
        /// placed at 1000.
        /// </summary>
        public bool SetSelectedRange(double Start, double End)
        {
            if (Start >= End)
                return false;
            if (Start < 0)
                Start = 0;
            if (End > hRulerProperties.MaximunValue)
                End = hRulerProperties.MaximunValue;

            if (horizontalScrollBar.Enabled)
            {
                // tempFloat4 is the visible time span. A selection that fits is centred: the view
                // starts half a width (less StartOffset and 3 px) before its midpoint, floored at
                // 0 and capped at MaximunValue - tempFloat4; a wider one starts at Start.
                tempFloat4 = ((hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) * hRulerProperties.ValuePerScale;
                if (End - Start <= tempFloat4)
                {
                    tempFloat = (Start + End) / 2;
                    if (tempFloat - (hRulerWidth - hRulerProperties.StartOffset - 3) / 2 / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale < 0)
                        tempFloat7 = 0;
                    else
                        tempFloat7 = tempFloat - ((hRulerWidth - hRulerProperties.StartOffset - 3) / 2) / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
                    if (tempFloat7 > hRulerProperties.MaximunValue - tempFloat4)
                        this.hRulerProperties.StartValue = hRulerProperties.MaximunValue - tempFloat4;
                    else
                        this.hRulerProperties.StartValue = tempFloat7;
                }
                else
                    this.hRulerProperties.StartValue = Start;

                hRuler.LoadProperties(hRulerProperties);
                this.horizontalScrollBar.Value =
                    (int)(hRulerProperties.StartOffset + hRulerProperties.StartValue / hRulerProperties.ValuePerScale * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio));
            }
            // Local flag, separate from the rev field.
            bool rev = true;
            // Equal ends after clamping are treated as a cursor position; either way the matching
            // event is raised.
            if (Start != End)
            {
                rev = actionChannelGroup.SetSelectedRange(Start, End);

                ActionWindowEventArgs e = new ActionWindowEventArgs()
                {
                    SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(Start, End)
                };

                if (SelectedRangeChanged != null)
                    SelectedRangeChanged(this, e);
            }
            else
            {
                rev = actionChannelGroup.SetCursorLineOffset(Start);

                ActionWindowEventArgs e = new ActionWindowEventArgs()
                {
                    CursorLineOffset = Start
                };

                if (CursorLineOffsetChanged != null)
                    CursorLineOffsetChanged(this, e);
            }
            return rev;
        }

        /// <summary>
        /// Selects 0..sectionData.Length; SetSelectedRange clamps the end to the scale's
        /// MaximunValue.
        /// </summary>
        public bool SellectAll()
        {
            return this.SetSelectedRange(0, sectionData.Length);
        }

        public bool SectionCrossing(QuickSelectCommandType Type)
        {
            if (actionChannelGroup != null)
            {
                return actionChannelGroup.SectionCrossing(Type);
            }
            return false;
        }

        /// <summary>
        /// DrawLevelLow and DrawLevelHigh set the range to level 0 or 100 and return false without
        /// a selection.
        /// </summary>
        public bool DrawLevelLow(double Start, double End)
        {
            return actionChannelGroup.HasSelectedRange ? DrawLevelControl(Start, End, 0) : false;
        }

        public bool DrawLevelLow()
        {
            return actionChannelGroup.HasSelectedRange ? DrawLevelLow(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End) : false;
        }

        public bool DrawLevelHigh(double Start, double End)
        {
            return actionChannelGroup.HasSelectedRange ? DrawLevelControl(Start, End, 100) : false;
        }

        public bool DrawLevelHigh()
        {
            return actionChannelGroup.HasSelectedRange ? DrawLevelHigh(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End) : false;
        }

        /// <summary>
        /// Start and End are only validated (Start &lt; End); DrawLevelControl2 works on the
        /// group's current selection with the two levels. One undo step is pushed per call.
        /// </summary>
        public bool DrawLevelControl(double Start, double End, double StartLevel, double EndLevel)
        {
            bool revValue = true;
            if (Start != End && Start < End)
            {
                Dictionary<string, BeforeAfter> changeDics = actionChannelGroup.DrawLevelControl2(StartLevel, EndLevel);
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);

                actionRecorder.Push(cdu);
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
            else
                revValue = false;

            return revValue;
        }

        public bool DrawLevelControl(double Start, double End, double Level)
        {
            return DrawLevelControl(Start, End, Level, Level);
        }

        public bool DrawLevelControl(double Level)
        {
            return actionChannelGroup.HasSelectedRange ?
                DrawLevelControl(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End, Level) : false;
        }

        /// <summary>
        /// Asks for one level in the LevelControl dialog, seeded from signalDialogValues; the
        /// entered level is stored back, so the next dialog opens with it.
        /// </summary>
        public bool DrawLevelControl()
        {
            if (actionChannelGroup.HasSelectedRange)
            {
                SignalDialog SD = new SignalDialog(Signals.LevelControl);
                SD.Values = GetSignalDialogValues(Signals.LevelControl);
                if (SD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    signalDialogValues[Signals.LevelControl][DialogProperties.Level] =
                        SD.Values[DialogProperties.Level];
                    // The dialog value is parsed from its text with float.Parse, which reads it in
                    // the current culture.
                    return DrawLevelControl(float.Parse(SD.Values[DialogProperties.Level].ToString()));
                }
                return false;
            }
            return false;
        }

        public bool DrawAscend(double Start, double End, double StartLevel, double EndLevel)
        {// 與 DrawLevelControl 相同
            return DrawLevelControl(Start, End, StartLevel, EndLevel);
        }

        public bool DrawAscend(double StartLevel, double EndLevel)
        {
            return actionChannelGroup.HasSelectedRange ?
                DrawAscend(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End, StartLevel, EndLevel) : false;
        }

        /// <summary>
        /// Opens the Ascend dialog. With a selected channel it first fills StartLevel and EndLevel
        /// with that channel's level at the selection start and end, so the dialog proposes the
        /// present shape.
        /// </summary>
        public bool DrawAscend()
        {
            if (actionChannelGroup.HasSelectedRange)
            {
                SignalDialog SD = new SignalDialog(Signals.Ascend);
                SD.Values = GetSignalDialogValues(Signals.Ascend);

                if (SelectedChannel != null)
                {
                    // 尋找使用者選取區段的起始跟終止分別對應的 Level 值，方便使用者修改

                    for (i = SelectedChannel.Nodes.Count - 1; i >= 0; i--)
                    {
                        // Walking back from the last node, the first node at or before Start gives
                        // the level: its own level when exactly at Start, linear interpolation
                        // when both nodes are General, or a search of the TimeBase samples of the
                        // curve span. Example: nodes (0, 0) and (100, 80) with Start 25 give 0 +
                        // 80 * 25 / 100 = 20.
                        if (SelectedChannel.Nodes[i].Time <= actionChannelGroup.SelectedRange.Start)
                        {
                            if (SelectedChannel.Nodes[i].Time == actionChannelGroup.SelectedRange.Start)
                            {
                                dialogStartLevel = SelectedChannel.Nodes[i].Level;
                                break;
                            }
                            INode node1 = SelectedChannel.Nodes[i];
                            // node2 is the node after the one found.
                            INode node2 = SelectedChannel.Nodes[i + 1];
                            // 直線狀況
                            if (node1.Type == NodeType.General && node2.Type == NodeType.General)
                            {
                                dialogStartLevel = node1.Level + (node2.Level - node1.Level) *
                                    (actionChannelGroup.SelectedRange.Start - node1.Time) /
                                    (node2.Time - node1.Time);
                                break;
                            }
                            // 曲線狀況
                            List<INode> curveNodes = GetCurveNodes(SelectedChannel.Nodes, i, i + 1);
                            // GetCurveNodes returns a list here, since at least one of the two
                            // nodes is not General; when no sample falls exactly on Start,
                            // dialogStartLevel keeps its previous value.
                            foreach (INode node in curveNodes)
                            {
                                if (node.Time == actionChannelGroup.SelectedRange.Start)
                                {
                                    dialogStartLevel = node.Level;
                                    break;
                                }
                            }

                            break;
                        }
                    }

                    // A negative level is mirrored to positive, and a start of 100 becomes 0 so
                    // that an ascend still has room to rise.
                    if (dialogStartLevel < 0)
                        dialogStartLevel *= -1;
                    if (dialogStartLevel == 100)
                        dialogStartLevel = 0;

                    // The end level is found the same way, searching forward for the first node at
                    // or after End and interpolating with the node before it.
                    for (i = 0; i < SelectedChannel.Nodes.Count; i++)
                    {
                        if (SelectedChannel.Nodes[i].Time >= actionChannelGroup.SelectedRange.End)
                        {
                            if (SelectedChannel.Nodes[i].Time == actionChannelGroup.SelectedRange.End)
                            {
                                dialogEndLevel = SelectedChannel.Nodes[i].Level;
                                break;
                            }
                            INode node1 = SelectedChannel.Nodes[i];
                            INode node2 = SelectedChannel.Nodes[i - 1];
                            // 直線狀況
                            if (node1.Type == NodeType.General && node2.Type == NodeType.General)
                            {
                                dialogEndLevel = node2.Level + (node1.Level - node2.Level) *
                                    (actionChannelGroup.SelectedRange.End - node2.Time) /
                                    (node1.Time - node2.Time);
                                break;
                            }
                            // 曲線狀況
                            List<INode> curveNodes = GetCurveNodes(SelectedChannel.Nodes, i - 1, i);
                            foreach (INode node in curveNodes)
                            {
                                if (node.Time == actionChannelGroup.SelectedRange.End)
                                {
                                    dialogEndLevel = node.Level;
                                    break;
                                }
                            }

                            break;
                        }
                    }

                    // A negative end is mirrored, and an end at or below the start becomes 100.
                    if (dialogEndLevel < 0)
                        dialogEndLevel *= -1;
                    if (dialogEndLevel <= dialogStartLevel)
                        dialogEndLevel = 100;

                    // The proposed levels are written into the stored defaults before the dialog
                    // opens.
                    signalDialogValues[Signals.Ascend][DialogProperties.StartLevel] = dialogStartLevel;
                    signalDialogValues[Signals.Ascend][DialogProperties.EndLevel] = dialogEndLevel;

                    SD.Values = signalDialogValues[Signals.Ascend];
                }

                // On OK the entered levels become the next defaults and are applied to the
                // selection; on Cancel false is returned and the proposed levels stay in
                // signalDialogValues.
                if (SD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    signalDialogValues[Signals.Ascend][DialogProperties.StartLevel] =
                        SD.Values[DialogProperties.StartLevel];
                    signalDialogValues[Signals.Ascend][DialogProperties.EndLevel] =
                        SD.Values[DialogProperties.EndLevel];
                    return DrawAscend(float.Parse(SD.Values[DialogProperties.StartLevel].ToString()),
                            float.Parse(SD.Values[DialogProperties.EndLevel].ToString()));
                }
                return false;
            }
            return false;
        }

        public bool DrawDescend(double Start, double End, double StartLevel, double EndLevel)
        {// 與 DrawLevelControl 相同
            return DrawLevelControl(Start, End, StartLevel, EndLevel);
        }

        public bool DrawDescend(double StartLevel, double EndLevel)
        {
            return actionChannelGroup.HasSelectedRange ?
                DrawDescend(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End, StartLevel, EndLevel) : false;
        }

        /// <summary>
        /// Descend counterpart of DrawAscend: the levels at the selection ends are found the same
        /// way, then a start of 0 becomes 100 and an end at or above the start becomes 0.
        /// </summary>
        public bool DrawDescend()
        {
            SignalDialog SD = new SignalDialog(Signals.Descend);
            SD.Values = GetSignalDialogValues(Signals.Descend);

            if (SelectedChannel != null)
            {
                // 尋找使用者選取區段的起始跟終止分別對應的 Level 值，方便使用者修改

                for (i = SelectedChannel.Nodes.Count - 1; i >= 0; i--)
                {
                    if (SelectedChannel.Nodes[i].Time <= actionChannelGroup.SelectedRange.Start)
                    {
                        if (SelectedChannel.Nodes[i].Time == actionChannelGroup.SelectedRange.Start)
                        {
                            dialogStartLevel = SelectedChannel.Nodes[i].Level;
                            break;
                        }
                        INode node1 = SelectedChannel.Nodes[i];
                        INode node2 = SelectedChannel.Nodes[i + 1];
                        // 直線狀況
                        if (node1.Type == NodeType.General && node2.Type == NodeType.General)
                        {
                            dialogStartLevel = node1.Level + (node2.Level - node1.Level) *
                                (actionChannelGroup.SelectedRange.Start - node1.Time) /
                                (node2.Time - node1.Time);
                            break;
                        }
                        // 曲線狀況
                        List<INode> curveNodes = GetCurveNodes(SelectedChannel.Nodes, i, i + 1);
                        foreach (INode node in curveNodes)
                        {
                            if (node.Time == actionChannelGroup.SelectedRange.Start)
                            {
                                dialogStartLevel = node.Level;
                                break;
                            }
                        }

                        break;
                    }
                }

                if (dialogStartLevel < 0)
                    dialogStartLevel *= -1;
                if (dialogStartLevel == 0)
                    dialogStartLevel = 100;

                for (i = 0; i < SelectedChannel.Nodes.Count; i++)
                {
                    if (SelectedChannel.Nodes[i].Time >= actionChannelGroup.SelectedRange.End)
                    {
                        if (SelectedChannel.Nodes[i].Time == actionChannelGroup.SelectedRange.End)
                        {
                            dialogEndLevel = SelectedChannel.Nodes[i].Level;
                            break;
                        }
                        INode node1 = SelectedChannel.Nodes[i];
                        INode node2 = SelectedChannel.Nodes[i - 1];
                        // 直線狀況
                        if (node1.Type == NodeType.General && node2.Type == NodeType.General)
                        {
                            dialogEndLevel = node2.Level + (node1.Level - node2.Level) *
                                (actionChannelGroup.SelectedRange.End - node2.Time) /
                                (node1.Time - node2.Time);
                            break;
                        }
                        // 曲線狀況
                        List<INode> curveNodes = GetCurveNodes(SelectedChannel.Nodes, i - 1, i);
                        foreach (INode node in curveNodes)
                        {
                            if (node.Time == actionChannelGroup.SelectedRange.End)
                            {
                                dialogEndLevel = node.Level;
                                break;
                            }
                        }

                        break;
                    }
                }

                if (dialogEndLevel < 0)
                    dialogEndLevel *= -1;
                if (dialogEndLevel >= dialogStartLevel)
                    dialogEndLevel = 0;

                signalDialogValues[Signals.Descend][DialogProperties.StartLevel] = dialogStartLevel;
                signalDialogValues[Signals.Descend][DialogProperties.EndLevel] = dialogEndLevel;

                SD.Values = signalDialogValues[Signals.Descend];
            }

            // The entered levels become the next defaults; DrawDescend(double, double) returns
            // false without a selection.
            if (SD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                signalDialogValues[Signals.Descend][DialogProperties.StartLevel] =
                    SD.Values[DialogProperties.StartLevel];
                signalDialogValues[Signals.Descend][DialogProperties.EndLevel] =
                    SD.Values[DialogProperties.EndLevel];
                return DrawDescend(float.Parse(SD.Values[DialogProperties.StartLevel].ToString()),
                    float.Parse(SD.Values[DialogProperties.EndLevel].ToString()));
            }
            return false;
        }

        /// <summary>
        /// Applies a flashing pattern between StartLevel and EndLevel with the given duty cycle and
        /// frequency to the group's selection; Start and End are only validated.
        /// </summary>
        public bool DrawFlashing(double Start, double End, float DutyCycle, float Frequency,
            bool IsInvert, double StartLevel, double EndLevel)
        {
            bool revValue = true;
            if (Start != End && Start < End)
            {
                Dictionary<string, BeforeAfter> changeDics =
                    actionChannelGroup.DrawFlashing2(StartLevel, EndLevel, DutyCycle, Frequency, IsInvert);
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);

                actionRecorder.Push(cdu);
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
            else
                revValue = false;

            return revValue;
        }

        public bool DrawFlashing(float DutyCycle, float Frequency,
           bool IsInvert, double StartLevel, double EndLevel)
        {// 與 DrawLevelControl 相同
            return actionChannelGroup.HasSelectedRange ?
                DrawFlashing(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End,
                DutyCycle, Frequency, IsInvert, StartLevel, EndLevel) : false;
        }

        /// <summary>
        /// Opens the Flashing dialog with the current selection, stores all five entered values as
        /// the next defaults and draws while the wait cursor is shown.
        /// </summary>
        public bool DrawFlashing()
        {
            SignalDialog SD = new SignalDialog(Signals.Flashing);
            SD.Values = GetSignalDialogValues(Signals.Flashing);
            SD.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End);
            if (SD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.signalDialogValues[Signals.Flashing][DialogProperties.DutyCycle] = SD.Values[DialogProperties.DutyCycle];
                this.signalDialogValues[Signals.Flashing][DialogProperties.Frequency] =
                    SD.Values[DialogProperties.Frequency];
                this.signalDialogValues[Signals.Flashing][DialogProperties.IsInvert] =
                    SD.Values[DialogProperties.IsInvert];
                this.signalDialogValues[Signals.Flashing][DialogProperties.StartLevel] =
                    SD.Values[DialogProperties.StartLevel];
                this.signalDialogValues[Signals.Flashing][DialogProperties.EndLevel] =
                    SD.Values[DialogProperties.EndLevel];

                // processStatus is reset before the draw and set to its result afterwards, for
                // processTimer_Tick to read.
                processStatus = false;

                this.Cursor = Cursors.WaitCursor;
                // The worker starts before the draw runs on this thread; its completion handler
                // runs on the UI thread after this method returns and restores the default cursor.
                processBackgroundWorker.RunWorkerAsync();

                // Start and end levels go through Convert.ToInt32, so fractional levels become
                // whole numbers; duty cycle and frequency are parsed as float.
                processStatus = DrawFlashing(float.Parse(SD.Values[DialogProperties.DutyCycle].ToString()),
                float.Parse(SD.Values[DialogProperties.Frequency].ToString()),
                Convert.ToBoolean(SD.Values[DialogProperties.IsInvert]),
                Convert.ToInt32(SD.Values[DialogProperties.StartLevel]),
                Convert.ToInt32(SD.Values[DialogProperties.EndLevel]));

                return processStatus;
            }
            return false;
        }

        /// <summary>
        /// Applies DrawShift2 with Offset to the group's selection after the Start &lt; End check
        /// and pushes one undo step.
        /// </summary>
        public bool DrawShift(double Start, double End, double Offset)
        {
            bool revValue = true;
            if (Start != End && Start < End)
            {
                Dictionary<string, BeforeAfter> changeDics = actionChannelGroup.DrawShift2(Offset);
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);
                actionRecorder.Push(cdu);
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
            else
                revValue = false;
            return revValue;
        }

        public bool DrawShift(double Offset)
        {// 與 DrawLevelControl 相同
            return actionChannelGroup.HasSelectedRange ?
                DrawShift(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End, Offset) : false;
        }

        /// <summary>
        /// The Shift dialog gets the horizontal TimeBase, while the Offset dialog below gets
        /// verticalTimeBase; each stores its entered value as the next default.
        /// </summary>
        public bool DrawShift()
        {
            SignalDialog SD = new SignalDialog(Signals.Shift);
            SD.Values = GetSignalDialogValues(Signals.Shift);
            SD.TimeBase = hRulerProperties.TimeBase;
            if (SD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.signalDialogValues[Signals.Shift][DialogProperties.Shift] = SD.Values[DialogProperties.Shift];
                return DrawShift(double.Parse(SD.Values[DialogProperties.Shift].ToString()));
            }
            return false;
        }

        /// <summary>
        /// Applies DrawOffset2 with Offset to the group's selection after the Start &lt; End check
        /// and pushes one undo step.
        /// </summary>
        public bool DrawOffset(double Start, double End, double Offset)
        {
            bool revValue = true;
            if (Start != End && Start < End)
            {
                Dictionary<string, BeforeAfter> changeDics = actionChannelGroup.DrawOffset2(Offset);
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);
                actionRecorder.Push(cdu);
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
            else
                revValue = false;
            return revValue;
        }

        public bool DrawOffset(double Offset)
        {// 與 DrawLevelControl 相同
            return actionChannelGroup.HasSelectedRange ?
                DrawOffset(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End, Offset) : false;
        }

        public bool DrawOffset()
        {
            SignalDialog SD = new SignalDialog(Signals.Offset);
            SD.Values = GetSignalDialogValues(Signals.Offset);
            SD.TimeBase = verticalTimeBase;
            if (SD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.signalDialogValues[Signals.Offset][DialogProperties.Offset] = SD.Values[DialogProperties.Offset];
                return DrawOffset(double.Parse(SD.Values[DialogProperties.Offset].ToString()));
            }
            return false;
        }

        /// <summary>
        /// Invert and Reverse follow the same steps: validate the range, let the group change its
        /// selection, push one undo step, notify the preview.
        /// </summary>
        public bool DrawInvert(double Start, double End)
        {
            bool revValue = true;
            if (Start != End && Start < End)
            {
                Dictionary<string, BeforeAfter> changeDics = actionChannelGroup.DrawInvert2();
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);
                actionRecorder.Push(cdu);
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
            else
                revValue = false;
            return revValue;
        }

        public bool DrawInvert()
        {// 與 DrawLevelControl 相同
            return actionChannelGroup.HasSelectedRange ?
                DrawInvert(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End) : false;
        }

        public bool DrawReverse(double Start, double End)
        {
            bool revValue = true;
            if (Start != End && Start < End)
            {
                Dictionary<string, BeforeAfter> changeDics = actionChannelGroup.DrawReverse2();
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);
                actionRecorder.Push(cdu);
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
            else
                revValue = false;
            return revValue;
        }

        public bool DrawReverse()
        {// 與 DrawLevelControl 相同
            return actionChannelGroup.HasSelectedRange ?
                DrawReverse(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End) : false;
        }

        /// <summary>
        /// Prepares and shows the color dialog for the selection and applies its result to the
        /// channels. The passed settings object is kept in qColorDialogSettings and changed in
        /// place; the dialog's settings are returned on OK and null on Cancel.
        /// </summary>
        public QColorDialogSettings DrawQColor(QColorDialogSettings QColorDialogSettings)
        {
            qColorDialogSettings = QColorDialogSettings;
            qColorDialogSettings.TimeBase = hRulerProperties.TimeBase;
            // Only enabled channels are offered, listed by Label.
            qColorDialogSettings.ChannelNames.Clear();

            foreach (IChannel c in sectionData.Channels)
                if (c.Enable)
                    qColorDialogSettings.ChannelNames.Add(c.Label);

            // Exactly three selected channels become the red, green and blue pins in selection
            // order; otherwise saved pins stay if all three labels still exist, else the first
            // three enabled channels are taken, which needs at least three of them, as CanQColor
            // checks.
            if (actionChannelGroup.SelectedChannels.Count == 3)
            {
                qColorDialogSettings.Pins.RedPin = actionChannelGroup.SelectedChannels[0].Label;
                qColorDialogSettings.Pins.GreenPin = actionChannelGroup.SelectedChannels[1].Label;
                qColorDialogSettings.Pins.BluePin = actionChannelGroup.SelectedChannels[2].Label;
            }
            else if (qColorDialogSettings.Pins.RedPin != string.Empty &&
                qColorDialogSettings.Pins.GreenPin != string.Empty && qColorDialogSettings.Pins.BluePin != string.Empty)
            {
                // 所有預存Pin是否還在
                bool bConsist = true;
                if (!qColorDialogSettings.ChannelNames.Contains(qColorDialogSettings.Pins.RedPin))
                    bConsist = false;
                if (!qColorDialogSettings.ChannelNames.Contains(qColorDialogSettings.Pins.GreenPin))
                    bConsist = false;
                if (!qColorDialogSettings.ChannelNames.Contains(qColorDialogSettings.Pins.BluePin))
                    bConsist = false;
                if (!bConsist)
                {
                    qColorDialogSettings.Pins.RedPin = qColorDialogSettings.ChannelNames[0];
                    qColorDialogSettings.Pins.GreenPin = qColorDialogSettings.ChannelNames[1];
                    qColorDialogSettings.Pins.BluePin = qColorDialogSettings.ChannelNames[2];
                }
            }
            else
            {
                qColorDialogSettings.Pins.RedPin = qColorDialogSettings.ChannelNames[0];
                qColorDialogSettings.Pins.GreenPin = qColorDialogSettings.ChannelNames[1];
                qColorDialogSettings.Pins.BluePin = qColorDialogSettings.ChannelNames[2];
            }

            qColorDialogSettings.SelectedRange = new Quaneno.Action.Gui.ActionComponent.Range(actionChannelGroup.SelectedRange.Start, actionChannelGroup.SelectedRange.End);
            // Mark offsets are stored relative to a length and become absolute times inside the
            // selection here. When the stored length differs they are rescaled and snapped to
            // TimeBase. Example: selection 200..600, stored Length 800, rate 0.5, TimeBase 100:
            // offset 300 gives 150 + 200 = 350, equally far from 300 and 400, so 300.
            if (qColorDialogSettings.SelectedRange.End - qColorDialogSettings.SelectedRange.Start !=
                qColorDialogSettings.Length)
            { // 調整ColorMark的Offset時間，讓ColorMark的Offset對應到Action Pattern上的Node時間
                double hourse = actionChannelGroup.SelectedRange.End - actionChannelGroup.SelectedRange.Start;
                double newHourse = qColorDialogSettings.Length;
                double rate = hourse / newHourse;
                double time = 0;
                double multiple = 0;
                double time2 = 0;
                foreach (IColorMark cm in qColorDialogSettings.ColorMarks)
                {
                    time = (cm.Offset * rate) + actionChannelGroup.SelectedRange.Start;
                    multiple = (int)(time / hRulerProperties.TimeBase) * hRulerProperties.TimeBase;
                    time2 = multiple + hRulerProperties.TimeBase;
                    if ((time - multiple) <= (time2 - time))
                        time = multiple;
                    else
                        time = time2;
                    // Snapped times are kept within the selection.
                    if (time < actionChannelGroup.SelectedRange.Start)
                        time = actionChannelGroup.SelectedRange.Start;
                    else if (time > actionChannelGroup.SelectedRange.End)
                        time = actionChannelGroup.SelectedRange.End;
                    cm.Offset = time;
                }

                // At most one mark per TimeBase step of the selection is kept: 400 / 100 = 4 marks
                // in the example, extra ones removed from the end.
                int number = (int)(hourse / qColorDialogSettings.TimeBase);
                if (qColorDialogSettings.ColorMarks.Count > number)
                {
                    qColorDialogSettings.ColorMarks.RemoveRange(number, qColorDialogSettings.ColorMarks.Count - number);
                }
            }
            else
            { // 調整ColorMark的Offset時間，讓ColorMark的Offset對應到Action Pattern上的Node時間
                // Same length: offsets are only shifted by the selection start.
                foreach (IColorMark cm in qColorDialogSettings.ColorMarks)
                {
                    cm.Offset += actionChannelGroup.SelectedRange.Start;
                }
            }


            // 如果第一次且沒有任何ColorMarks先加上一個預設值
            if (qColorDialogSettings.ColorMarks.Count == 0)
            {
                // The default mark is opaque white with gradual change, placed at the selection
                // start.
                IColorMark firstColorMark = new HexagonColorMark();
                firstColorMark.Color = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                firstColorMark.ID = "1";
                firstColorMark.Mode = ViewMode.Normal;
                firstColorMark.Offset = qColorDialogSettings.SelectedRange.Start;
                firstColorMark.Type = ColorMarkType.GradualChange;
                qColorDialogSettings.ColorMarks.Add(firstColorMark);
            }

            QColorDialog qcd = new QColorDialog();
            qcd.Initialize(qColorDialogSettings); // 建立時候初始化 create with the initialization

            if (qcd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // 如果頻道中有頻道名稱與標記不相同時，則檢查ReplaceChannels中的頻道名稱，並用現有的頻道名稱取代
                if (qcd.CurrentSettings.ReplaceChannels.Count > 0)
                {
                    // The first section channel with the same Label gives its Name; channels with
                    // no match keep theirs.
                    foreach (IChannel c1 in qcd.CurrentSettings.ReplaceChannels)
                    {
                        foreach (IChannel c2 in sectionData.Channels)
                        {
                            if (c2.Label == c1.Label)
                            {
                                c1.Name = c2.Name;
                                break;
                            }
                        }
                    }
                }

                // The replacement is one undo step covering every changed channel.
                Dictionary<string, BeforeAfter> changeDics = 
                    actionChannelGroup.ReplaceRGBChannels(qcd.CurrentSettings.ReplaceChannels);
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);

                actionRecorder.Push(cdu);
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);

                return qcd.CurrentSettings;
            }

            return null;
        }

        /// <summary>
        /// Draws the first three channels as line graphs stacked in a new bitmap that the caller
        /// owns. Example for height 60: 6 px top and bottom margins and three 3 px gaps leave (60 -
        /// 12 - 9) / 3 = 13 px per channel; level 100 is a band's top, 0 its bottom, and time
        /// 0..MaximunValue spans the width. sectionData needs at least three channels.
        /// </summary>
        public Bitmap GetPreviewBitmap(Size BitmapSize)
        {
            Graphics g = null;
            Bitmap bitmap = null;

            bitmap = new Bitmap(BitmapSize.Width, BitmapSize.Height);
            g = Graphics.FromImage(bitmap);

            float topandbottomspace = 6;
            float channelspace = 3;
            float eachchannelheight = 
                ((float)BitmapSize.Height - topandbottomspace * 2 - channelspace * 3) / 3;
            double xZoomScale = (double)(BitmapSize.Width) / hRulerProperties.MaximunValue;
            float yZoomScale = (float)eachchannelheight / (float)100;
            float channeloffset = 0;

            g.FillRectangle(previewBitmapBackgroundColor, 0, 0, BitmapSize.Width, BitmapSize.Height);
            g.DrawLine(previewBitmapSeparationColor, 0, topandbottomspace - 1,
                BitmapSize.Width, topandbottomspace - 1);
            g.DrawLine(previewBitmapSeparationColor, 0, BitmapSize.Height - topandbottomspace,
                BitmapSize.Width, BitmapSize.Height - topandbottomspace);
            for (i = 0; i < 3; i++)
            {
                channeloffset = topandbottomspace + i * (eachchannelheight + channelspace);
                // Each pair of consecutive nodes is joined by a straight segment, whatever the
                // node type.
                for (j = 0; j < sectionData.Channels[i].Nodes.Count - 1; j++)
                {
                    g.DrawLine(previewBitmapDrawColor, (float)(sectionData.Channels[i].Nodes[j].Time * xZoomScale), (float)((
                    channeloffset + (100 - sectionData.Channels[i].Nodes[j].Level) * yZoomScale)),
                    (float)(sectionData.Channels[i].Nodes[j + 1].Time * xZoomScale), (float)((
                    channeloffset + (100 - sectionData.Channels[i].Nodes[j + 1].Level) * yZoomScale)));
                }
                // Two separators per band: one a third of the gap below the band and one at the
                // top of the next band.
                g.DrawLine(previewBitmapSeparationColor, 0, topandbottomspace + (i + 1) * (eachchannelheight + channelspace)
                    - channelspace + channelspace / 3, BitmapSize.Width, topandbottomspace + (i + 1) * (eachchannelheight
                    + channelspace) - channelspace + channelspace / 3);
                g.DrawLine(previewBitmapSeparationColor, 0, topandbottomspace + (i + 1) *
                    (eachchannelheight + channelspace), BitmapSize.Width, topandbottomspace + (i + 1) *
                    (eachchannelheight + channelspace));
            }
            return bitmap;
        }

        /// <summary>
        /// Undo and Redo step actionRecorder and return true whatever it does; CanUndo and CanRedo
        /// tell whether a step exists.
        /// </summary>
        public bool Undo()
        {
            actionRecorder.Undo();
            return true;
        }

        public bool Redo()
        {
            actionRecorder.Redo();
            return true;
        }

        #region Copy/Paste/Cut

        /// <summary>
        /// Copies the selected part of the channels to the clipboard as a SeriableChannelList under
        /// a format named after that type's full name; the list is also kept in selectedNodes.
        /// </summary>
        public bool Copy()
        {
            bool revValue = true;
            if (actionChannelGroup.HasSelectedRange)
            {
                selectedNodes = actionChannelGroup.Copy2();

                Quaneno.Action.Core.SeriableChannelList list =
                    new Quaneno.Action.Core.SeriableChannelList();
                foreach (IChannel channel in selectedNodes)
                {
                    list.Add(channel);
                }

                System.Windows.Forms.DataFormats.Format format =
                    System.Windows.Forms.DataFormats.GetFormat(typeof(Quaneno.Action.Core.SeriableChannelList).FullName);


                System.Windows.Forms.DataObject doj = new System.Windows.Forms.DataObject();
                // autoConvert false stores the list under this one format only.
                doj.SetData(format.Name, false, list);


                // SetDataObject without the copy flag places nonpersistent data, which is removed
                // from the clipboard when the application exits.
                Clipboard.SetDataObject(doj);
            }
            else
                revValue = false;
            return revValue;
        }

        /// <summary>
        /// Reads a SeriableChannelList from the clipboard into selectedNodes and pastes it through
        /// the group; false when the clipboard holds no such list or the list is empty.
        /// </summary>
        public bool Paste()
        {

            IDataObject iDataObject = Clipboard.GetDataObject();
            string format = typeof(Quaneno.Action.Core.SeriableChannelList).FullName;
            if (iDataObject.GetDataPresent(typeof(Quaneno.Action.Core.SeriableChannelList).FullName))
            {
                Action.Core.SeriableChannelList pastedList = new Action.Core.SeriableChannelList();
                pastedList = (iDataObject.GetData(format) as Quaneno.Action.Core.SeriableChannelList);
                selectedNodes.Clear();
                for (int i = 0; i < pastedList.Count; i++)
                {
                    selectedNodes.Add(pastedList[i]);
                }
            }
            else
                return false;

            bool revValue = true;
            if (selectedNodes.Count > 0)
            {
                if (actionChannelGroup.PasteMethod == PasteType.Insert)
                {
                    // Insert mode may change the length: the pasted span is read from the last
                    // channel in the list, and the scale changes by its difference to the
                    // selection's Offset. Example: length 1000, selection Offset 200 and pasted
                    // span 300 give 1000 - 200 + 300 = 1100.
                    double oldLenth = 0;
                    foreach (IChannel channel in selectedNodes)
                    {
                        INode node = channel.Nodes[0];
                        oldLenth = channel.Nodes[channel.Nodes.Count - 1].Time - node.Time;
                    }

                    if (oldLenth != actionChannelGroup.SelectedRange.Offset)
                    {
                        hRulerProperties.MaximunValue = hRulerProperties.MaximunValue -
                            actionChannelGroup.SelectedRange.Offset + oldLenth;
                        InitializeActionFillToScreen();
                    }
                }

                Dictionary<string, BeforeAfter> changeDics = actionChannelGroup.Paste2(selectedNodes);
                // After an insert, the pasted range from the After state of the last dictionary
                // entry becomes the selection.
                if (actionChannelGroup.PasteMethod == PasteType.Insert)
                {
                    double start = 0;
                    double end = 0;
                    foreach (KeyValuePair<string, BeforeAfter> values in changeDics)
                    {
                        start = values.Value.After.SelectedRange.Start;
                        end = values.Value.After.SelectedRange.End;
                    }
                    SetSelectedRange(start, end);
                }
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);
                actionRecorder.Push(cdu);
                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);

            }
            else
                revValue = false;
            return revValue;
        }

        /// <summary>
        /// Cuts the selection through the group, pushes one undo step and puts the cut nodes of
        /// channels still selected on the clipboard. In Insert mode the scale is shortened by the
        /// selection's Offset first and the cursor ends at the selection start.
        /// </summary>
        public bool Cut()
        {
            bool revValue = true;
            if (actionChannelGroup.HasSelectedRange)
            {
                if (actionChannelGroup.PasteMethod == PasteType.Insert)
                {
                    hRulerProperties.MaximunValue -= actionChannelGroup.SelectedRange.Offset;
                    InitializeActionFillToScreen();
                }

                selectedNodes = null;
                Dictionary<string, BeforeAfter> changeDics = actionChannelGroup.Cut2(out selectedNodes);
                if (actionChannelGroup.PasteMethod == PasteType.Insert)
                {
                    // The After states of an Insert cut record a cursor at the selection start
                    // instead of a range, so DataRedo places the cursor there.
                    double offset = actionChannelGroup.SelectedRange.Start;
                    SetCursorLineOffset(offset);
                    foreach (KeyValuePair<string, BeforeAfter> values in changeDics)
                    {
                        values.Value.After.SelectedRange = null;
                        values.Value.After.Cursor = offset;
                    }
                }
                ChangeDataUndo cdu = new ChangeDataUndo(this, changeDics);
                actionRecorder.Push(cdu);

                // Only cut channels whose name matches a currently selected channel go to the
                // clipboard.
                List<IChannel> channels = actionChannelGroup.GetCurrentSelectedChannels();
                if (channels.Count > 0)
                {
                    Quaneno.Action.Core.SeriableChannelList list =
                    new Quaneno.Action.Core.SeriableChannelList();
                    foreach (IChannel channel in selectedNodes)
                    {
                        foreach (IChannel c in channels)
                        {
                            if (c.Name == channel.Name)
                            {
                                list.Add(channel);
                                break;
                            }
                        }
                    }

                    System.Windows.Forms.DataFormats.Format format =
                        System.Windows.Forms.DataFormats.GetFormat(typeof(Quaneno.Action.Core.SeriableChannelList).FullName);


                    System.Windows.Forms.DataObject doj = new System.Windows.Forms.DataObject();
                    doj.SetData(format.Name, false, list);

                    Clipboard.SetDataObject(doj);
                }

                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
            else
                revValue = false;
            return revValue;
        }
        #endregion

        /// <summary>
        /// This method and the ones below look up the child ActionChannelControl whose ChannelName
        /// matches each given channel and apply one operation to the first match.
        /// </summary>
        internal void CutSelectedRange(Quaneno.Action.Gui.ActionComponent.Range AssignRange, List<IChannel> Channels)
        {
            foreach (IChannel channel in Channels)
            {
                foreach (Control control in actionChannelGroup.Controls)
                {
                    if (control is ActionChannelControl &&
                        (control as ActionChannelControl).ChannelName == channel.Name)
                    {
                        (control as ActionChannelControl).CutSelectedRange(AssignRange.Start, AssignRange.End);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Channels without nodes are skipped here and in the next two methods.
        /// </summary>
        internal void RemoveAssignRange(Quaneno.Action.Gui.ActionComponent.Range AssignRange, List<IChannel> Channels)
        {
            foreach (IChannel channel in Channels)
            {
                if (channel.Nodes.Count > 0)
                {
                    foreach (Control control in actionChannelGroup.Controls)
                    {
                        if (control is ActionChannelControl &&
                            (control as ActionChannelControl).ChannelName == channel.Name)
                        {
                            (control as ActionChannelControl).RemoveAssignRange(AssignRange.Start, AssignRange.End);
                            break;
                        }
                    }
                }
            }
        }

        internal void RemoveAssignRangeNodes(Quaneno.Action.Gui.ActionComponent.Range AssignRange, List<IChannel> Channels)
        {
            foreach (IChannel channel in Channels)
            {
                if (channel.Nodes.Count > 0)
                {
                    foreach (Control control in actionChannelGroup.Controls)
                    {
                        if (control is ActionChannelControl &&
                            (control as ActionChannelControl).ChannelName == channel.Name)
                        {
                            (control as ActionChannelControl).RemoveAssignRangeNodes(AssignRange.Start, AssignRange.End);
                            break;
                        }
                    }
                }
            }
        }

        internal void AddAssignNodes(List<IChannel> Channels)
        {
            foreach (IChannel channel in Channels)
            {
                if (channel.Nodes.Count > 0)
                {
                    foreach (Control control in actionChannelGroup.Controls)
                    {
                        if (control is ActionChannelControl &&
                            (control as ActionChannelControl).ChannelName == channel.Name)
                        {
                            (control as ActionChannelControl).AddAssignNodes(channel.Nodes);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After optimizing the named channels the group is refreshed once and the preview
        /// notified.
        /// </summary>
        internal void OptimizeNodes(List<IChannel> Channels)
        {
            foreach (IChannel channel in Channels)
            {
                foreach (Control control in actionChannelGroup.Controls)
                {
                    if (control is ActionChannelControl &&
                        (control as ActionChannelControl).ChannelName == channel.Name)
                    {
                        (control as ActionChannelControl).OptimizeNodes();
                        break;
                    }
                }
            }
            actionChannelGroup.Refresh();
            if (PreviewGraphicChanged != null)
                PreviewGraphicChanged(this, null);
        }

        /// <summary>
        /// Sets a new length, applies ChangedSection through the group and rebuilds the scale and
        /// scroll bar; the bar is disabled when the signal in pixels is no wider than the ruler.
        /// </summary>
        internal void AddChangeSection(double NewLength, ISection ChangedSection)
        {
            hRulerProperties.MaximunValue = NewLength;
            InitializeActionFillToScreen();
            actionChannelGroup.AddChangedSection(ChangedSection);
            horizontalScrollBar.Maximum = (int)((NewLength / hRulerProperties.ValuePerScale *
                   (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5);
            if (horizontalScrollBar.Maximum <= hRulerWidth)
            {
                horizontalScrollBar.Enabled = false;
            }
            else
            {
                horizontalScrollBar.Enabled = true;
                horizontalScrollBar.LargeChange = horizontalScrollBar.Maximum - (horizontalScrollBar.Maximum - hRulerWidth);
                horizontalScrollBar.Value = (int)(hRulerProperties.StartValue / hRulerProperties.ValuePerScale *
                    (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) + 0.5);
            }

            // Re-applying the current cursor clamps it to the new length and, with scrolling on,
            // centres the view on it.
            SetCursorLineOffset(actionChannelGroup.CursorLineOffset);

            if (PreviewGraphicChanged != null)
                PreviewGraphicChanged(this, null);
        }

        /// <summary>
        /// Method:由ChannelEditor呼叫，用於當區段長度有修改之後通知Action Window改變畫面上的滑軌刻度
        /// </summary>
        /// <param name="NewLength"></param>
        internal void ChangeSignalLength(double NewLength)
        {
            hRulerProperties.MaximunValue = NewLength;//設定最大時間
            if (hRulerProperties.StartValue > NewLength) //檢查目前偵測到的開始時間是否比最大時間還要大
            {
                hRulerProperties.CurrentRatio = 1;  //若是則設定目前倍率全部顯示
                hRulerProperties.StartValue = 0;    //開始時間則設定為0
            }
            this.InitializeActionFillToScreen();

            // For the scroll bar, NewLength is rounded to the nearest TimeBase multiple with ties
            // downward; the scale keeps the unrounded length. Example: TimeBase 10, 37 gives 40
            // and 35 gives 30.
            if (NewLength % hRulerProperties.TimeBase != 0)
            { // 調整至TimeBase的值
                if (NewLength - ((int)(NewLength / hRulerProperties.TimeBase) * hRulerProperties.TimeBase) <=
                    ((int)(NewLength / hRulerProperties.TimeBase) + 1) * hRulerProperties.TimeBase - NewLength)
                    NewLength = (int)(NewLength / hRulerProperties.TimeBase) * hRulerProperties.TimeBase;
                else
                    NewLength = ((int)(NewLength / hRulerProperties.TimeBase) + 1) * hRulerProperties.TimeBase;
            }

            actionChannelGroup.RedrawData();


            //Update scroll by total length
            horizontalScrollBar.Maximum = (int)((NewLength / hRulerProperties.ValuePerScale *
                    (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5);

            // Same scroll bar rules as SetSignalLength, except that a thumb still in range is
            // placed again at the StartValue pixel, floored at 0.
            if (horizontalScrollBar.Maximum <= hRulerWidth)
            {
                horizontalScrollBar.Enabled = false;
            }
            else
            {
                horizontalScrollBar.Enabled = true;

                horizontalScrollBar.LargeChange = horizontalScrollBar.Maximum - (horizontalScrollBar.Maximum - hRulerWidth);

                if (horizontalScrollBar.Value > horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange + 1)
                {
                    if (horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange < 0)
                    {
                        horizontalScrollBar.Enabled = false;
                    }
                    else
                        horizontalScrollBar.Value = horizontalScrollBar.Maximum - horizontalScrollBar.LargeChange;
                }
                else
                {
                    int offset = (int)(hRulerProperties.StartValue / hRulerProperties.ValuePerScale * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) + 0.5);
                    if (offset < 0) offset = 0;
                    horizontalScrollBar.Value = offset;
                }
            }

            // A cursor or selection that no longer fits in 0..NewLength sends the cursor to 0; a
            // selection with -1 at either end counts as no range, and only the cursor is checked.
            if (actionChannelGroup.SelectedRange != null)
            {
                if (actionChannelGroup.SelectedRange.Start == -1 || actionChannelGroup.SelectedRange.End == -1)
                {
                    if (actionChannelGroup.CursorLineOffset > NewLength || actionChannelGroup.CursorLineOffset < 0)
                        SetCursorLineOffset(0);
                }
                else
                {
                    bool rebaseOffset = false;
                    if (actionChannelGroup.SelectedRange.Start > NewLength || actionChannelGroup.SelectedRange.Start < 0)
                        rebaseOffset = true;
                    if (actionChannelGroup.SelectedRange.End > NewLength || actionChannelGroup.SelectedRange.End < 0)
                        rebaseOffset = true;
                    if (rebaseOffset)
                        SetCursorLineOffset(0);
                }
            }
            else
                if (actionChannelGroup.CursorLineOffset > NewLength || actionChannelGroup.CursorLineOffset < 0)
                    SetCursorLineOffset(0);
            if (PreviewGraphicChanged != null)
                PreviewGraphicChanged(this, null);
        }

        /// <summary>
        /// Calls SetFocused on every child with that name, not just the first.
        /// </summary>
        internal void SetFocusedChannel(string FocusedChannelName)
        {
            foreach (Control control in actionChannelGroup.Controls)
            {
                if (control is ActionChannelControl &&
                    (control as ActionChannelControl).ChannelName == FocusedChannelName)
                {
                    (control as ActionChannelControl).SetFocused();
                }
            }
        }

        /// <summary>
        /// Passes Start and Offset to every channel control and grows the scale by Offset,
        /// shrinking it for a negative Offset; the scroll bar is updated only when it is already
        /// enabled.
        /// </summary>
        internal void ShiftAssignedOffset(double Start, double Offset)
        {
            double newLength = hRulerProperties.MaximunValue + Offset;

            foreach (Control control in actionChannelGroup.Controls)
            {
                if (control is ActionChannelControl)
                    (control as ActionChannelControl).ShiftNodes(Start, Offset);
            }

            hRulerProperties.MaximunValue = newLength;
            hRuler.LoadProperties(hRulerProperties);

            this.InitializeActionFillToScreen();
            actionChannelGroup.RedrawData();

            if (horizontalScrollBar.Enabled)
            {
                horizontalScrollBar.Maximum = (int)((hRulerProperties.MaximunValue / hRulerProperties.ValuePerScale
                        * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) + 0.5);
                horizontalScrollBar.LargeChange = horizontalScrollBar.Maximum - (horizontalScrollBar.Maximum - hRulerWidth);

                horizontalScrollBar.Value = (int)(hRulerProperties.StartValue / hRulerProperties.ValuePerScale
                    * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) + 0.5);
            }
        }
    }
}
