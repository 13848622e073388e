/*
 * Private helpers behind the public members: time-to-pixel conversion and rounding to TimeBase,
 * stepwise zoom around a pivot, the scale step chosen for a length, hotkey selection scrolling,
 * curve sampling for dialog levels and applying undo or redo states. The conversions read the
 * shared hRulerProperties and hRulerWidth, so they assume InitializeActionFillToScreen has set
 * ValuePerScale and PixelPerScale for the current length and width. DataUndo and DataRedo apply
 * the Before or After side of a BeforeAfter dictionary: resize the scale when the stored nodes
 * span another length, let the group restore nodes, then restore selection or cursor and the
 * selected channels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.Dialog;

using Quaneno.Undo;


namespace Quaneno.NorriTec.Gui.ActionWindow
{
    partial class ActionWindowControl
    {
        #region Methods Using Private Having Value

        /// <summary>
        /// 還原到未Open任何檔案時的設定
        /// </summary>
        /// <returns></returns>
        private bool Restore()
        {
            // Clears only when a section is loaded. A new HorizontalScale replaces the old one, so
            // StartValueChanged has to be hooked again on the new instance.
            if(sectionData != null)
            {
                sectionData = null;
                actionChannelGroup.OperatingMode = ChannelMode.Normal;
                hRulerProperties = null;
                hRulerProperties = new HorizontalScale();
                hRulerProperties.StartValueChanged += hRulerProperties_StartValueChanged;
                hRuler.Clear();
                actionChannelGroup.Clear();
                horizontalScrollBar.Enabled = false;
                verticalScrollBar.Enabled = false;
            }
            return true;
        }

        /// <summary>
        /// Converts the cursor time to pixels and tests it against the drawable span. Example:
        /// StartOffset 10, StartValue 500, ValuePerScale 100, PixelPerScale 16, ratio 2: cursor
        /// 1000 lies at 10 + 5 * 32 = 170 px, visible while Width - EndOffset is at least 170.
        /// </summary>
        private bool CursorLineIsVisible()
        {
            tempFloat5 = this.HScaleValueToPixel(actionChannelGroup.CursorLineOffset);
            if (tempFloat5 < this.hRulerProperties.StartOffset ||
                tempFloat5 > this.Width - this.hRulerProperties.EndOffset)
                return false;
            return true;
        }

        /// <summary>
        /// Time at the middle of the drawable ruler: StartValue plus half the drawable width
        /// converted to time.
        /// </summary>
        public double GetCenterLineOffset()
        {
            tempFloat6 = this.hRulerProperties.StartValue + (hRulerWidth - hRulerProperties.StartOffset -
                hRulerProperties.EndOffset) / 2 / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) *
                hRulerProperties.ValuePerScale;
            return tempFloat6;
        }

        /// <summary>
        /// 簡化版的PixelToHScaleValue，就只傳一個參數Offset值
        /// </summary>
        /// <param name="Offset">中線所在時間軸的位置</param>
        /// <returns></returns>
        public double PixelToHScaleValue(double Offset)
        {
            // Inverse of HScaleValueToPixel, then floored at 0 and rounded to the nearest TimeBase
            // multiple with ties downward. Example: TimeBase 10, raw 37 gives 40 and raw 35 gives
            // 30.
            tempFloat1 = hRulerProperties.StartValue + (Offset - hRulerProperties.StartOffset) /
                        (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
            if (tempFloat1 < 0)
                tempFloat1 = 0;
            else if (tempFloat1 % hRulerProperties.TimeBase != 0)
            {
                if (tempFloat1 - ((int)(tempFloat1 / hRulerProperties.TimeBase) * hRulerProperties.TimeBase) <=
                    ((int)(tempFloat1 / hRulerProperties.TimeBase) + 1) * hRulerProperties.TimeBase - tempFloat1)
                    tempFloat1 = (int)(tempFloat1 / hRulerProperties.TimeBase) * hRulerProperties.TimeBase;
                else
                    tempFloat1 = ((int)(tempFloat1 / hRulerProperties.TimeBase) + 1) * hRulerProperties.TimeBase;
            }
            return tempFloat1;
        }

        // 將某一值轉成像素值
        public double HScaleValueToPixel(double Value)
        {
            // Pixel x of a time value; StartOffset is the pixel at which StartValue is drawn.
            tempFloat2 = this.hRulerProperties.StartOffset + (Value - hRulerProperties.StartValue) /
                hRulerProperties.ValuePerScale * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio);
            return tempFloat2;
        }

        //按照倍率步值變動時使用
        private bool ZoomInByStep()
        {
            // Nothing changes when GuiHandler.CanHorizontalZoomIn refuses the current ratio.
            if (!GuiHandler.CanHorizontalZoomIn(hRulerWidth, hRulerProperties.PixelPerScale, hRulerProperties.ValuePerScale, hRulerProperties.CurrentRatio, hRulerProperties.TimeBase))
                return false;

            // 如果游標的位置有顯示在畫面上,就以游標的位置為扳機,否則使用中間點
            if (this.CursorLineIsVisible())
                hRulerProperties.Pivot = actionChannelGroup.CursorLineOffset;
            else
                hRulerProperties.Pivot = GetCenterLineOffset();

            // Pivot distance from the view start in pixels at the old ratio.
            tempFloat1 = ((hRulerProperties.Pivot - this.hRulerProperties.StartValue) /
                hRulerProperties.ValuePerScale) * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio);
            // The ratio is snapped down to a multiple of ZoomRatio, at least 1, then multiplied
            // once. Example with ZoomRatio 2: ratio 3 becomes 2 and then 4; ratio 1.5 becomes 0,
            // raised to 1, then 2.
            if (hRulerProperties.CurrentRatio % hRulerProperties.ZoomRatio != 0)
                hRulerProperties.CurrentRatio = (int)(hRulerProperties.CurrentRatio / hRulerProperties.ZoomRatio) * hRulerProperties.ZoomRatio;
            if (hRulerProperties.CurrentRatio < 1)
                hRulerProperties.CurrentRatio = 1;
            hRulerProperties.CurrentRatio = hRulerProperties.CurrentRatio * hRulerProperties.ZoomRatio;
            // The pixel distance turned back into time at the new ratio, so the pivot stays on its
            // pixel; the start is then capped so the view does not pass MaximunValue.
            tempFloat1 = tempFloat1 / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;

            //否則  start value = pivot - 上行變數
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

        //按照倍率步值變動時使用
        private bool ZoomOutByStep()
        {
            // Returns false at the full view, at the lowest ratio ZoomOutLevel allows, 1 /
            // ZoomRatio^(ZoomOutLevel - 1), and when the next pixel step would be zero.
            if (hRulerProperties.CurrentRatio == 1)
                return false; //如果已經算是最西了只好算了吧
            if (hRulerProperties.CurrentRatio <= 1 / Math.Pow(hRulerProperties.ZoomRatio, hRulerProperties.ZoomOutLevel - 1))
                return false; //如果已經算是最東了只好算了吧
            if (hRulerProperties.PixelPerScale * (hRulerProperties.CurrentRatio / hRulerProperties.ZoomRatio) == 0)
                return false; //不要除以0 去死吧

            if (CursorLineIsVisible())
                hRulerProperties.Pivot = actionChannelGroup.CursorLineOffset;
            else
                hRulerProperties.Pivot = GetCenterLineOffset();
            tempFloat2 = ((hRulerProperties.Pivot - hRulerProperties.StartValue) /
                hRulerProperties.ValuePerScale) * (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio);
            // The ratio is snapped up to a multiple of ZoomRatio, divided once and floored at 1.
            // Example with ZoomRatio 2: ratio 3 becomes 4 and then 2; ratio 2 becomes 1.
            if (hRulerProperties.CurrentRatio % hRulerProperties.ZoomRatio != 0)
                hRulerProperties.CurrentRatio = ((int)(hRulerProperties.CurrentRatio / hRulerProperties.ZoomRatio) + 1) * hRulerProperties.ZoomRatio;
            hRulerProperties.CurrentRatio = hRulerProperties.CurrentRatio / hRulerProperties.ZoomRatio;
            if (hRulerProperties.CurrentRatio < 1)
                hRulerProperties.CurrentRatio = 1;
            // Start clamp: at or below 0 gives 0; past the last possible start it gives 0 when the
            // whole length fits in the group width less 200 px, else the last possible start.
            tempFloat2 = tempFloat2 / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;

            //如果發現startvalue會小於0  ==>startvalue = 0
            if (hRulerProperties.Pivot - tempFloat2 <= 0)
                hRulerProperties.StartValue = 0;
            //如果發現startvalue會超過鯽高值  ==>startvalue = 最高值 - （畫布寬-固定長寬） / （比例尺的寬*目前長寬）* 比例尺表示的長度；
            //否則  start value = pivot - 上行變數
            else if (hRulerProperties.Pivot - tempFloat2 > hRulerProperties.MaximunValue - (hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) /
                     (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale)
                if (hRulerProperties.MaximunValue - (actionChannelGroup.Width - 200 - hRulerProperties.StartOffset - hRulerProperties.EndOffset) /
                     (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale <= 0)
                    hRulerProperties.StartValue = 0;
                else
                    hRulerProperties.StartValue = hRulerProperties.MaximunValue - (hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
            else
                hRulerProperties.StartValue = hRulerProperties.Pivot - tempFloat2;

            actionChannelGroup.RefreshCanEdited();
            actionChannelGroup.RedrawData();
            return true;
        }

        /// <summary>
        /// Deep copy of the General and Bezier nodes of every channel, used as the before and after
        /// snapshot for ContentChanged; other node types are not copied.
        /// </summary>
        private ISection GetCurrentSectionContent()
        {
            ISection currentSection = new DefaultSection();
            currentSection.Name = sectionData.Name;
            foreach (IChannel channel in sectionData.Channels)
            {
                IChannel tempChannel = new DefaultChannel();
                tempChannel.Name = channel.Name;
                foreach (INode node in channel.Nodes)
                {
                    if (node is GeneralNode)
                        tempChannel.Nodes.Add(new GeneralNode(node.Time, node.Level));
                    else if (node is BezierNode)
                        tempChannel.Nodes.Add(new BezierNode(node.Time, node.Level));
                }
                currentSection.Channels.Add(tempChannel);
            }
            return currentSection;
        }

        #endregion

        /// <summary>
        /// Seeds the defaults of each dialog from the constants; each dialog later writes its
        /// entered values back, so the next opening shows them.
        /// </summary>
        private void InitialSignalDialogVlaues()
        {
            signalDialogValues.Clear();

            signalDialogValues[Signals.Ascend] =
                new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Ascend].Add(
                DialogProperties.StartLevel, DVA_StartLevel);
            signalDialogValues[Signals.Ascend].Add(
                DialogProperties.EndLevel, DVA_EndLevel);

            signalDialogValues[Signals.Descend] =
                new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Descend].Add(
                DialogProperties.StartLevel, DVD_StartLevel);
            signalDialogValues[Signals.Descend].Add(
                DialogProperties.EndLevel, DVD_EndLevel);

            signalDialogValues[Signals.LevelControl] =
                new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.LevelControl].Add(
                DialogProperties.Level, DVL_Level);

            signalDialogValues[Signals.Flashing] =
                new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Flashing].Add(
                DialogProperties.Frequency, DVF_Frequency);
            signalDialogValues[Signals.Flashing].Add(
                DialogProperties.DutyCycle, DVF_DutyCycle);
            signalDialogValues[Signals.Flashing].Add(
                DialogProperties.IsInvert, DVF_IsInvert);
            signalDialogValues[Signals.Flashing].Add(
                DialogProperties.StartLevel, DVF_StartLevel);
            signalDialogValues[Signals.Flashing].Add(
                DialogProperties.EndLevel, DVF_EndLebel);

            signalDialogValues[Signals.Shift] =
                new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Shift].Add(
                DialogProperties.Shift, DVS_OffsetTime);
            signalDialogValues[Signals.Shift].Add(
                DialogProperties.ShiftType, DVS_ShiftType);

            signalDialogValues[Signals.Offset] =
                new Dictionary<DialogProperties, object>();
            signalDialogValues[Signals.Offset].Add(
                DialogProperties.Offset, DVO_OffsetLevel);
        }

        /// <summary>
        /// Returns the stored dictionary itself, so changes made through it change the stored
        /// defaults; null for a signal without entry.
        /// </summary>
        private Dictionary<DialogProperties, object> GetSignalDialogValues(Signals signal)
        {
            if (signalDialogValues.ContainsKey(signal))
                return signalDialogValues[signal];
            else
                return null;
        }

        /// <summary>
        /// 取得符合GuiHandler.AlignToUnit中對齊TimeBase的值
        /// </summary>
        /// <param name="value">原本值</param>
        /// <returns></returns>
        private double GetAlignmentTimeBaseValue(double value)
        {
            // Rounds to the nearest TimeBase multiple with ties upward. Example: TimeBase 10, 35
            // gives 40 and 34 gives 30.
            double returnValue = value;
            double offset = value % hRulerProperties.TimeBase;
            if (offset != 0)
            {
                if (offset >= hRulerProperties.TimeBase / 2)
                    returnValue += (hRulerProperties.TimeBase - offset);
                else
                    returnValue -= offset;
            }
            return returnValue;
        }

        /// <summary>
        /// 控制座標尺的大小，讓她填滿整個空間，無論是可視或置身畫面外之用
        /// </summary>
        private void InitializeActionFillToScreen()
        {
            // Chooses ValuePerScale, the time of one scale step, from the length, then
            // PixelPerScale for the ruler width, widening steps by ZoomRatio until labels fit.
            // Example: length 5000 gives temp 500, the loop ends at ExponentPower 4 and
            // ValuePerScale 10^2 = 100; length 200 ends at ExponentPower 3 and also gets 100.
            double temp = hRulerProperties.MaximunValue / 10; //找到單一刻度表示的時間大概多少
            int ExponentPower = 0;
            double value = 0;

            if (hRulerProperties.MaximunValue >= 10)
            {
                /**
                 * 1. 測試當ValuePerScale 為1時(特性：EX：5000頻道時間長度，ValuePerScale就會為1)，會讓while判斷式
                 * 造成Infinity Loop.
                 * 2. 秒數超過5000時，亦即單位為1秒的最大秒數超過5000秒時，這時的ValuePerScale會是1000，但是刻度是以10000為單位
                 * EX: 如果有一個秒數是5001秒，會直接用10000為單位產生刻度。
                 */
                if (hRulerProperties.MaximunValue == 1000)
                    hRulerProperties.ValuePerScale = hRulerProperties.MaximunValue / 10;
                else
                {
                    value = temp;
                    // ExponentPower ends one above the smallest power of ten p with temp / 10^p at
                    // or below 1; for temp 500 that is p = 3 and ExponentPower 4.
                    while (value > 1)
                    {
                        value = (float)(temp / Math.Pow(10, ExponentPower));
                        ExponentPower++;
                    }
                    if (ExponentPower == 3)
                        hRulerProperties.ValuePerScale = (float)Math.Pow(10, ExponentPower - 1);
                    else if (ExponentPower - 2 > 0)
                        hRulerProperties.ValuePerScale = (float)Math.Pow(10, ExponentPower - 2);
                    else
                        hRulerProperties.ValuePerScale = 1;
                }
            }
            else
            {
                hRulerProperties.ValuePerScale = 1;
            }
            // Pixels per step when the whole length fills hRulerWidth. Example: width 800, length
            // 5000, step 100 give 16 px.
            hRulerProperties.PixelPerScale = hRulerWidth / hRulerProperties.MaximunValue *
                hRulerProperties.ValuePerScale;

            //刻度寬度不足以顯示標籤時，放大刻度倍數
            if (hRulerProperties.PixelPerScale > 0)
            {

                Graphics g = this.CreateGraphics();
                stringSize = g.MeasureString(hRulerProperties.MaximunValue.ToString(), this.Font);
                g.Dispose();
                // Each pass multiplies both values by ZoomRatio, keeping pixels per time unit the
                // same, until a step minus 6 px is at least twice the label width. Example with
                // ZoomRatio 2 and a 30 px label: 16, 32, 64, 128 px, ending at ValuePerScale 800.
                while (hRulerProperties.PixelPerScale - 6 <
                    stringSize.Width * 2)
                {
                    hRulerProperties.ValuePerScale = hRulerProperties.ValuePerScale * hRulerProperties.ZoomRatio;
                    hRulerProperties.PixelPerScale = hRulerProperties.PixelPerScale * hRulerProperties.ZoomRatio;
                }
            }
            else
                return;

            // The ruler is reloaded only when PixelPerScale is positive; otherwise it keeps its
            // previous scale.
            hRuler.LoadProperties(hRulerProperties);
        }

        /// <summary>
        /// Visible time span for the full ruler width; Start and End do not affect the result.
        /// </summary>
        private double GetVisibleRangeOffset(double Start, double End)
        {
            visibleRangeOffset = (hRulerWidth) / (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;
            return visibleRangeOffset;
        }

        /// <summary>
        /// 依快速鍵設定選取範圍
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="End"></param>
        /// <param name="CursorLineOffset"></param>
        private void HotkeySetSelectedRange(double Start, double End, double CursorLineOffset)
        {
            // Same clamping and centring as SetSelectedRange for a selection that fits; a wider
            // one scrolls to the edge the cursor is on.
            if (Start >= End)
                return;
            if (Start < 0)
                Start = 0;
            if (End > hRulerProperties.MaximunValue)
                End = hRulerProperties.MaximunValue;

            if (horizontalScrollBar.Enabled)
            {
                tempFloat4 = ((hRulerWidth - hRulerProperties.StartOffset - hRulerProperties.EndOffset) / 
                    (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio)) * hRulerProperties.ValuePerScale;
                if (End - Start <= tempFloat4)//選取範圍小於可視範圍
                {
                    tempFloat = (Start + End) / 2;
                    if (tempFloat - (hRulerWidth - hRulerProperties.StartOffset - 3) / 2 / (hRulerProperties.PixelPerScale *
                        hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale < 0)
                        tempFloat7 = 0;
                    else
                        tempFloat7 = tempFloat - ((hRulerWidth - hRulerProperties.StartOffset - 3) / 2) / 
                            (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio) * hRulerProperties.ValuePerScale;

                    if (tempFloat7 > hRulerProperties.MaximunValue - tempFloat4)
                        this.hRulerProperties.StartValue = hRulerProperties.MaximunValue - tempFloat4;
                    else
                        this.hRulerProperties.StartValue = tempFloat7;
                }
                else
                {
                    //如果游標在結束端
                    if (CursorLineOffset == End)
                    {
                        // Cursor at the end: the view ends at End, with one TimeBase of margin
                        // unless End is the signal end. Cursor at the start: the view starts one
                        // TimeBase before Start, or at 0.
                        if (End == hRulerProperties.MaximunValue)
                            this.hRulerProperties.StartValue = End - GetVisibleRangeOffset(Start, End);
                        else
                            this.hRulerProperties.StartValue = End - GetVisibleRangeOffset(Start, End) + hRulerProperties.TimeBase;
                    }
                    else //開始端
                    {
                        if (Start <= 0)
                            this.hRulerProperties.StartValue = 0;
                        else
                            this.hRulerProperties.StartValue = Start - hRulerProperties.TimeBase;
                    }
                }

                hRuler.LoadProperties(hRulerProperties);
                this.horizontalScrollBar.Value =
                    (int)(hRulerProperties.StartOffset + hRulerProperties.StartValue / hRulerProperties.ValuePerScale *
                    (hRulerProperties.PixelPerScale * hRulerProperties.CurrentRatio));
            }
            
            //給Chanell顯現畫面需求
            actionChannelGroup.HotkeySetSelectedRange(Start, End, CursorLineOffset);
        }

        private void SetVertivalScaleTimeBase(double Value)
        {
           actionChannelGroup.SetVertivalScaleTimeBase(Value);
        }

        /// <summary>
        /// True only for a selection in Normal mode with a loaded section that has at least three
        /// enabled channels.
        /// </summary>
        private bool CheckQColor()
        {
            if (this.actionChannelGroup.HasSelectedRange &&
                actionChannelGroup.OperatingMode == ChannelMode.Normal)
            {
                if (sectionData != null)
                {
                    enableChannels = 0;
                    foreach (IChannel channel in sectionData.Channels)
                    {
                        if (channel.Enable)
                            enableChannels++;
                    }
                    if (enableChannels >= 3)
                        return true;
                    else
                        return false;

                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 處理曲線部分
        /// </summary>
        /// <param name="OriginalNodes"></param>
        /// <param name="Index1"></param>
        /// <param name="Index2"></param>
        /// <returns></returns>
        private List<INode> GetCurveNodes(List<INode> OriginalNodes, int Index1, int Index2)
        {
            #region 使用說明

            //此方法主要從現有點中去選出符合指定的index領域的貝茲曲線的所有傳回點列表
            //
            //此方法具有結構限制，必須符合 一段貝茲曲線開始點、貝茲曲線控制點、貝茲曲線結束點 的結構
            //貝茲曲線部分將會根據Timebase進行分割使成線性方塊波，所使用的是現有的GenerateNodesByTimeBase(overload 1的方法實作)
            //
            //調用方式
            //假設曲線部分有 n 個點，從頭開始編號分別為 P0,P1,P2,...,Pn-1
            //則可以透過 P1,P2,P3,...,Pn-4 其中一個為兩參數 Index1, Index2 丟入
            //例如：
            //若是P1，下列兩種調用方法相同，但前者較仔細辨識
            //傳遞的Index1 = 0
            //傳遞的Index2 = 1
            //或是
            //傳遞的Index1 = 1
            //傳遞的Index2 = 2
            //
            //若是P2，下列兩種調用方法相同，但前者較仔細辨識
            //傳遞的Index1 = 1
            //傳遞的Index2 = 2
            //或是
            //傳遞的Index1 = 2
            //傳遞的Index2 = 3
            //
            //若是...以此類推
            //
            //若是 Pn-5，下列兩種調用方法相同，但前者較仔細辨識
            //傳遞的Index1 = n-6(=n-5-1)
            //傳遞的Index2 = n-5
            //或是
            //傳遞的Index1 = n-5
            //傳遞的Index2 = n-4
            //
            //
            //若是Pn-4，下列兩種調用方法相同，但前者較仔細辨識
            //傳遞的Index1 = n-5
            //傳遞的Index2 = n-4
            //或
            //傳遞的Index1 = n-4
            //傳遞的Index2 = n-3

            #endregion

            List<INode> vReturn = null;

            // The result is null when both nodes are General; otherwise a list, empty when no
            // valid span is found.
            INode Node1 = OriginalNodes[Index1];
            INode Node2 = OriginalNodes[Index2];

            if (Node1.Type != NodeType.General || Node2.Type != NodeType.General)
            {
                vReturn = new List<INode>();
                int indexBP1 = -1;
                int indexBP2 = -1;

                // The span is widened to the nearest General node on each non-General side, or to
                // the list end. Example: types G B B G with Index1 0 and Index2 1 give the span
                // 0..3.
                if (Node1.Type == NodeType.General)
                {
                    indexBP1 = Index1;
                    for (int i = Index2 + 1; i < OriginalNodes.Count; i++)
                    {
                        if (OriginalNodes[i].Type == NodeType.General ||
                            i == OriginalNodes.Count - 1)
                        {
                            indexBP2 = i;
                            break;
                        }
                    }
                }
                else if (Node2.Type == NodeType.General)
                {
                    indexBP2 = Index2;
                    for (int i = Index1 - 1; i >= 0; i--)
                    {
                        if (OriginalNodes[i].Type == NodeType.General || i == 0)
                        {
                            indexBP1 = i;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = Index1 - 1; i >= 0; i--)
                    {
                        if (OriginalNodes[i].Type == NodeType.General || i == 0)
                        {
                            indexBP1 = i;
                            break;
                        }
                    }

                    for (int i = Index2 + 1; i < OriginalNodes.Count; i++)
                    {
                        if (OriginalNodes[i].Type == NodeType.General ||
                            i == OriginalNodes.Count - 1)
                        {
                            indexBP2 = i;
                            break;
                        }
                    }
                }

                // A usable span has two distinct ends in order; its nodes are resampled at
                // TimeBase by GuiHandler.GenerateNodesByTimeBase.
                if (indexBP1 != -1 && indexBP2 != -1 && indexBP1 != indexBP2 && indexBP1 < indexBP2)
                {
                    List<INode> listOfBezierCurveNodes = new List<INode>();
                    for (int i = indexBP1; i <= indexBP2; i++)
                    {
                        listOfBezierCurveNodes.Add(OriginalNodes[i]);
                    }

                    vReturn = GuiHandler.GenerateNodesByTimeBase(listOfBezierCurveNodes, hRulerProperties.TimeBase);
                }
            }

            return vReturn;
        }

        /// <summary>
        /// This and the following internal members pass selection and node edits to the group
        /// unchanged.
        /// </summary>
        internal void SetSelectedNode(string ChannelName, int Index)
        {
            actionChannelGroup.SetSelectedNode(ChannelName, Index);
        }

        internal void SetSelectedChannels(string ChannelName)
        {
            actionChannelGroup.SetSelectedChannels(ChannelName);
        }

        internal void SetSelectedChannels(SelectedMode Mode, List<IChannel> SelectedChannels)
        {
            actionChannelGroup.SetSelectedChannels(Mode, SelectedChannels);
        }

        internal void SetSelectedChannels(List<IChannel> SelectedChannels)
        {
            actionChannelGroup.SetSelectedChannels(SelectedChannels);
        }

        internal void SetSelectedPinChannel(List<IChannel> SelectedPinChannels)
        {
            actionChannelGroup.SetSelectedPinChannel(SelectedPinChannels);
        }

        internal void ReplaceDragNodes(string ChannelName, Quaneno.Action.Gui.ActionComponent.Range SelectedRange, List<INode> ReplaceNodes)
        {
            actionChannelGroup.ReplaceDragNodes(ChannelName, SelectedRange, ReplaceNodes);
        }
        internal void RemoveNodeAt(string ChannelName, int Index)
        {
            actionChannelGroup.RemoveNodeAt(ChannelName, Index);
        }

        internal void InsertNodeAt(string ChannelName, int Index, INode Node)
        {
            actionChannelGroup.InsertNodeAt(ChannelName, Index, Node);
        }

        /// <summary>
        /// 執行資料Undo時的操作內容
        /// </summary>
        internal void DataUndo(Dictionary<string, BeforeAfter> changeDics)
        {
            // Guarded on the group only; the body also reads sectionData.Length, so a section has
            // to be loaded.
            if (actionChannelGroup != null)
            {
                double oldLength = sectionData.Length;
                double newLength = oldLength;
                foreach (KeyValuePair<string, BeforeAfter> kvp in changeDics)
                {
                    if (kvp.Value != null)
                    {
                        if (kvp.Value.Before != null)
                        {
                            INode startNode = kvp.Value.Before.Nodes[0];
                            // The length comes from the last entry in the dictionary that has a
                            // Before state. With none, newLength stays the current length and the
                            // scale is kept.
                            newLength = kvp.Value.Before.Nodes[kvp.Value.Before.Nodes.Count - 1].Time - startNode.Time;
                        }
                    }
                }

                // Example: Before nodes spanning 0..800 on a section of length 1000 set
                // MaximunValue to 800 and rebuild the scale steps.
                if (newLength != oldLength)
                {
                    hRulerProperties.MaximunValue = newLength; //設定最大時間
                    this.InitializeActionFillToScreen();
                }

                // Nodes are restored by the group after the scale has its new length.
                actionChannelGroup.DataUndo(changeDics);


                if (changeDics.Count > 0)
                {
                    Quaneno.Action.Gui.ActionComponent.Range selectedRange = null;
                    double CursorOffset = 0;
                    // If any entry's Before state has a range, the last such range is selected;
                    // otherwise the cursor goes to the Cursor of the last entry with a Before
                    // state, or to 0 when there is none.
                    foreach (KeyValuePair<string, BeforeAfter> kvp in changeDics)
                    {
                        if (kvp.Value != null &&
                            kvp.Value.Before != null)
                        {
                            if (kvp.Value.Before.SelectedRange != null)
                            {
                                selectedRange =
                                    new Action.Gui.ActionComponent.Range(kvp.Value.Before.SelectedRange.Start,
                                        kvp.Value.Before.SelectedRange.End);
                            }
                            else
                            {
                                CursorOffset = kvp.Value.Before.Cursor;
                            }
                        }
                    }
                    if (selectedRange != null)
                    {
                        this.SetSelectedRange(selectedRange.Start, selectedRange.End);
                    }
                    else
                    {
                        this.SetCursorLineOffset(CursorOffset);
                    }

                    // The names of all changed channels become the group's selected channels.
                    List<string> ChannelNames = new List<string>();
                    foreach (var item in changeDics)
                    {
                        ChannelNames.Add(item.Key);
                    }
                    this.actionChannelGroup.SetChannelIsSelected(ChannelNames);
                }

                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
        }

        /// <summary>
        /// 執行資料Redo時的操作內容
        /// </summary>
        internal void DataRedo(Dictionary<string, BeforeAfter> changeDics)
        {
            if (actionChannelGroup != null)
            {
                // Mirror of DataUndo using the After states: the length comes from the last entry
                // with an After state, and its range or cursor is restored.
                double oldLength = sectionData.Length;
                double newLength = oldLength;
                foreach (KeyValuePair<string, BeforeAfter> kvp in changeDics)
                {
                    if (kvp.Value != null)
                    {
                        if (kvp.Value.After != null)
                        {
                            INode startNode = kvp.Value.After.Nodes[0];
                            newLength = kvp.Value.After.Nodes[kvp.Value.After.Nodes.Count - 1].Time - startNode.Time;
                        }
                    }
                }

                if (newLength != oldLength)
                {
                    hRulerProperties.MaximunValue = newLength; //設定最大時間
                    this.InitializeActionFillToScreen();
                }

                actionChannelGroup.DataRedo(changeDics);

                if (changeDics.Count > 0)
                {
                    Quaneno.Action.Gui.ActionComponent.Range selectedRange = null;
                    double CursorOffset = 0;
                    foreach (KeyValuePair<string, BeforeAfter> kvp in changeDics)
                    {
                        if (kvp.Value != null &&
                            kvp.Value.After != null)
                        {
                            if (kvp.Value.After.SelectedRange != null)
                            {
                                selectedRange =
                                    new Action.Gui.ActionComponent.Range(kvp.Value.After.SelectedRange.Start,
                                        kvp.Value.After.SelectedRange.End);
                            }
                            else
                            {
                                CursorOffset = kvp.Value.After.Cursor;
                            }
                        }
                    }
                    if (selectedRange != null)
                    {
                        this.SetSelectedRange(selectedRange.Start, selectedRange.End);
                    }
                    else
                    {
                        this.SetCursorLineOffset(CursorOffset);
                    }

                    List<string> ChannelNames = new List<string>();
                    foreach (var item in changeDics)
                    {
                        ChannelNames.Add(item.Key);
                    }
                    this.actionChannelGroup.SetChannelIsSelected(ChannelNames);

                }

                if (PreviewGraphicChanged != null)
                    PreviewGraphicChanged(this, null);
            }
        }
    }
}
