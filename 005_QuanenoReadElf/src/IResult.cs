/*
 * Result contract that exposes only whether the command succeeded; UnknownCommand is the command
 * here that sets it false.
 */
namespace Quaneno.ReadElf
{
    internal interface IResult
    {
        bool Success { get; }

    }
}
