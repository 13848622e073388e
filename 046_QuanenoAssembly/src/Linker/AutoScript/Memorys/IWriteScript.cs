/*
 * Writes its script text to a given TextWriter.
 */
namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    using System.IO;

    internal interface IWriteScript
    {
        void Write(TextWriter writer);
    }
}
