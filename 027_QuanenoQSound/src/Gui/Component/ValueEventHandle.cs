/*
 * A float-to-float conversion delegate and the choice of frequency scale.
 */
namespace Quaneno.QSound.Gui.Component
{
    internal delegate float ConvertMathod(float value);
    internal enum FrequencyScale { Log, Linear }
}
