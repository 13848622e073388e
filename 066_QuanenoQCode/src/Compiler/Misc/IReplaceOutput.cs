/*
 * Output that can be removed as a file or replaced with given text.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IReplaceOutput
    {
        void RemoveFile();
        void ReplaceWithText(string text);
    }
}
