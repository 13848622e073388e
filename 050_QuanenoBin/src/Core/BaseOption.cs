namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Bin檔選項基類
    /// </summary>
    public abstract class BaseOption
    {
        /// <summary>
        /// 文字
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// 數值
        /// </summary>
        public long Digital { get; private set; }

        /// <summary>
        /// Option基本類和基本屬性
        /// </summary>
        /// <param name="text">文字</param>
        /// <param name="digital">數值</param>
        protected BaseOption(string text, long digital)
        {
            // Text is what ToString returns, so this is the label shown for the option.
            Text = text;
            // Digital holds the numeric form of the value, for example 1 or 0 for a bool option
            // built from IsEnd.
            Digital = digital;
        }

        /// <summary>
        /// 文字
        /// </summary>
        /// <returns><see cref="string"/></returns>
        public override string ToString()
        {
            return Text;
        }
    }
}
