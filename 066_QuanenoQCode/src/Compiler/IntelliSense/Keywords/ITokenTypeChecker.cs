/*
 * Maps text to a KeywordType through a try-pattern, against a settable IMaskRom Body.
 */
namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    interface ITokenTypeChecker
    {
        Quaneno.Core.IMaskRom Body { get; set; }


        bool TryCheck(string text, out KeywordType type);
    }
}
