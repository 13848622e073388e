namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 含有LEDStrip_Section对象的Rule基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class AbstractLEDStrip_SectionRule<T> : AbstractRule<T>
    {
        /// <summary>
        /// LED灯带Section
        /// </summary>
        public LEDStrip_Section Section { get; set; }

        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="project"></param>
        protected AbstractLEDStrip_SectionRule(SpiEncoderProject project) : base(project) { }
        #endregion constructor
    }
}
