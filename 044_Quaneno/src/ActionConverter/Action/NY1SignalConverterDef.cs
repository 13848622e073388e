/*
 * NY1 constants: TimeBase sets the tick length used in conversion and encoding.
 */
namespace Quaneno.ActionConverter.Action
{
    public static class NY1SignalConverterDef
    {
        public static float TimeBase { get; } = 7.8125f;

        public static float TotalLevel { get; } = 128;
    }
}
