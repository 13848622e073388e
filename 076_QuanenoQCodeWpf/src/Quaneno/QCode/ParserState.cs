/*
 * The parser's state, either Idle or Busy.
 */
namespace Quaneno.QCode
{
    public enum ParserState
    {
        Idle,
        Busy
    }
}
