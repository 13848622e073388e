/*
 * Storage modes with their texts. DISABLE is 0, so an unset value equals DISABLE.
 */
namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Storage mode
    /// </summary>
    internal enum StorageMode
    {
        [QcText("Disable")] DISABLE,
        [QcText("Manual")] MANUAL,
        [QcText("Auto")] AUTO,
    }
}
