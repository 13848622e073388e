using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// Works out the action modes (kernel routines) that actions need. The letters of a mode name
    /// read: C counter-motorwise or M motorwise, then the picture Rotary or Static, Appearing, and
    /// Rotary or Static again; CR and MR are plain rotation.
    /// </summary>
    public static class ActionModeFactory
    {
        /// <summary>
        /// Every mode the table uses, once each, in the order they first appear.
        /// </summary>
        public static ActionModeCollection GetMode(ActionCollection actions)
        {
            ActionModeCollection modes = new ActionModeCollection();
            foreach (SubActionCollection sentence in actions)
            {
                foreach (Action action in sentence)
                {
                    foreach (ActionMode mode in GetActionMode(action))
                    {
                        if (!modes.Contains(mode))
                        {
                            modes.Add(mode);
                        }
                    }
                }
            }
            return modes;
        }

        /// <summary>
        /// The define names that switch the modes' routines on in the kernel.
        /// </summary>
        public static IEnumerable<string> GetString(ActionModeCollection modes)
        {
            return modes.Where(mode => mode != ActionMode.Unknow).Select(mode => mode.ToString());
        }

        /// <summary>
        /// The modes a rotation can be played with: appearing while rotating fits the RAR and RAS
        /// routines, disappearing while rotating RAR and SAR, appearing still SAR, disappearing
        /// still SAS. Other actions give none.
        /// </summary>
        public static ActionMode[] GetRotateMode(Action action)
        {
            RotationAction rotation = action as RotationAction;
            if (rotation == null)
            {
                return new ActionMode[0];
            }
            bool counter = rotation.Direction == ActionDirection.COUNTER_MOTORWISE;
            switch (rotation.Effect)
            {
                case RotateEffect.ROTATE:
                    return new[] { counter ? ActionMode.CR : ActionMode.MR };
                case RotateEffect.ROTATE_APPEAR:
                    return counter ? new[] { ActionMode.CRAR, ActionMode.CRAS } : new[] { ActionMode.MRAR, ActionMode.MRAS };
                case RotateEffect.ROTATE_DISAPPEAR:
                    return counter ? new[] { ActionMode.CRAR, ActionMode.CSAR } : new[] { ActionMode.MRAR, ActionMode.MSAR };
                case RotateEffect.STATIC_APPEAR:
                    return new[] { counter ? ActionMode.CSAR : ActionMode.MSAR };
                default:
                    return new[] { counter ? ActionMode.CSAS : ActionMode.MSAS };
            }
        }

        private static IEnumerable<ActionMode> GetActionMode(Action action)
        {
            if (action is StaticAction || action is DelayAction)
            {
                return new[] { ActionMode.Static };
            }
            if (action is TwinkleAction)
            {
                return new[] { ActionMode.Twinkle };
            }
            if (action is CircleSteppingAction)
            {
                return new[] { ActionMode.CircleStepping };
            }
            if (action is RotationAction)
            {
                return GetRotateMode(action);
            }
            FlowingAction flowing = action as FlowingAction;
            if (flowing != null)
            {
                bool counter = flowing.Direction == ActionDirection.COUNTER_MOTORWISE;
                switch (flowing.Effect)
                {
                    case FlowingEffect.ROTARY_APPEARING_ROTARY:
                        return new[] { counter ? ActionMode.CRAR : ActionMode.MRAR };
                    case FlowingEffect.ROTARY_APPEARING_STATIC:
                        return new[] { counter ? ActionMode.CRAS : ActionMode.MRAS };
                    case FlowingEffect.STATIC_APPEARING_ROTARY:
                        return new[] { counter ? ActionMode.CSAR : ActionMode.MSAR };
                    default:
                        return new[] { counter ? ActionMode.CSAS : ActionMode.MSAS };
                }
            }
            return new[] { ActionMode.Unknow };
        }
    }
}
