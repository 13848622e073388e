namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// SVNリビジョンマクロ
    /// </summary>
    internal class SVN_Revision
    {
        /// <summary>
        /// リビジョン
        /// </summary>
        public const string Revision = "134";
    }
}
