namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 含有UserDefined对象的Rule基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class AbstractUserDefined_SectionRule<T, V> : AbstractRule<T> where V : Abstract_UserDefined_Section<V>
    {
        /// <summary>
        /// 用户定义Section
        /// </summary>
        public Abstract_UserDefined_Section<V> Section { get; set; }
        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="project"></param>
        protected AbstractUserDefined_SectionRule(SpiEncoderProject project) : base(project) { }
        #endregion constructor
    }
}
