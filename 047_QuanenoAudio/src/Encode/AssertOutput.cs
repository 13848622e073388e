/*
 * Provides two WriteLine overloads whose bodies are empty, so any call to them does nothing.
 */
namespace Quaneno.Audio.Encode
{
    internal class AssertOutput
    {
        public static void WriteLine(string messsage, params object[] paramlist)
        {
        }

        public static void WriteLine(bool condition, string message, params object[] paramlist)
        {
        }
    }
}
