
/*
 * Decides which actions this converter handles. It accepts a flowing action whose effect is
 * ROTARY_APPEARING_ROTARY, or a rotation action whose effect is ROTATE_APPEAR or ROTATE_DISAPPEAR,
 * and rejects every other action type.
 */
namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters.ActionConverters
{
    partial class FlowingRARActionConverter : IActionConverter
    {
        public bool Accepts(Action action)
        {
            if (action is FlowingAction)
            {
                return (action as FlowingAction).Effect == FlowingEffect.ROTARY_APPEARING_ROTARY;
            }
            else if (action is RotationAction)
            {
                var rot = (action as RotationAction);
                return rot.Effect == RotateEffect.ROTATE_APPEAR || rot.Effect == RotateEffect.ROTATE_DISAPPEAR;
            }
            return false;
        }
    }
}
