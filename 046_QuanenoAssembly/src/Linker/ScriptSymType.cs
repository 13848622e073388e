/*
 * Script symbol kinds: none, import, export or weak, values 0 to 3.
 */
namespace Quaneno.Assembly.Linker
{
    internal enum ScriptSymType
    {
        None,
        Import,
        Export,
        Weak,
    }
}
