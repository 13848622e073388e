
/*
 * Accepts a flowing action whose effect is STATIC_APPEARING_ROTARY, or a rotation action whose
 * effect is STATIC_APPEAR or ROTATE_DISAPPEAR; anything else returns false. A ROTATE_DISAPPEAR
 * rotation is also accepted by the RAR converter's test.
 */
namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters.ActionConverters
{
    partial class FlowingSARActionConverter : IActionConverter
    {
        public bool Accepts(Action action)
        {
            if (action is FlowingAction)
            {
                return (action as FlowingAction).Effect == FlowingEffect.STATIC_APPEARING_ROTARY;
            }
            else if (action is RotationAction)
            {
                var rot = (action as RotationAction);
                return rot.Effect == RotateEffect.STATIC_APPEAR || rot.Effect == RotateEffect.ROTATE_DISAPPEAR;
            }
            return false;
        }
    }
}
