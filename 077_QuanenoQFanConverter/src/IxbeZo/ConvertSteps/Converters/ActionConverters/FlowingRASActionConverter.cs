
/*
 * Accepts a flowing action only when its effect is ROTARY_APPEARING_STATIC, and a rotation action
 * only when its effect is ROTATE_APPEAR; any other action returns false.
 */
namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters.ActionConverters
{
    partial class FlowingRASActionConverter : IActionConverter
    {
        public bool Accepts(Action action)
        {
            if (action is FlowingAction)
            {
                return (action as FlowingAction).Effect == FlowingEffect.ROTARY_APPEARING_STATIC;
            }
            else if (action is RotationAction)
            {
                var rot = action as RotationAction;
                return rot.Effect == RotateEffect.ROTATE_APPEAR;
            }
            return false;
        }
    }
}
