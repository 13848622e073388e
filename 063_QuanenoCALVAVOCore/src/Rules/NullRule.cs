namespace Quaneno.CALVAVO.Core.Rules
{
    /// <summary>
    /// 常にOKを返す依存関係チェックを行います
    /// </summary>
    internal class NullRule : IRule
    {
        /// <summary>
        /// 常にTrueを返す
        /// </summary>
        /// <returns>常にTrueを返す</returns>
        public bool Excuse()
        {
            // Used where an item has no dependency to check, so it never blocks a setting.
            return true;
        }
    }
}
