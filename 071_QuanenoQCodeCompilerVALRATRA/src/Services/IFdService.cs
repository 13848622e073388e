/*
 * Takes pins one at a time through AddPin; this interface offers no call to read them back.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IFdService
    {
        void AddPin( Quaneno.QCode.PinName pin );
    }
}
