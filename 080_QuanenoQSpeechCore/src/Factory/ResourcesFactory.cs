/*
 * Holds one shared, writable switch, VERY_SHORT, which starts as Enable.
 */
namespace Quaneno.QSpeech.Core.Factory
{
    internal static class ResourcesFactory
    {
        internal static Quaneno.Bin.Core.Options.SwitchType VERY_SHORT = Quaneno.Bin.Core.Options.SwitchType.Enable;
    }
}
