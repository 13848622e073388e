using System;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// 控制器内容改变事件之参数
    /// </summary>
    public class ActionWindowContentChangedEventArgs:EventArgs
    {
        /// <summary>
        /// 旧的区块
        /// </summary>
        public ISection OldSection { get; set; }

        /// <summary>
        /// 新的区块
        /// </summary>
        public ISection NewSection { get; set; }

        /// <summary>
        /// 旧的选择区间
        /// </summary>
        public Range OldSelectedRange { get; set; } = new Range(-1, -1);

        /// <summary>
        /// 新的选择区间
        /// </summary>
        public Range NewSelectedRange { get; set; } = new Range(-1, -1);

        /// <summary>
        /// 生成一个新的<see cref="ActionWindowContentChangedEventArgs"/>对象。
        /// </summary>
        public ActionWindowContentChangedEventArgs()
        {
            // Both sections start as DefaultSection instances rather than null, so handlers can
            // read OldSection and NewSection without a null check even when the raiser sets only
            // one of them.
            OldSection = new DefaultSection();
            NewSection = new DefaultSection();
        }
    }

    /// <summary>
    /// 控制器事件之参数
    /// </summary>
    public class ActionWindowEventArgs : EventArgs
    {
        /// <summary>
        /// 十字游标横跨电平标记
        /// </summary>
        public double CursorLineOffset { get; set; }

        /// <summary>
        /// 区间
        /// </summary>
        public Range SelectedRange { get; set; }

        /// <summary>
        /// 游标坐标
        /// </summary>
        public Coordinates CurrentLocation { get; set; }

        /// <summary>
        /// 生成一个新的<see cref="ActionWindowEventArgs"/>对象。
        /// </summary>
        public ActionWindowEventArgs()
        {
        }
    }

    /// <summary>
    /// 通道群组之事件参数
    /// </summary>
    class ActionChannelGroupEventArgs : EventArgs
    {
        /// <summary>
        /// 垂直滚动轴层值
        /// </summary>
        public int VScrollBarValue { get; set; }

        /// <summary>
        /// 垂直滚动轴层最大值
        /// </summary>
        public int VScrollBarMaxValue { get; set; }

        /// <summary>
        /// 生成一个新的<see cref="ActionChannelGroupEventArgs"/>对象。
        /// </summary>
        public ActionChannelGroupEventArgs()
        { }
    }

    /// <summary>
    /// 提供通道参数事件的数据
    /// </summary>
    public class ActionChannelEventArgs : EventArgs
    {
        /// <summary>
        /// 十字游标横跨电平标记
        /// </summary>
        public double CursorLineOffset { get; set; }

        /// <summary>
        /// 区间
        /// </summary>
        public Range SelectedRange { get; set; }

        /// <summary>
        /// 游标坐标
        /// </summary>
        public Coordinates CurrentLocation { get; set; }

        /// <summary>
        /// 编辑动作
        /// </summary>
        public EditType EditAction { get; set; }

        /// <summary>
        /// 主动区块
        /// </summary>
        public Section ActivedSection { get; set; }

        /// <summary>
        /// 起始值
        /// </summary>
        public double StartValue { get; set; }

        /// <summary>
        /// 缩放量
        /// </summary>
        public int ZoomDelta { get; set; }

        /// <summary>
        /// 缩放中心点
        /// </summary>
        public double ZoomPrivot { get; set; }

        /// <summary>
        /// 生成一个新的<see cref="ActionChannelEventArgs"/>对象。
        /// </summary>
        public ActionChannelEventArgs()
        { }
    }

    /// <summary>
    /// 通道内容改变事件之参数
    /// </summary>
    public class ActionChannelContentChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 旧的通道
        /// </summary>
        public IChannel OldChannel { get; set; }

        /// <summary>
        /// 新的通道
        /// </summary>
        public IChannel NewChannel { get; set; }

        /// <summary>
        /// 节点编辑事件
        /// </summary>
        public EditNodeEvent EditAction { get; set; }

        /// <summary>
        /// 范围
        /// </summary>
        public Range SelectedRange { get; set; }=new Range(-1,-1);

        /// <summary>
        /// 节点索引
        /// </summary>
        public int NodeIndex { get; set; } = -1;

        /// <summary>
        /// 选中节点索引
        /// </summary>
        public int SelectedNodeIndex { get; set; } = -1;

        /// <summary>
        /// 生成一个新的<see cref="ActionChannelContentChangedEventArgs"/>对象。
        /// </summary>
        public ActionChannelContentChangedEventArgs()
        {
            // Both channels start as DefaultChannel instances rather than null, so a handler
            // reading OldChannel or NewChannel needs no null check when the raiser fills only one
            // side.
            OldChannel = new DefaultChannel();
            NewChannel = new DefaultChannel();
        }
    }
}
