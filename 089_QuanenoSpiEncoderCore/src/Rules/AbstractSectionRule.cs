namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 含有ISection对象的Rule基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class AbstractSectionRule<T> : AbstractRule<T>
    {
        #region property
        /// <summary>
        /// ISection对象
        /// </summary>
        public ISection Section { get; set; }
        #endregion property

        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="project"></param>
        protected AbstractSectionRule(SpiEncoderProject project) : base(project) { }
        #endregion constructor
    }

    /// <summary>
    /// 含有AbstractSection(内部类型)对象的Rule基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class AbstractSectionRule<T, K> : AbstractRule<T> where K : AbstractSection<K>
    {
        #region property
        /// <summary>
        /// AbstractSection对象
        /// </summary>
        public K Section { get; set; }
        #endregion property

        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="project"></param>
        protected AbstractSectionRule(SpiEncoderProject project) : base(project) { }
        #endregion constructor
    }
}
