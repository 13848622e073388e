/*
 * Produces a random name for a given file extension.
 */
namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 随机数名
    /// </summary>
    interface IRandomFilenameService
    {
        string GetRandomName(string extension);

    }
}
