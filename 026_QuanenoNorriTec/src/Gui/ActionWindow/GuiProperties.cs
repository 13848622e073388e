using System;
using System.Drawing;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// 通道属性
    /// </summary>
    public class ActChannelProperty
    {
        /// <summary>
        /// 生成一个新的<see cref="ActChannelProperty"/>对象。
        /// </summary>
        public ActChannelProperty()
        {
        }

        #region 属性

        /// <summary>
        /// 工作模式改变
        /// </summary>
        public event ActChannelModeChangedEventHandler ModeChanged;

        /// <summary>
        /// 通道被设为焦点
        /// </summary>
        public event ActChannelFocusChangedEventHandler FocusChanged;
        /// <summary>
        /// 十字游标横跨电平偏移值产生变更时之事件
        /// </summary>
        public event ActChannelCursorLineOffsetChangedEventHandler CursorLineOffsetChanged;
        /// <summary>
        /// 选择区间产生变更时之事件
        /// </summary>
        public event ActChannelSelectedRangeChangedEventHandler SelectedRangeChanged;

        /// <summary>
        /// 游标位置产生变更时之事件
        /// </summary>
        public event ActChannelCurrentLocationChangedEventHandler CurrentLocationChanged;

        /// <summary>
        /// 判断本通道是否位于选取范围内发生变更时之事件
        /// </summary>
        public event EventHandler IsSelectedChanged;

        /// <summary>
        /// 通道工作模式
        /// </summary>
        private ChannelMode mode;

        /// <summary>
        /// 通道工作模式
        /// </summary>
        public ChannelMode Mode
        {
            get { return mode; }
            set
            {
                // The field is stored before ModeChanged is raised, so a handler reading Mode sees
                // the new value. The event fires on every assignment, even when the value is
                // unchanged.
                mode = value;
                // Raising is skipped when nobody has subscribed, because invoking a null delegate
                // would throw.
                if (ModeChanged != null)
                {
                    ModeChanged(mode);
                }
            }
        }

        /// <summary>
        /// 是否位于选择之中
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// 十字游标横跨电平偏移值
        /// </summary>
        public double CursorLineOffset { get; set; }

        /// <summary>
        /// 通道区域栅格显示
        /// </summary>
        public bool EnableGridLine
        {
            get { return enableGridLine; }
            set { enableGridLine = value; }
        }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string  ChannelName { get; set; } = "";

        /// <summary>
        /// 通道标签
        /// </summary>
        public string Label { get; set; } = "";

        /// <summary>
        /// 横向刻度属性
        /// </summary>
        public HorizontalScale HScale { get; set; } = new HorizontalScale();

        /// <summary>
        /// 纵向刻度属性
        /// </summary>
        public VerticalScale VScale { get; set; } = new VerticalScale();

        /// <summary>
        /// 选择区间
        /// </summary>
        public Range SelectedRange { get; set; } = new Range(-1, -1);

        /// <summary>
        /// 启用界限显示
        /// </summary>
        protected bool enableGridLine=true;


        /// <summary>
        /// 游标位置
        /// </summary>
        protected Coordinates currentLocation = new Coordinates();

        /// <summary>
        /// 游标位置
        /// </summary>
        public Coordinates CurrentLocation
        {
            get { return currentLocation; }
            set
            {
                // CurrentLocationChanged fires on every assignment, including an unchanged or null
                // value, and it passes the same reference that was stored.
                currentLocation = value;
                if (CurrentLocationChanged != null)
                {
                    CurrentLocationChanged(currentLocation);
                }
            }
        }

        /// <summary>
        /// 粘贴方式
        /// </summary>
        protected PasteType pasteMethod;

        /// <summary>
        /// 粘贴方式
        /// </summary>
        public PasteType PasteMethod
        {
            get { return pasteMethod; }
            set
            {
                // Setting PasteMethod raises no event, unlike Mode and CurrentLocation, so
                // listeners are not told when it changes.
                pasteMethod = value;
            }
        }

        /// <summary>
        /// 目前的节点型式
        /// </summary>
        protected NodeType nodeType;

        /// <summary>
        /// 节点型式
        /// </summary>
        public NodeType NodeType
        {
            get { return nodeType; }
            set
            {
                // Setting NodeType raises no event, so anything that depends on it must read it
                // again itself.
                nodeType = value;
            }
        }
        #endregion

        /// <summary>
        /// 有效区域大小
        /// </summary>
        public Size ChannelSize { get; set; } = new Size(800, 60);
    }

    /// <summary>
    /// 区块属性
    /// </summary>
    public class ActionGraphicProperty
    {
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Brush BackgroundColor { get; set; }

        /// <summary>
        /// 十字线颜色
        /// </summary>
        public Pen CrossLineColor { get; set; }

        /// <summary>
        /// 边界大小
        /// </summary>
        public int MarginWidth { get; set; }

        /// <summary>
        /// 构造函式
        /// </summary>
        public ActionGraphicProperty()
        {
            // The brush and pen are created here and belong to this object, and nothing shown
            // disposes them. Replacing either property leaves the old GDI object for the finalizer
            // to clean up.
            BackgroundColor = new SolidBrush(SystemColors.Control);
            CrossLineColor = new Pen(SystemColors.ControlDark);
            MarginWidth = 3;
        }
    }
}
