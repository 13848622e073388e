using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// 水平刻度属性
    /// </summary>
    public class HorizontalScale:IPaintScaleProperty,IScale,IZoomRatio
    {
        private double startValue;

        /// <summary>
        /// 开始值改变时发生之事件
        /// </summary>
        public event HorizontalScaleStartValueChangedEventHandler StartValueChanged;

        /// <summary>
        /// 开始值
        /// </summary>
        public double  StartValue
        {
            get { return startValue; }
            set
            {
                // StartValueChanged fires on every assignment, even when the value is the same.
                startValue = value;
                if (StartValueChanged != null)
                {
                    StartValueChanged(startValue);
                }
            }
        }


        /// <summary>
        /// 中心点
        /// </summary>
        public double Pivot { get; set; }

        /// <summary>
        /// 缩放等级(水平)
        /// </summary>
        public int ZoomInLevel { get; set; }

        /// <summary>
        /// 每个刻度之单位时间(ms)
        /// </summary>
        public double ValuePerScale { get; set; } =10;

        /// <summary>
        /// 最大值(ms)
        /// </summary>
        public double MaximunValue { get; set; } =1000;

        /// <summary>
        /// 刻度宽度(Pixel)
        /// </summary>
        public double PixelPerScale { get; set; } = 100;

        /// <summary>
        /// 起点偏移值(Pixel)
        /// </summary>
        public double StartOffset { get; set; } = 3;
        
        /// <summary>
        /// 终点偏移值(Pixel)
        /// </summary>
        public double EndOffset { get; set; } = 4;

        /// <summary>
        /// 缩放比例
        /// </summary>
        public double ZoomRatio { get; set; } = 2;

        /// <summary>
        /// 缩放级数
        /// </summary>
        public double CurrentRatio { get; set; } = 1;

        /// <summary>
        /// 缩放等级(水平)
        /// </summary>
        public int ZoomOutLevel { get; set; } = 4;


        /// <summary>
        /// The default here is 7.8125, while RulerControl defaults to 10. LoadProperties does not
        /// copy this value to the ruler.
        /// </summary>
        public double TimeBase { get; set; } = 7.8125;
    }
}
