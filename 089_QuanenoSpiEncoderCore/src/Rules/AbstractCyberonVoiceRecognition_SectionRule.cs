namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 含有CyberonVoiceRecognition_Section对象的Rule基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class AbstractCyberonVoiceRecognition_SectionRule<T> : AbstractRule<T>
    {
        /// <summary>
        /// CyberonVoiceRecognition_Section对象
        /// </summary>
        public CyberonVoiceRecognition_Section Section { get; set; }

        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="project"></param>
        protected AbstractCyberonVoiceRecognition_SectionRule(SpiEncoderProject project) : base(project) { }
        #endregion constructor
    }
}
