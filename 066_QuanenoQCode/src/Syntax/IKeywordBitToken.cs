/*
 * A keyword token that also carries a bit index.
 */
namespace Quaneno.QCode.Syntax
{
    public interface IKeywordBitToken : IKeywordToken
    {
        /// <summary>
        /// 位索引
        /// </summary>
        int Bit { get;}
    }
}
